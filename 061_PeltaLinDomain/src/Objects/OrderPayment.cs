namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// One payment record in an order. Refund lets a payment method supply its own refund step.
    /// </summary>
    public class OrderPayment
    {
        /// <summary>
        /// Returns true when the refund succeeds; msg carries the text to show the user.
        /// </summary>
        public delegate bool CustomRefundFunc(out string msg);

        /// <summary>
        /// 支付方式代码
        /// </summary>
        public int PaymentCode { get; set; }

        /// <summary>
        /// 订单支付记录唯一标识
        /// </summary>
        public long PaymentId { get; set; }

        /// <summary>
        /// 对应订单本地流水号
        /// </summary>
        public string LocalOrderNo { get; set; }

        /// <summary>
        /// 支付设备系统本地历史记录，
        /// 表示支付交易记录在插件本地的历史编号，
        /// 如果有多个支持退款的付款方式则需要分配一个唯一编号、可包含字母和数字
        /// </summary>
        public string LocalPayDeviceHistory { get; set; }

        /// <summary>
        /// 支付金额
        /// </summary>
        public decimal PayAmount { get; set; }

        /// <summary>
        /// 退款结果
        /// </summary>
        public CustomRefundFunc Refund { get; set; }
    }
}
