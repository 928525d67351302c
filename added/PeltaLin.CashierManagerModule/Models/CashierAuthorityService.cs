using System;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;

namespace PeltaLin.CashierManagerModule.Models
{
    /// <summary>
    /// Sends a cashier's permission request to the store manager app (MyStore CashierAuth API),
    /// polls its answer by batch number and stops it. The request in flight can be cancelled, so
    /// a new request (or closing the window) drops the previous one.
    /// </summary>
    public class CashierAuthorityService : IBaseServices
    {
        private Delegate cancel;

        /// <summary>
        /// Creates the request; false with the server's message when it is refused or fails.
        /// </summary>
        public bool AuthorizeCashier(CashierAuthRequestModel request, out string msg)
        {
            var result = this.DoRequest<CashierAuthRequestModel, ApiResult>(RemoteServicePaths.ActivedMyStoreApiHost,
                RemoteServicePaths.CashierAuthRequest, request, 30000, ref cancel);
            return IsSuccess(result, out msg);
        }

        /// <summary>
        /// Cancels the request still being sent, if any.
        /// </summary>
        public void CancelAuthorizeCashier()
        {
            var pending = cancel;
            cancel = null;
            pending?.DynamicInvoke();
        }

        /// <summary>
        /// Reads the answer of the request; result is null while the server has none.
        /// </summary>
        public bool QueryAuthResult(string authBatchNo, out MyStoreCashierAuthResult result, out string msg)
        {
            var apiResult = this.DoRequest<QueryAuthResultRequestModel, ApiResult<MyStoreCashierAuthResult>>(RemoteServicePaths.ActivedMyStoreApiHost,
                RemoteServicePaths.QueryCashierAuthResult, new QueryAuthResultRequestModel { AuthBatchNo = authBatchNo });
            result = apiResult?.Result;
            return IsSuccess(apiResult, out msg);
        }

        /// <summary>
        /// Withdraws the request so the store app no longer offers it.
        /// </summary>
        public bool StopAuthorize(string authBatchNo, out string msg)
        {
            var result = this.DoRequest<StopCashierAuthRequestModel, ApiResult>(RemoteServicePaths.ActivedMyStoreApiHost,
                RemoteServicePaths.StopCashierAuth, new StopCashierAuthRequestModel { AuthBatchNo = authBatchNo });
            return IsSuccess(result, out msg);
        }

        private static bool IsSuccess(ApiResult result, out string msg)
        {
            if (result == null)
            {
                msg = "网络请求失败".Localize();
                return false;
            }
            msg = result.Msg;
            return result.Status == ResponseStatus.Success;
        }
    }
}
