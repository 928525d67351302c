using System;
using PeltaLin.Domain.Objects;

namespace PeltaLin.PaymentModule.Implementations
{
    /// <summary>
    /// 记账支付接口
    /// </summary>
    interface IRecordPayment
    {
        /// <summary>
        /// 进行支付
        /// </summary>
        /// <param name="checkProgressCallback">进度检查回调</param>
        bool DoPay(Action<ProgressStep> checkProgressCallback);

        /// <summary>
        /// 进行退款
        /// </summary>
        /// <param name="checkProgressCallback">进度检查回调</param>
        bool DoRefund(Action<ProgressStep> checkProgressCallback);

        /// <summary>
        /// 进行取消
        /// </summary>
        /// <param name="checkProgressCallback">进度检查回调</param>
        bool Cancel(Action<ProgressStep> checkProgressCallback);

        /// <summary>
        /// 重置支付状态(注意不是 Order.PayStatus)
        /// </summary>
        void ResetPayStatus();
    }
}
