using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// A payment already made (or refunded) on a partly paid order. Uidx is the UId of the payment
    /// it belongs under, 0 for a top-level payment.
    /// </summary>
    [Serializable]
    public partial class PaidTicketPayment : TicketPayment
    {
        public long Uidx { get; set; }
    }
}
