namespace PeltaLin.Domain.Objects
{
    public partial class TicketPaymentContent
    {
        /// <summary>
        /// The uid of the paid payment (its operation log) that this payment goes back to: a refund of
        /// a part payment keeps the payment it refunds (PendingOrderPayment.Uidx).
        /// </summary>
        public long OriginPaymentOperateLogUid { get; set; }
    }
}
