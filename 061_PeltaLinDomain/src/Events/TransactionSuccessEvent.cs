using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Events
{
    /// <summary>
    /// 交易成功事件参数
    /// </summary>
    public class TransactionSuccessEventArgs
    {
        #region 属性区
        /// <summary>
        /// 支付入口
        /// </summary>
        public PaymentEntrance PaymentEntrance { get; set; }

        /// <summary>
        /// 交易前的购物车金额
        /// </summary>
        public decimal OriginalAmount { get; set; }

        /// <summary>
        /// 交易金额
        /// </summary>
        public decimal OrderAmount { get; set; }

        /// <summary>
        /// 应收金额
        /// </summary>
        public decimal PayableAmount { get; set; }

        /// <summary>
        /// 现金类支付的找零金额
        /// </summary>
        public decimal? ChangeAmount { get; set; }

        /// <summary>
        /// 退款金额
        /// </summary>
        public decimal? RefundAmount { get; set; }

        /// <summary>
        /// 是否退货
        /// </summary>
        public bool IsRefundMode => RefundAmount != null && RefundAmount > 0;
        #endregion
    }

    /// <summary>
    /// 交易成功事件
    /// </summary>
    public class TransactionSuccessEvent : BaseEvent<TransactionSuccessEventArgs>
    {
        /// <summary>
        /// One shared instance created at type load, so every publisher and subscriber uses the
        /// same object.
        /// </summary>
        public static readonly TransactionSuccessEvent Current = new TransactionSuccessEvent();
    }
}
