/*
 * Wraps the customer back-end operations. Each method builds an anonymous request holding the
 * session identifier, serializes it with ToJson, and sends it through
 * ServiceHelpers.serviceRequestApiAsync under a named operation, using credentials rebuilt from
 * StaticData.userSession.userInfo. Every method turns the reply into a ResultCode the same way: no
 * reply, no status or a non-positive status gives internalError, success passes through, and any
 * other positive code is returned unchanged. The two read methods also deserialize the payload and
 * store it on StaticData.userSession, so a login must already have filled userInfo and
 * sessionInfo. The write methods only report status and refresh nothing.
 */
namespace Selridex.MobileApp.Infrastructure.Services
{
    using Selridex.MobileApp.Code;
    using Selridex.MobileApp.Models;
    using Selridex.MobileApp.Models.ServiceModels;
    using System.Collections.Generic;
    using System.Net.Http.Json;
    using System.Text.Json;

    internal static class CustomerService
    {
        /// <summary>
        /// Fetches profile and balance in one call. Only when both are present in the reply does it
        /// replace customerInfo and customerBalanceInfo on the shared session; on any failure the
        /// earlier session values stay as they were.
        /// </summary>
        public static async Task<ResultCode> getCustomerInfoAsync()
        {
            // Starts as internalError, so any path that never reaches a recognised reply, a null
            // response included, returns that code.
            ResultCode status = ResultCode.internalError;
            // A new UserInfo is built from the stored session credentials on every call; if
            // userSession.userInfo is still null, this line throws NullReferenceException.
            UserInfo userInfo = new UserInfo(StaticData.userSession.userInfo.username, StaticData.userSession.userInfo.password);

            // An anonymous object gives the JSON body exactly these property names, here only
            // identifier.
            var requestObject = new
            {
                identifier = StaticData.userSession.sessionInfo.identifier,
            };

            // With ConfigureAwait(false) the rest of the method, including the session writes
            // below, may continue on a thread-pool thread instead of the caller's synchronization
            // context.
            ServiceResponseInfo responseMessage = await ServiceHelpers.serviceRequestApiAsync(userInfo, "getcustomer", requestObject.ToJson(), true).ConfigureAwait(false);

            // The enum is compared with 0 through the implicit literal-zero conversion. A success
            // status goes on to parsing, a positive failure code is passed back, and a status of 0
            // or below is treated like no reply and leaves internalError.
            if (responseMessage != null && responseMessage.status != null && responseMessage.status.responseStatus > 0)
            {
                if (responseMessage.status.responseStatus == ResultCode.success)
                {
                    var responseData = responseMessage.responseJson.FromJson<CustomerInfoResponse>();
                    // Both parts must deserialize; if either is null nothing is written, so this
                    // method never sets one of the two session fields without the other.
                    if (responseData != null && responseData.customerInfo != null && responseData.customerBalanceInfo != null)
                    {
                        status = ResultCode.success;
                        StaticData.userSession.customerInfo = responseData.customerInfo;
                        StaticData.userSession.customerBalanceInfo = responseData.customerBalanceInfo;
                    }
                    else
                    {
                        // A success status with an unusable payload is still reported as
                        // internalError.
                        status = ResultCode.internalError;
                    }
                }
                else
                {
                    // Positive non-success codes from the server are returned as they are, so the
                    // caller can react to the specific reason.
                    status = responseMessage.status.responseStatus;
                }
            }

            return status;
        }

        /// <summary>
        /// Follows the same flow as getCustomerInfoAsync but for the address list.
        /// </summary>
        public static async Task<ResultCode> getCustomerAddressesAsync()
        {
            ResultCode status = ResultCode.internalError;
            UserInfo userInfo = new UserInfo(StaticData.userSession.userInfo.username, StaticData.userSession.userInfo.password);

            var requestObject = new
            {
                identifier = StaticData.userSession.sessionInfo.identifier
            };

            ServiceResponseInfo responseMessage = await ServiceHelpers.serviceRequestApiAsync(userInfo, "getcustomeraddresses", requestObject.ToJson(), true).ConfigureAwait(false);

            if (responseMessage != null && responseMessage.status != null && responseMessage.status.responseStatus > 0)
            {
                if (responseMessage.status.responseStatus == ResultCode.success)
                {
                    var responseData = responseMessage.responseJson.FromJson<CustomerAddressesResponse>();
                    // Any non-null customerAddresses, even an empty list, counts as success and
                    // replaces the stored list.
                    if (responseData != null && responseData.customerAddresses != null)
                    {
                        status = ResultCode.success;
                        StaticData.userSession.customerAddresses = responseData.customerAddresses;
                    }
                    else
                    {
                        status = ResultCode.internalError;
                    }
                }
                else
                {
                    status = responseMessage.status.responseStatus;
                }
            }

            return status;
        }

        /// <summary>
        /// Sends one change request for the address given by addressId. The nullable delete and
        /// setMain flags and the zip are copied into the request as given, with null passed
        /// through. The stored address list is not refreshed, so getCustomerAddressesAsync has to
        /// run again before the session reflects the change.
        /// </summary>
        public static async Task<ResultCode> changeCustomerAddressAsync(bool? delete, bool? setMain,  decimal addressId, string zip)
        {
            ResultCode status = ResultCode.internalError;
            UserInfo userInfo = new UserInfo(StaticData.userSession.userInfo.username, StaticData.userSession.userInfo.password);

            var requestObject = new
            {
                identifier = StaticData.userSession.sessionInfo.identifier,
                delete = delete,
                setMain = setMain,
                addressId = addressId,
                zip = zip
            };

            ServiceResponseInfo responseMessage = await ServiceHelpers.serviceRequestApiAsync(userInfo, "changecustomeraddress", requestObject.ToJson(), true).ConfigureAwait(false);

            if (responseMessage != null && responseMessage.status != null && responseMessage.status.responseStatus > 0)
            {
                if (responseMessage.status.responseStatus == ResultCode.success)
                {
                    status = ResultCode.success;
                }
                else
                {
                    status = responseMessage.status.responseStatus;
                }
            }

            return status;
        }

        /// <summary>
        /// customerAddressParams is nested under its own property next to the identifier rather
        /// than merged into the top level of the body; only the status comes back.
        /// </summary>
        public static async Task<ResultCode> addCustomerAddressAsync(CustomerAddressParams customerAddressParams)
        {
            ResultCode status = ResultCode.internalError;
            UserInfo userInfo = new UserInfo(StaticData.userSession.userInfo.username, StaticData.userSession.userInfo.password);

            var requestObject = new
            {
                identifier = StaticData.userSession.sessionInfo.identifier,
                customerAddressParams = customerAddressParams
            };

            ServiceResponseInfo responseMessage = await ServiceHelpers.serviceRequestApiAsync(userInfo, "addaddress", requestObject.ToJson(), true).ConfigureAwait(false);

            if (responseMessage != null && responseMessage.status != null && responseMessage.status.responseStatus > 0)
            {
                if (responseMessage.status.responseStatus == ResultCode.success)
                {
                    status = ResultCode.success;
                }
                else
                {
                    status = responseMessage.status.responseStatus;
                }
            }

            return status;
        }

        /// <summary>
        /// The whole id list and the single isDelete flag travel in one body, so one call applies
        /// one action to every selected message; no session data is changed.
        /// </summary>
        public static async Task<ResultCode> UpdateMessagesAsync(List<decimal> selectedMessages, bool isDelete)
        {
            ResultCode status = ResultCode.internalError;
            UserInfo userInfo = new UserInfo(StaticData.userSession.userInfo.username, StaticData.userSession.userInfo.password);

            var requestObject = new
            {
                identifier = StaticData.userSession.sessionInfo.identifier,
                selectedMessages = selectedMessages,
                isDelete = isDelete
            };

            ServiceResponseInfo responseMessage = await ServiceHelpers.serviceRequestApiAsync(userInfo, "updatemessages", requestObject.ToJson(), true).ConfigureAwait(false);

            if (responseMessage != null && responseMessage.status != null && responseMessage.status.responseStatus > 0)
            {
                if (responseMessage.status.responseStatus == ResultCode.success)
                {
                    status = ResultCode.success;
                }
                else
                {
                    status = responseMessage.status.responseStatus;
                }
            }

            return status;
        }

        /// <summary>
        /// The agree flag is sent as given, so a refusal is an actual request too, and only the
        /// reply status is returned.
        /// </summary>
        public static async Task<ResultCode> saveMarketingConfirmationAsync(bool agree)
        {
            ResultCode status = ResultCode.internalError;
            UserInfo userInfo = new UserInfo(StaticData.userSession.userInfo.username, StaticData.userSession.userInfo.password);

            var requestObject = new
            {
                identifier = StaticData.userSession.sessionInfo.identifier,
                agree = agree,
            };

            ServiceResponseInfo responseMessage = await ServiceHelpers.serviceRequestApiAsync(userInfo, "saveconfirmation", requestObject.ToJson(), true).ConfigureAwait(false);

            if (responseMessage != null && responseMessage.status != null && responseMessage.status.responseStatus > 0)
            {
                if (responseMessage.status.responseStatus == ResultCode.success)
                {
                    status = ResultCode.success;
                }
                else
                {
                    status = responseMessage.status.responseStatus;
                }
            }

            return status;
        }
    }
}
