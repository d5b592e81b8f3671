/*
 * Wraps three billing calls to the remote service and turns each reply into a ResultCode. Each
 * method builds credentials from StaticData.userSession.userInfo and a JSON body holding the
 * session identifier, then sends it through ServiceHelpers.serviceRequestApiAsync. Each method
 * starts from internalError and passes a non-success server status straight back to the caller.
 * Only setPaymentMethods writes a result into shared state, the card list in the session. All of
 * them need a populated user session before they are called.
 */
using Selridex.MobileApp.Code;
using Selridex.MobileApp.Models;

namespace Selridex.MobileApp.Infrastructure.Services
{
    internal static class BillingService
    {
        /// <summary>
        /// Returns success only when the server reports success and the body's
        /// paymentResult.success flag is true.
        /// </summary>
        public static async Task<ResultCode> payAllUsingPointsAsync()
        {
            // Stays internalError when there is no response, no status, or a status code that is
            // not above zero.
            ResultCode status = ResultCode.internalError;

            // Credentials are rebuilt from the session on every call rather than cached here.
            UserInfo userInfo = new (username: StaticData.userSession.userInfo.username, password: StaticData.userSession.userInfo.password);
            var _paymentRequest = new { sessionId = StaticData.userSession.sessionInfo.identifier };

            ServiceResponseInfo? _responseInfo = await Code.ServiceHelpers.serviceRequestApiAsync(userInfo: userInfo,
                methodName: "payusingpoints",
                content: _paymentRequest.ToJson(),
                canRepeat: true).ConfigureAwait(continueOnCapturedContext: false);

            // Gates on the status being present and positive; anything else falls through with the
            // internalError default.
            if (_responseInfo is not null && _responseInfo.status is not null && _responseInfo.status.responseStatus > 0)
            {
                if (_responseInfo.status.responseStatus == ResultCode.success)
                {
                    // A success status alone is not enough: a body that fails to parse or lacks
                    // paymentResult still yields internalError.
                    var paymentResultResponse = _responseInfo.responseJson.FromJson<Models.PaymentResultResponse>();
                    if (paymentResultResponse is not null && paymentResultResponse?.paymentResult is not null && paymentResultResponse!.paymentResult.success)
                    {
                        status = ResultCode.success;
                    }
                    else
                    {
                        status = ResultCode.internalError;
                    }
                }
                else
                {
                    // A non-success server code is passed through unchanged so callers can react
                    // to the exact reason.
                    status = _responseInfo.status.responseStatus;
                }
            }
            return status;
        }

        /// <summary>
        /// Loads the user's saved bank cards and stores them in the session.
        /// </summary>
        public static async Task<ResultCode> setPaymentMethods()
        {
            ResultCode status = ResultCode.internalError;

            UserInfo userInfo = new(username: StaticData.userSession.userInfo.username, password: StaticData.userSession.userInfo.password);
            var _request = new { sessionId = StaticData.userSession.sessionInfo.identifier };

            ServiceResponseInfo? _responseInfo = await Code.ServiceHelpers.serviceRequestApiAsync(userInfo: userInfo,
                methodName: "getpaymentmethods",
                content: _request.ToJson(),
                canRepeat: true).ConfigureAwait(continueOnCapturedContext: false);

            if (_responseInfo is not null && _responseInfo.status is not null && _responseInfo.status.responseStatus > 0)
            {
                if (_responseInfo.status.responseStatus == ResultCode.success)
                {
                    var paymentMethodsResponse = _responseInfo.responseJson.FromJson<Models.PaymentMethodsResponse>();
                    // Requires the bankCardInfos list to be present; an empty list still counts as
                    // success.
                    if (paymentMethodsResponse is not null && paymentMethodsResponse?.bankCardInfos is not null)
                    {
                        status = ResultCode.success;
                        // The session card list is replaced only on success, so on any failure the
                        // previous list stays in place.
                        StaticData.userSession.bankCardInfos = paymentMethodsResponse.bankCardInfos;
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
        /// The response body is ignored and the cached session card list is not changed here, so it
        /// may still contain the deleted card.
        /// </summary>
        public static async Task<ResultCode> deleteBankCard(string cardId)
        {
            ResultCode status = ResultCode.internalError;

            UserInfo userInfo = new(username: StaticData.userSession.userInfo.username, password: StaticData.userSession.userInfo.password);
            // The body carries the card identifier alongside the session identifier.
            var _request = new { sessionId = StaticData.userSession.sessionInfo.identifier, cardId };

            ServiceResponseInfo? _responseInfo = await Code.ServiceHelpers.serviceRequestApiAsync(userInfo: userInfo,
                methodName: "deletecustomercard",
                content: _request.ToJson(),
                canRepeat: true).ConfigureAwait(continueOnCapturedContext: false);

            // Success is decided by the status code alone.
            if (_responseInfo is not null && _responseInfo.status is not null && _responseInfo.status.responseStatus > 0)
            {
                if (_responseInfo.status.responseStatus == ResultCode.success)
                {
                    status = ResultCode.success;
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
