/*
 * Serializable per-user cashier settings: a user id, a cashier uid, and nullable discount and
 * ticket-cancellation limits.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class CashierExt
    {
        public int UserId { get; set; }

        public long CashierUid { get; set; }

        public int? LowestDiscount { get; set; }

        public decimal? LowestDiscountPrice { get; set; }

        public int? CancelTicketDaysLimit { get; set; }
    }
}
