/*
 * Declares the events published when a payment or refund starts and when it completes, each with
 * one eagerly created shared instance. Both argument types carry the payment entrance and the
 * payment and refund calculation contexts. The completion argument adds a refund-mode flag and a
 * success flag.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Events
{
    /// <summary>
    /// 当结算或退款开始时所发布的事件
    /// </summary>
    public class PaymentOrRefundStartedEvent : BaseEvent<PaymentOrRefundStartedEventArgs>
    {
        /// <summary>
        /// Start and completion use separate event types, each with its own instance created when
        /// that type is initialised.
        /// </summary>
        public static readonly PaymentOrRefundStartedEvent Current = new PaymentOrRefundStartedEvent();
    }

    /// <summary>
    /// 当结算或退款开始时所发布的事件的参数
    /// </summary>
    public class PaymentOrRefundStartedEventArgs
    {
        public PaymentEntrance PaymentEntrance { get; set; }

        public IPaymentCaculateContext PaymentContext { get; set; }

        /// <summary>
        /// The payment and refund contexts are separate properties, so a listener reads whichever
        /// one the publisher filled.
        /// </summary>
        public IPaymentRefundCaculateContext RefundContext { get; set; }
    }

    /// <summary>
    /// 当结算或退款完成时发布的事件
    /// </summary>
    /// <remarks>
    /// 不限事件是结算或退款。但发布时的退款标识应该与具体事件是结算或退款一致
    /// </remarks>
    public class PaymentOrRefundCompletedEvent : BaseEvent<PaymentOrRefundCompletedEventArgs>
    {
        public static readonly PaymentOrRefundCompletedEvent Current = new PaymentOrRefundCompletedEvent();
    }

    /// <summary>
    /// 当结算或退款被集成模块处理后，中途取消或主动取消时发布的事件如果结算或退款完成时发布的事件
    /// </summary>
    /// <remarks>
    /// 不限事件是结算或退款。但发布时的退款标识应该与实际事件一致
    /// </remarks>
    public class PaymentOrRefundCompletedEventArgs
    {
        public PaymentEntrance PaymentEntrance { get; set; }

        public IPaymentCaculateContext PaymentContext { get; set; }

        public IPaymentRefundCaculateContext RefundContext { get; set; }
        /// <summary>
        /// 是否退款模式
        /// </summary>
        /// <remarks>
        /// 该属性较特殊，独立于PaymentEntrance属性，它代表退款模式，而非退款业务。因为实际上一个支付中存在既有退款
        /// 又有结算的情况。新特性中已经用Refund Flow取代了该属性，新插件及新集成模块应该使用Refund Flow及其他新的方式
        /// 来需求退款业务
        /// </remarks>
        public bool IsRefundMode { get; set; }

        /// <summary>
        /// 是否成功
        /// </summary>
        public bool IsSuccessed { get; set; }
    }
}
