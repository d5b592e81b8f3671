/*
 * Handles sign-in, registration, recovery and account-level requests to the back end.
 * authenticateUserAsync fills StaticData.userSession: on success it stores the returned session
 * info and the credentials used. The session-based calls here and in the other services rebuild
 * their credentials and identifier from those stored values. Verification, registration and
 * recovery run without a session and send a fixed service user instead of session credentials.
 * Every method maps the reply status to a ResultCode the same way: no usable reply gives
 * internalError, success passes through, and other positive codes are returned unchanged.
 */
namespace Selridex.MobileApp.Infrastructure.Services
{
    using Selridex.MobileApp.Code;
    using Selridex.MobileApp.Models;
    using Selridex.MobileApp.Models.ServiceModels;
    using Selridex.MobileApp.Models.ViewModels;
    using System.Net.Http.Json;

    internal static class UserService
    {
        /// <summary>
        /// Logs in with the given credentials. The session is written only when the reply carries a
        /// user with a non-empty identifier, so a failed login leaves any earlier session in place.
        /// </summary>
        public static async Task<ResultCode> authenticateUserAsync(string userEmail, string password)
        {
            ResultCode status = ResultCode.internalError;
            UserInfo user = new UserInfo(userEmail, password);

            // No JSON body is built here; the call relies on the credentials in user alone.
            ServiceResponseInfo responseMessage = await ServiceHelpers.serviceRequestApiAsync(user, "getuser", null, true).ConfigureAwait(false);

            if (responseMessage != null && responseMessage.status != null && responseMessage.status.responseStatus > 0)
            {
                if (responseMessage.status.responseStatus == ResultCode.success)
                {
                    var responseData = responseMessage.responseJson.FromJson<userDataResponse>();
                    // A reply with no user or a blank identifier counts as internalError, since
                    // later requests put sessionInfo.identifier in their body.
                    if (responseData != null && responseData.user != null && UtilitiesLocal.IsNotEmpty(responseData.user.identifier))
                    {
                        status = ResultCode.success;
                        // sessionInfo and userInfo are set together, and userInfo keeps the
                        // password so every later call can rebuild its credentials from it.
                        StaticData.userSession.sessionInfo = responseData.user;
                        StaticData.userSession.userInfo = user;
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
        /// Asks the service to send a code to userEmail, with isPasswordRecovery carried in the
        /// same body; only the status is returned.
        /// </summary>
        public static async Task<ResultCode> sendVerificationCode(string userEmail, bool isPasswordRecovery)
        {
            ResultCode status = ResultCode.internalError;
            // Session data is not read here, so this works before authenticateUserAsync has run.
            var serviceUser = new UserInfo("admin", "pass");

            var requestObject = new
            {
                userEmail = userEmail,
                isPasswordRecovery = isPasswordRecovery,
            };

            ServiceResponseInfo responseMessage = await ServiceHelpers.serviceRequestApiAsync(serviceUser, "sendcode", requestObject.ToJson(), true).ConfigureAwait(false);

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
        /// The whole RegistrationData object is serialized as the body, with no identifier. Only
        /// the status is returned and StaticData.userSession stays as it was.
        /// </summary>
        public static async Task<ResultCode> registerCustomer(RegistrationData registrationData)
        {
            ResultCode status = ResultCode.internalError;
            var serviceUser = new UserInfo("admin", "pass");

            ServiceResponseInfo responseMessage = await ServiceHelpers.serviceRequestApiAsync(serviceUser, "registercustomer", registrationData.ToJson(), true).ConfigureAwait(false);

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
        /// Same flow as registerCustomer: RecoveryData is the whole body, it is sent under the
        /// service user, and the session is not touched.
        /// </summary>
        public static async Task<ResultCode> recoverCustomer(RecoveryData recoveryData)
        {
            ResultCode status = ResultCode.internalError;
            var serviceUser = new UserInfo("admin", "pass");

            ServiceResponseInfo responseMessage = await ServiceHelpers.serviceRequestApiAsync(serviceUser, "recovercustomer", recoveryData.ToJson(), true).ConfigureAwait(false);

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
        /// The identifier comes from the caller rather than from sessionInfo, while the credentials
        /// still come from the stored userInfo. The stored session is not cleared on success.
        /// </summary>
        public static async Task<ResultCode> deleteCustomer(string identifier, string personalNo)
        {
            ResultCode status = ResultCode.internalError;
            UserInfo userInfo = new UserInfo(StaticData.userSession.userInfo.username, StaticData.userSession.userInfo.password);

            var requestObject = new
            {
                identifier = identifier,
                personalNo = personalNo,
            };

            ServiceResponseInfo responseMessage = await ServiceHelpers.serviceRequestApiAsync(userInfo, "deletecustomer", requestObject.ToJson(), true).ConfigureAwait(false);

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
        /// requestJson is sent as given, without the session identifier added, so the caller has to
        /// build the full body.
        /// </summary>
        public static async Task<ResultCode> saveLoginLog(string requestJson)
        {
            ResultCode status = ResultCode.internalError;

            UserInfo userInfo = new UserInfo(StaticData.userSession.userInfo.username, StaticData.userSession.userInfo.password);
            var serviceResponse = await ServiceHelpers.serviceRequestApiAsync(userInfo, "loguserlogin", requestJson, true).ConfigureAwait(false);
            if (serviceResponse != null && serviceResponse.status != null && serviceResponse.status.responseStatus > 0)
            {
                if (serviceResponse.status.responseStatus == ResultCode.success)
                {
                    status = ResultCode.success;
                }
                else
                {
                    status = serviceResponse.status.responseStatus;
                }
            }

            return status;
        }

        /// <summary>
        /// Sends only the session identifier and returns the status; nothing in the session records
        /// that the rules were confirmed.
        /// </summary>
        public static async Task<ResultCode> saveRulesConfirmationAsync()
        {
            ResultCode status = ResultCode.internalError;
            UserInfo userInfo = new UserInfo(StaticData.userSession.userInfo.username, StaticData.userSession.userInfo.password);

            var requestObject = new
            {
                identifier = StaticData.userSession.sessionInfo.identifier,
            };

            ServiceResponseInfo responseMessage = await ServiceHelpers.serviceRequestApiAsync(userInfo, "saverulesconfirm", requestObject.ToJson(), true).ConfigureAwait(false);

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
