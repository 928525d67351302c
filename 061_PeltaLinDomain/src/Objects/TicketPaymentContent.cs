namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 单据付款的内容信息
    /// </summary>
    public partial class TicketPaymentContent
    {
        /// <summary>
        /// 会员储值支付信息
        /// </summary>
        public CreditPaymentContent CreditPaymentContent { get; set; }

        /// <summary>
        /// 商盈通支付信息
        /// </summary>
        public ShangYingTongPaymentContent ShangYingTongPaymentContent { get; set; }
    }


    /// <summary>
    /// 单据付款内容 - 会员储值
    /// </summary>
    public class CreditPaymentContent
    {
        /// <summary>
        /// 使用的会员储值
        /// </summary>
        public decimal UsedAmount { get; set; }

        /// <summary>
        /// 储值消费者名称，储值消费时，可能是输入的名称
        /// </summary>
        public string CreditConsumerName { get; set; }
    }

    /// <summary>
    /// 单据付款内容 - 商盈通支付
    /// </summary>
    public class ShangYingTongPaymentContent
    {
        /// <summary>
        /// 余额
        /// </summary>
        public decimal? Balance { get; set; }

    }
}
