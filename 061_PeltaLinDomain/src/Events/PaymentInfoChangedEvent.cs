using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Events
{
    /// <summary>
    /// 订单金额变化事件参数
    /// </summary>
    public class PaymentInfoChangedEventArgs
    {
        /// <summary>
        /// 订单ID
        /// </summary>
        public string OrderSN { get; set; }
        /// <summary>
        /// 订单原始金额
        /// </summary>
        public decimal OriginalAmount { get; set; }
        /// <summary>
        /// 订单（即购物篮中展示的和需要支付的）总金额
        /// </summary>
        public decimal OrderAmount { get; set; }
        /// <summary>
        /// 待支付金额
        /// </summary>
        public decimal PayableAmount { get; set; }
        /// <summary>
        /// 支付系数运行上下文
        /// </summary>
        public PaymentCaculateContext Context { get; set; }
    }
    /// <summary>
    /// 订单金额变化事件
    /// </summary>
    public class PaymentInfoChangedEvent : BaseEvent<PaymentInfoChangedEventArgs>
    {
        /// <summary>
        /// A single shared instance. Subscribers can also reach the same channel through any new
        /// instance.
        /// </summary>
        public static readonly PaymentInfoChangedEvent Current = new PaymentInfoChangedEvent();
    }
}
