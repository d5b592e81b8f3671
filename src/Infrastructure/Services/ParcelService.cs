/*
 * Talks to the parcel endpoints of the back end with the same pattern as the other services: a
 * JSON body with the session identifier, credentials rebuilt from StaticData.userSession, and a
 * ResultCode derived from the reply status. The two read methods store their results on
 * StaticData.userSession. The parcel list first passes through updateStatusIds, which rewrites
 * each parcel's last route type through UtilitiesLocal.getCorrectRouteTypeId using the parcel's
 * StorageDid. Received parcels are paged and later pages are appended to the page already held in
 * the session, so page 1 must be loaded before any other page. The remaining methods act on
 * parcels by tracking code or declaration data and only report status.
 */
namespace Selridex.MobileApp.Infrastructure.Services
{
    using Selridex.MobileApp.Code;
    using Selridex.MobileApp.Models;
    using Selridex.MobileApp.Models.ServiceModels;
    using Selridex.MobileApp.Models.ViewModels;
    using System.Collections.Generic;
    using System.Net.Http.Json;

    internal static class ParcelService
    {
        /// <summary>
        /// Replaces the stored parcel list with the server's list. When the call fails or the
        /// payload lacks customerParcels, parcelInfos keeps its earlier value.
        /// </summary>
        public static async Task<ResultCode> getCustomerParcelsAsync()
        {
            ResultCode status = ResultCode.internalError;
            UserInfo userInfo = new UserInfo(StaticData.userSession.userInfo.username, StaticData.userSession.userInfo.password);

            var requestObject = new
            {
                identifier = StaticData.userSession.sessionInfo.identifier
            };

            ServiceResponseInfo responseMessage = await ServiceHelpers.serviceRequestApiAsync(userInfo, "getcustomerparcels", requestObject.ToJson(), true).ConfigureAwait(false);

            // A null reply, a null status or a status of 0 or below leaves internalError; success
            // goes on to parsing, and other positive codes are returned unchanged.
            if (responseMessage != null && responseMessage.status != null && responseMessage.status.responseStatus > 0)
            {
                if (responseMessage.status.responseStatus == ResultCode.success)
                {
                    var responseData = responseMessage.responseJson.FromJson<ParcelInfosResponse>();
                    if (responseData != null && responseData.customerParcels != null)
                    {
                        status = ResultCode.success;
                        //Fix route type IDs
                        updateStatusIds(responseData.customerParcels);
                        // The list is stored only after updateStatusIds has run, so this method
                        // never puts uncorrected route type IDs into parcelInfos.
                        StaticData.userSession.parcelInfos = responseData.customerParcels;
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
        /// Loads one page of received parcels; pageNum 1 replaces the stored page and any other
        /// number appends to it. With rowCount 20, calling with 1 and then 2 leaves up to 40
        /// parcels in customerReceivedParcelsPage.parcels, with the paging fields taken from page
        /// 2.
        /// </summary>
        public static async Task<ResultCode> getCustomerReceivedParcelsAsync(int pageNum, int rowCount)
        {
            ResultCode status = ResultCode.internalError;
            UserInfo userInfo = new UserInfo(StaticData.userSession.userInfo.username, StaticData.userSession.userInfo.password);

            var requestObject = new
            {
                identifier = StaticData.userSession.sessionInfo.identifier,
                pageNum = pageNum,
                rowCount = rowCount,
            };

            ServiceResponseInfo responseMessage = await ServiceHelpers.serviceRequestApiAsync(userInfo, "getcustomerreceivedparcels", requestObject.ToJson(), true).ConfigureAwait(false);

            if (responseMessage != null && responseMessage.status != null && responseMessage.status.responseStatus > 0)
            {
                if (responseMessage.status.responseStatus == ResultCode.success)
                {
                    var responseData = responseMessage.responseJson.FromJson<CustomerReceivedParcelInfosResponse>();
                    if (responseData != null && responseData.customerReceivedParcels != null)
                    {
                        status = ResultCode.success;
                        // Page 1 replaces the whole object and discards earlier pages, so asking
                        // for page 1 again also restarts the list.
                        if (pageNum == 1)
                        {
                            StaticData.userSession.customerReceivedParcelsPage = responseData.customerReceivedParcels;
                        }
                        else
                        {
                            // Appending needs customerReceivedParcelsPage and its parcels list to
                            // exist already from a page-1 call. Asking for the same page twice
                            // appends its parcels twice, because nothing here removes duplicates.
                            StaticData.userSession.customerReceivedParcelsPage.parcels.AddRange(responseData.customerReceivedParcels.parcels);
                            // Paging metadata comes from the latest reply, so pageNum records the
                            // last page loaded and the totals follow the server.
                            StaticData.userSession.customerReceivedParcelsPage.pageCount = responseData.customerReceivedParcels.pageCount;
                            StaticData.userSession.customerReceivedParcelsPage.pageNum = responseData.customerReceivedParcels.pageNum;
                            StaticData.userSession.customerReceivedParcelsPage.parcelsTotalCount = responseData.customerReceivedParcels.parcelsTotalCount;
                        }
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
        /// Sends the declaration data nested under declareParcelParams. The stored parcel list is
        /// not refreshed, so getCustomerParcelsAsync would have to run again to show the new
        /// parcel.
        /// </summary>
        public static async Task<ResultCode> declareParcelAsync(DeclareParcelParams declareParcelParams)
        {
            ResultCode status = ResultCode.internalError;
            UserInfo userInfo = new UserInfo(StaticData.userSession.userInfo.username, StaticData.userSession.userInfo.password);

            var requestObject = new
            {
                identifier = StaticData.userSession.sessionInfo.identifier,
                declareParcelParams = declareParcelParams
            };

            ServiceResponseInfo responseMessage = await ServiceHelpers.serviceRequestApiAsync(userInfo, "declareparcel", requestObject.ToJson(), true).ConfigureAwait(false);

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
        /// Deletes the parcel with this tracking code on the server. The locally stored parcelInfos
        /// still hold it until the next getCustomerParcelsAsync.
        /// </summary>
        public static async Task<ResultCode> deleteParcelAsync(string trackingCode)
        {
            ResultCode status = ResultCode.internalError;
            UserInfo userInfo = new UserInfo(StaticData.userSession.userInfo.username, StaticData.userSession.userInfo.password);

            var requestObject = new
            {
                identifier = StaticData.userSession.sessionInfo.identifier,
                trackingCode = trackingCode
            };

            ServiceResponseInfo responseMessage = await ServiceHelpers.serviceRequestApiAsync(userInfo, "deleteparcel", requestObject.ToJson(), true).ConfigureAwait(false);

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
        /// Asks for insurance on one parcel by tracking code and returns only the status; no
        /// session data changes.
        /// </summary>
        public static async Task<ResultCode> insureParcelAsync(string trackingCode)
        {
            ResultCode status = ResultCode.internalError;
            UserInfo userInfo = new UserInfo(StaticData.userSession.userInfo.username, StaticData.userSession.userInfo.password);

            var requestObject = new
            {
                identifier = StaticData.userSession.sessionInfo.identifier,
                trackingCode = trackingCode
            };

            ServiceResponseInfo responseMessage = await ServiceHelpers.serviceRequestApiAsync(userInfo, "insureparcel", requestObject.ToJson(), true).ConfigureAwait(false);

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
        /// Sends several tracking codes in one request together with identityParcelId. The JSON key
        /// is identifyParcelId, spelled differently from the parameter, so renaming the anonymous
        /// property changes the key the server receives.
        /// </summary>
        public static async Task<ResultCode> deliveryParcelAsync(decimal identityParcelId, List<string> trackingCodes)
        {
            ResultCode status = ResultCode.internalError;
            UserInfo userInfo = new UserInfo(StaticData.userSession.userInfo.username, StaticData.userSession.userInfo.password);

            var requestObject = new
            {
                identifier = StaticData.userSession.sessionInfo.identifier,
                identifyParcelId = identityParcelId,
                trackingCodes = trackingCodes
            };

            ServiceResponseInfo responseMessage = await ServiceHelpers.serviceRequestApiAsync(userInfo, "deliverparcels", requestObject.ToJson(), true).ConfigureAwait(false);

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
        /// Overwrites LastRoute.RouteTypeID in place on each parcel, so the change shows through
        /// every reference to the same list. A null or empty list returns at once, and each parcel
        /// needs a non-null LastRoute because it is dereferenced without a check.
        /// </summary>
        public static void updateStatusIds(List<ParcelInfo> parcelInfos)
        {
            if (parcelInfos == null || parcelInfos.Count == 0)
            {
                return;
            }

            parcelInfos.ForEach(parcel =>
            {
                // getCorrectRouteTypeId gets both the current route type and StorageDid, and its
                // result replaces the old value, so running this twice on one list feeds
                // already-corrected IDs back in.
                parcel.LastRoute.RouteTypeID = UtilitiesLocal.getCorrectRouteTypeId(parcel.LastRoute.RouteTypeID, parcel.StorageDid);
            });
        }
    }
}
