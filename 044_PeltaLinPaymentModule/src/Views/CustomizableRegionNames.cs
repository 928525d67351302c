/*
 * Constant names for the payment page's customizable regions: the payment-methods list and its
 * items.
 */
namespace PeltaLin.PaymentModule.Views
{
    public class CustomizableRegionNames
    {
        public const string PaymentPage_PaymentMethodsList = "PeltaLin.PaymentModule.Views.PaymentPage.PaymentMethodsList";
        public const string PaymentPage_PaymentMethodsList_Item = "PeltaLin.PaymentModule.Views.PaymentPage.PaymentMethodsList.Item";
    }
}
