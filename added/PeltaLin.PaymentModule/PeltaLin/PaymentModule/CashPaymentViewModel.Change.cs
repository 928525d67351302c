namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// The part of the change kept on the member's balance (SaveChangeViewModel sets it on the context),
    /// which the payment completed page shows after the change (PaymentCompletedPage/Window).
    /// </summary>
    public partial class CashPaymentViewModel
    {
        public decimal CustomerBalanceChangeAmount => Context.CustomerBalanceChangeAmount;
    }
}
