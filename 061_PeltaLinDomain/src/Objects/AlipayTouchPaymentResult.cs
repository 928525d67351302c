/*
 * Alipay touch payment result; its setters are internal, so only this assembly fills it.
 */
namespace PeltaLin.Domain.Objects
{
    public class AlipayTouchPaymentResult
    {
        /// <summary>
        /// 扫码条码
        /// </summary>
        public string Barcode { get; internal set; }

        public string TemplateId { get; internal set; }
        public string AlipayUId { get; internal set; }
    }
}
