namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Payment method code and the amount paid with it.
    /// </summary>
    public class PeltaLinPayCoupon
    {
        /// <summary>
        /// 支付方式代码
        /// </summary>
        public int PayCode { get; set; }

        /// <summary>
        /// 支付金额
        /// </summary>
        public decimal PayAmount { get; set; }

        /// <summary>
        /// 券的业务金额（复制到对应支付的 BusiPayAmount）
        /// </summary>
        public decimal BusiPayAmount { get; set; }
    }
}
