using System;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// A payment item that performs an external action; HasPayAction tells callers whether DoPay,
    /// DoRefund and Cannel actually contact anything.
    /// </summary>
    public interface IPaymentCallable : IBaseServices, IPayment
    {
        /// <summary>
        /// 是否有支付动作
        /// </summary>
        bool HasPayAction
        {
            get;
        }

        /// <summary>
        /// 执行支付
        /// </summary>
        /// <param name="checkProgressCallback"></param>
        /// <returns></returns>
        bool DoPay(Action<ProgressStep> checkProgressCallback);

        /// <summary>
        /// 执行退款
        /// </summary>
        /// <returns></returns>
        bool DoRefund(out string msg);

        /// <summary>
        /// 执行退款
        /// </summary>
        /// <returns></returns>
        bool DoRefund(Action<ProgressStep> checkProgressCallback);

        /// <summary>
        /// 取消支付动作
        /// </summary>
        /// <param name="checkProgressCallback"></param>
        /// <returns></returns>

        bool Cannel(Action<ProgressStep> checkProgressCallback);

        /// <summary>
        /// 执行人工完成
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        bool DoManualCompletion(ManualCompletionInformation info, Action<ProgressStep> checkProgressCallback);

        /// <summary>
        /// Returns PayStatus to its initial state so the same item can be tried again.
        /// </summary>
        void ResetPayStatus();
    }
}
