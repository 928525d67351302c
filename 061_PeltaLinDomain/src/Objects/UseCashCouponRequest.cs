/*
 * Serializable API request to apply a cash coupon code for a customer on a ticket with a use
 * amount.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class UseCashCouponRequest:BaseApiModel
    {
        public string code { get; set; }
        public long customerUid { get; set; }
        public long ticketUid { get; set; }
        public decimal useAmount { get; set; }
    }
}
