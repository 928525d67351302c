namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// Controller of a quick payment (one tap on a payment method of the quick payment panel, no payment
    /// page). Written from its callers (PaymentViewControllerFactory.CreateQuickPaymentViewController,
    /// QuickPaymentProcess); its cash dialog is in QuickPaymentViewController.InputCash.cs.
    /// </summary>
    public partial class QuickPaymentViewController : PaymentViewController
    {
    }
}
