/*
 * A row model for promotion coupon lines that binds the name, quantity and amount to template
 * fields, with the numbers formatted to at most two decimal places.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;

namespace PosTouch.P
{
    class PromotionCouponTemp
    {
        [TemplateField("名称")]
        public string Name { get; set; }

        [TemplateField("数量", Format = "0.##")]
        public decimal Quantity { get; set; }

        [TemplateField("金额", Format = "0.##")]
        public decimal Amount { get; set; }
    }
}
