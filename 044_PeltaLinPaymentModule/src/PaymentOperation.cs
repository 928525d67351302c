using PeltaLin.Domain.Objects;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// 支付操作
    /// </summary>
    public enum PaymentOperation
    {
        /// <summary>
        /// 无
        /// </summary>
        None = 0,

        /// <summary>
        /// 支付
        /// </summary>
        Pay = 1,

        /// <summary>
        /// 取消支付
        /// </summary>
        CancelPayment = 2,

        /// <summary>
        /// 手动完成支付
        /// </summary>
        CompletePaymentManually = 3,

        /// <summary>
        /// 退款
        /// </summary>
        Refund = 4,

        /// <summary>
        /// 强制退出
        /// </summary>
        ForcedQuit = 5,

        /// <summary>
        /// 退出交易
        /// </summary>
        ExitTransaction = 6,

        /// <summary>
        /// 中断退出
        /// </summary>
        AbortExitTransaction = 7,
    }
}
