/*
 * Carries the payment result for one ticket: quantity, receivable, received and change amounts,
 * and the payment method.
 */
namespace PeltaLin.Domain.Events
{
    public class PaymentSuccessInfo
    {
        public long TicketUid { get; set; }
        public decimal ProductQuantity { get; set; }
        public decimal ReceivableAmount { get; set; }
        public decimal ReceivedAmount { get; set; }
        public decimal ChangeAmount { get; set; }
        public string PaymentMethod { get; set; }
    }
}
