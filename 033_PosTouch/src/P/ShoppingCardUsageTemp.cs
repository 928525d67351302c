/*
 * A usage record for a card payment, with the before, used and after values, each split into a
 * total balance and a gift part. Every field uses the localized currency format. The three
 * principal fields are derived rather than stored, as the balance minus the gift balance of the
 * same stage.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;

namespace PosTouch.P
{
    class ShoppingCardUsageTemp
    {
        [TemplateField("支付本金", FormatResx = PrintResx.Currency)]
        public decimal UseAmount
        {
            // For example, UseBalance 100 and UseGiftBalance 20 give 80.
            get { return UseBalance - UseGiftBalance; }
        }

        [TemplateField("支付费用", FormatResx = PrintResx.Currency)]
        public decimal UseBalance { get; set; }

        [TemplateField("支付赠金", FormatResx = PrintResx.Currency)]
        public decimal UseGiftBalance { get; set; }

        [TemplateField("支付后本金", FormatResx = PrintResx.Currency)]
        public decimal AfterUseAmount
        {
            get { return AfterUseBalance - AfterUseGiftBalance; }
        }

        [TemplateField("支付后余额", FormatResx = PrintResx.Currency)]
        public decimal AfterUseBalance { get; set; }

        [TemplateField("支付后赠金", FormatResx = PrintResx.Currency)]
        public decimal AfterUseGiftBalance { get; set; }

        [TemplateField("支付前本金", FormatResx = PrintResx.Currency)]
        public decimal BeforeUseAmount
        {
            get { return BeforeUseBalance - BeforeUseGiftBalance; }
        }

        [TemplateField("支付前余额", FormatResx = PrintResx.Currency)]
        public decimal BeforeUseBalance { get; set; }

        [TemplateField("支付前赠金", FormatResx = PrintResx.Currency)]
        public decimal BeforeUseGiftBalance { get; set; }
    }
}
