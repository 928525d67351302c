namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// The third-party pay method (channel) a payment was made with; the change-order refund copies it
    /// with the payment's other pay-server fields (ChangeOrderRefundablePaymentItemViewModel).
    /// </summary>
    public partial class TicketPayment
    {
        public string ThridPayMethod { get; set; }
    }
}
