/*
 * Fetches reference data from the remote service and stores it in shared static state for the rest
 * of the app. Most methods follow one pattern: session credentials and the session identifier go
 * out through ServiceHelpers.serviceRequestApiAsync, the reply is parsed, and on success the
 * result is written into StaticData.userSession or StaticResources. Each returns internalError
 * when the reply is missing, unparsable or incomplete, and passes other server codes back
 * unchanged. getCatalogRegDataAsync differs: it uses fixed credentials, sends no body and returns
 * the parsed data itself. getStorageAddresses also rebuilds and trims the storage address list, so
 * its steps must run in order.
 */
using Selridex.MobileApp.Code;
using Selridex.MobileApp.Models;
using Selridex.MobileApp.Models.ServiceModels;
using Selridex.MobileApp.Models.ViewModels;
using Selridex.MobileApp.Resources;
using System.Text.Json;

namespace Selridex.MobileApp.Infrastructure.Services
{
    internal static class CatalogService
    {
        /// <summary>
        /// Loads office locations and addresses into the session as a pair.
        /// </summary>
        public static async Task<ResultCode> getOfficeLocationsAsync()
        {
            ResultCode status = ResultCode.internalError;

            UserInfo userInfo = new (username: StaticData.userSession.userInfo.username, password: StaticData.userSession.userInfo.password);
            var _request = new { sessionId = StaticData.userSession.sessionInfo.identifier };

            // ConfigureAwait(false) lets the continuation, including the writes to shared session
            // state, run off the caller's synchronization context.
            ServiceResponseInfo? _responseInfo = await Code.ServiceHelpers.serviceRequestApiAsync(userInfo: userInfo,
                methodName: "getofficelocations",
                content: _request.ToJson(),
                canRepeat: true).ConfigureAwait(continueOnCapturedContext: false);

            // No response, no status or a status not above zero leaves the internalError default
            // in place.
            if (_responseInfo is not null && _responseInfo.status is not null && _responseInfo.status.responseStatus > 0)
            {
                if (_responseInfo.status.responseStatus == ResultCode.success)
                {
                    var officeLocationsResponse = _responseInfo.responseJson.FromJson<OfficeLocationsResponse>();
                    // Both lists must be present; if either is null the session keeps its earlier
                    // values and internalError is returned.
                    if (officeLocationsResponse is not null && officeLocationsResponse?.officeAddresses is not null && officeLocationsResponse?.officeLocations is not null)
                    {
                        status = ResultCode.success;
                        StaticData.userSession.officeLocations = officeLocationsResponse.officeLocations;
                        StaticData.userSession.officeAddresses = officeLocationsResponse.officeAddresses;
                    }
                    else
                    {
                        status = ResultCode.internalError;
                    }
                }
                else
                {
                    status = _responseInfo.status.responseStatus;
                }
            }
            return status;
        }

        /// <summary>
        /// Loads offices, cities and product categories in one request.
        /// </summary>
        public static async Task<ResultCode> getCatalogDataAsync()
        {
            ResultCode status = ResultCode.internalError;

            UserInfo userInfo = new(username: StaticData.userSession.userInfo.username, password: StaticData.userSession.userInfo.password);
            var _request = new { sessionId = StaticData.userSession.sessionInfo.identifier };

            ServiceResponseInfo? _responseInfo = await Code.ServiceHelpers.serviceRequestApiAsync(userInfo: userInfo,
                methodName: "getcatalogdata",
                content: _request.ToJson(),
                canRepeat: true).ConfigureAwait(continueOnCapturedContext: false);

            if (_responseInfo is not null && _responseInfo.status is not null && _responseInfo.status.responseStatus > 0)
            {
                if (_responseInfo.status.responseStatus == ResultCode.success)
                {
                    var catalogDataResponse = _responseInfo.responseJson.FromJson<CatalogDataResponse>();
                    // All three lists must be non-null before any is stored, so the session never
                    // holds a mix of old and new catalog data.
                    if (catalogDataResponse is not null && catalogDataResponse?.offices is not null && catalogDataResponse?.productCategories is not null && catalogDataResponse?.cities is not null)
                    {
                        status = ResultCode.success;
                        StaticData.userSession.offices = catalogDataResponse.offices;
                        StaticData.userSession.cities = catalogDataResponse.cities;
                        StaticData.userSession.productCategories = catalogDataResponse.productCategories;
                    }
                    else
                    {
                        status = ResultCode.internalError;
                    }
                }
                else
                {
                    status = _responseInfo.status.responseStatus;
                }
            }
            return status;
        }
        /// <summary>
        /// Returns the parsed catalog or null; callers tell failure apart only by the null result.
        /// </summary>
        public static async Task<CatalogDataResponse?> getCatalogRegDataAsync()
        {
            CatalogDataResponse? catalogRegData = null;

            // Fixed credentials are used instead of the session, so this call does not read
            // StaticData.userSession.
            UserInfo userInfo = new (username: "admin", password: "<service-password>");

            ServiceResponseInfo? _responseInfo = await Code.ServiceHelpers.serviceRequestApiAsync(userInfo: userInfo,
                methodName: "getcatalogdatareg",
                content: null,
                canRepeat: true).ConfigureAwait(continueOnCapturedContext: false);

            // The positive-status test is implied by the success comparison; any other code, or a
            // missing reply, leaves the result null.
            if (_responseInfo is not null && _responseInfo.status is not null && _responseInfo.status.responseStatus > 0 && _responseInfo.status.responseStatus == ResultCode.success)
            {
                // A body that fails to parse also leaves null here.
                catalogRegData = _responseInfo.responseJson.FromJson<CatalogDataResponse>();
            }
            return catalogRegData;
        }

        /// <summary>
        /// Stores the declared-currency list in the session.
        /// </summary>
        public static async Task<ResultCode> GetStorageDeclareCurrencyInfosAsync()
        {
            ResultCode status = ResultCode.internalError;

            UserInfo userInfo = new(username: StaticData.userSession.userInfo.username, password: StaticData.userSession.userInfo.password);
            var _request = new { sessionId = StaticData.userSession.sessionInfo.identifier };

            ServiceResponseInfo? _responseInfo = await Code.ServiceHelpers.serviceRequestApiAsync(userInfo: userInfo,
                methodName: "getstoragedeclcurrencies",
                content: _request.ToJson(),
                canRepeat: true).ConfigureAwait(continueOnCapturedContext: false);

            if (_responseInfo is not null && _responseInfo.status is not null && _responseInfo.status.responseStatus > 0)
            {
                if (_responseInfo.status.responseStatus == ResultCode.success)
                {
                    var storageDeclareCurrenciesResponse = _responseInfo.responseJson.FromJson<StorageDeclareCurrenciesResponse>();
                    // An absent list makes the comparison false, and so does an empty one, for
                    // example Count 0 gives 0 > 0 false; both return internalError and leave the
                    // session list as it was.
                    if (storageDeclareCurrenciesResponse is not null && storageDeclareCurrenciesResponse?.storageDeclareCurrencies?.Count > 0)
                    {
                        status = ResultCode.success;
                        StaticData.userSession.storageDeclareCurrencyInfos = storageDeclareCurrenciesResponse.storageDeclareCurrencies;
                    }
                    else
                    {
                        status = ResultCode.internalError;
                    }
                }
                else
                {
                    status = _responseInfo.status.responseStatus;
                }
            }
            return status;
        }


        /// <summary>
        /// Stores the declare-site list in the session, using the same non-empty rule as the
        /// currency list.
        /// </summary>
        internal static async Task<ResultCode> GetDeclareSites()
        {
            ResultCode status = ResultCode.internalError;

            UserInfo userInfo = new(username: StaticData.userSession.userInfo.username, password: StaticData.userSession.userInfo.password);
            var _request = new { sessionId = StaticData.userSession.sessionInfo.identifier };

            ServiceResponseInfo? _responseInfo = await Code.ServiceHelpers.serviceRequestApiAsync(userInfo: userInfo,
                methodName: "getdeclaresites",
                content: _request.ToJson(),
                canRepeat: true).ConfigureAwait(continueOnCapturedContext: false);

            if (_responseInfo is not null && _responseInfo.status is not null && _responseInfo.status.responseStatus > 0)
            {
                if (_responseInfo.status.responseStatus == ResultCode.success)
                {
                    var declareSitesResponse = _responseInfo.responseJson.FromJson<DeclareSiteInfoResponse>();
                    // A null or zero-length list is treated as a failure, not as an empty success.
                    if (declareSitesResponse is not null && declareSitesResponse?.declareSiteInfos?.Count > 0)
                    {
                        status = ResultCode.success;
                        StaticData.userSession.declareSiteInfos = declareSitesResponse.declareSiteInfos;
                    }
                    else
                    {
                        status = ResultCode.internalError;
                    }
                }
                else
                {
                    status = _responseInfo.status.responseStatus;
                }
            }
            return status;
        }


        /// <summary>
        /// Parses per-country storage addresses into StaticResources, then rebuilds the address
        /// list and drops hidden entries.
        /// </summary>
        internal static async Task<ResultCode> getStorageAddresses()
        {
            ResultCode status = ResultCode.internalError;

            UserInfo userInfo = new(username: StaticData.userSession.userInfo.username, password: StaticData.userSession.userInfo.password);
            var _request = new { sessionId = StaticData.userSession.sessionInfo.identifier };

            ServiceResponseInfo? _responseInfo = await Code.ServiceHelpers.serviceRequestApiAsync(userInfo: userInfo,
                methodName: "getstorageaddresses",
                content: _request.ToJson(),
                canRepeat: true).ConfigureAwait(continueOnCapturedContext: false);

            if (_responseInfo is not null && _responseInfo.status is not null && _responseInfo.status.responseStatus > 0)
            {
                if (_responseInfo.status.responseStatus == ResultCode.success)
                {
                    var storageAddressesResponse = _responseInfo.responseJson.FromJson<StorageAddressesResponse>();
                    // Only the USA entry is checked for content; the other country entries are
                    // parsed as they come.
                    if (storageAddressesResponse is not null && storageAddressesResponse?.addresses is not null && storageAddressesResponse!.addresses.USA.IsNotEmpty())
                    {
                        status = ResultCode.success;
                        // Each country entry is itself a JSON string that is parsed separately
                        // into a StorageAddress.
                        StaticResources.greeceStorageAddress = storageAddressesResponse.addresses.Greece.FromJson<StorageAddress>();
                        StaticResources.usaStorageAddress = storageAddressesResponse.addresses.USA.FromJson<StorageAddress>();
                        StaticResources.turkeyStorageAddress = storageAddressesResponse.addresses.Turkey.FromJson<StorageAddress>();
                        StaticResources.italyStorageAddress = storageAddressesResponse.addresses.Italy.FromJson<StorageAddress>();
                        StaticResources.polandStorageAddress = storageAddressesResponse.addresses.Poland.FromJson<StorageAddress>();
                        StaticResources.spainStorageAddress = storageAddressesResponse.addresses.Spain.FromJson<StorageAddress>();
                        StaticResources.ukStorageAddress = storageAddressesResponse.addresses.UK.FromJson<StorageAddress>();
                        StaticResources.franceStorageAddress = storageAddressesResponse.addresses.France.FromJson<StorageAddress>();

                        // Runs after all eight addresses are assigned and before the removals
                        // below, which act on StaticData.storageAddresses.
                        StaticData.setStorageAddresses();

                        // A zip of "hide" marks a storage to leave out; if the address failed to
                        // parse, the null check keeps the entry in the list.
                        if (StaticResources.franceStorageAddress?.zip == "hide")
                            StaticData.storageAddresses.Remove(Storage.France);

                        // Only France and Spain are checked for the hide marker.
                        if (StaticResources.spainStorageAddress?.zip == "hide")
                            StaticData.storageAddresses.Remove(Storage.Spain);
                    }
                    else
                    {
                        status = ResultCode.internalError;
                    }
                }
                else
                {
                    status = _responseInfo.status.responseStatus;
                }
            }
            return status;
        }
        /// <summary>
        /// Loads app resource data into StaticResources.appResources.
        /// </summary>
        internal static async Task<ResultCode> getResources()
        {
            ResultCode status = ResultCode.internalError;

            UserInfo userInfo = new(username: StaticData.userSession.userInfo.username, password: StaticData.userSession.userInfo.password);
            var _request = new { sessionId = StaticData.userSession.sessionInfo.identifier };

            ServiceResponseInfo? _responseInfo = await Code.ServiceHelpers.serviceRequestApiAsync(userInfo: userInfo,
                methodName: "getresources",
                content: _request.ToJson(),
                canRepeat: true).ConfigureAwait(continueOnCapturedContext: false);

            if (_responseInfo is not null && _responseInfo.status is not null && _responseInfo.status.responseStatus > 0)
            {
                if (_responseInfo.status.responseStatus == ResultCode.success)
                {
                    var appResourcesResult = _responseInfo.responseJson.FromJson<AppResourcesResult>();
                    // The resources object must be present; on failure the earlier resources stay
                    // in place.
                    if (appResourcesResult is not null && appResourcesResult?.resources is not null)
                    {
                        status = ResultCode.success;
                        StaticResources.appResources = appResourcesResult.resources;
                    }
                    else
                    {
                        status = ResultCode.internalError;
                    }
                }
                else
                {
                    status = _responseInfo.status.responseStatus;
                }
            }
            return status;
        }

    }
}
