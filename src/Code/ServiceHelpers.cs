/*
 * Sends authenticated requests to the mobile service and retries empty replies.
 * serviceRequestApiAsync calls serviceRequestApiTask, which builds headers from the current user
 * and session, signs the method name into the URL, and hands the request to UtilitiesWeb.
 */
using Selridex.MobileApp.Models;

namespace Selridex.MobileApp.Code
{
    internal static class ServiceHelpers
    {
        /// <summary>
        /// Exceptions thrown while building the request, including invalid arguments, do not
        /// propagate. They come back as a completed task whose status is internalError and carries
        /// the exception message.
        /// </summary>
        private static Task<ServiceResponseInfo> serviceRequestApiTask(UserInfo userInfo, string methodName, string content)
        {
            Task<ServiceResponseInfo>? responseTask = null;
            try
            {
                if (userInfo == null || UtilitiesLocal.IsEmpty(methodName))
                    throw new Exception("invalid arguments");

                Dictionary<string, string?> headers =
                    new Dictionary<string, string?>()
                    {
                        { "authHeader", UtilitiesLocal.ToJson(userInfo) }
                    };
                // This is null when no session or session info exists yet. The dictionary allows
                // null values, so the header is still added.
                headers.Add("sessionKey", StaticData.userSession?.sessionInfo?.sessionKey);

                // The hash fills the {1} placeholder and the method name fills {0}. Both
                // credentials and the request secret feed the hash, so it changes whenever any of
                // them or the method changes.
                string requestHash = UtilitiesLocal.ToSHA256(userInfo.username + userInfo.password + methodName + StaticData.requestSecret);
                string webServiceUrl = string.Format(ServiceFactory.webServiceUrl, methodName, requestHash);
                responseTask = UtilitiesWeb.ServiceRequestApiAsync(webServiceUrl, headers, content);
            }
            catch (Exception serviceException)
            {
                responseTask = Task.FromResult(new ServiceResponseInfo()
                {
                    status = new ResponseStatus()
                    {
                        responseStatus = ResultCode.internalError,
                        error = serviceException.Message
                    }
                });
            }
            return responseTask;
        }

        public static async Task<ServiceResponseInfo> serviceRequestApiAsync(UserInfo userInfo, string methodName, string content, bool canRepeat)
        {
            ServiceResponseInfo response = await serviceRequestApiTask(userInfo, methodName, content).ConfigureAwait(false);
            // With canRepeat, up to three attempts run in total while responseJson stays null. The
            // last response is returned even if it is still empty: for example, null, null, null
            // returns the third reply.
            if (response?.responseJson == null && canRepeat)
            {
                response = await serviceRequestApiTask(userInfo, methodName, content).ConfigureAwait(false);
                if (response?.responseJson == null)
                {
                    response = await serviceRequestApiTask(userInfo, methodName, content).ConfigureAwait(false);
                }
            }
            return response;
        }
    }
}
