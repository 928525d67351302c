using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Request that uploads sold tickets to the store server. The nested types are the ticket
    /// parts as the server names them (lower-case JSON field names).
    /// </summary>
    [Serializable]
    public class TicketAddRequestModel : BaseApiModel
    {
        public List<Ticket> tickets { get; set; }

        [Serializable]
        public class Ticket
        {
            public TicketSourceOrderInfo sourceOrderInfo { get; set; }
        }

        /// <summary>
        /// One cash coupon used to pay: its face amount, the part used and the part left unused.
        /// </summary>
        [Serializable]
        public class TicketCashCouponPayItem
        {
            public string cashCouponCode { get; set; }
            public string cashCouponName { get; set; }
            public string cashCouponGroupName { get; set; }
            public decimal cashCouponAmount { get; set; }
            public decimal cashCouponUseAmount { get; set; }
            public decimal cashCouponUnUseAmount { get; set; }
            public decimal cashCouponCodeSellPrice { get; set; }
        }

        /// <summary>
        /// A prepaid card charged for the ticket; payToken is the scanned card code.
        /// </summary>
        [Serializable]
        public class PrepaidCardCost
        {
            public long uid { get; set; }
            public decimal amount { get; set; }
            public string payToken { get; set; }
        }

        [Serializable]
        public class TicketItem
        {
        }

        [Serializable]
        public class TicketPayment
        {
        }

        [Serializable]
        public class TicketOnTable
        {
        }

        [Serializable]
        public class SelfServiceOrderSimpleInfo
        {
        }

        [Serializable]
        public class TicketMealFee
        {
        }
    }
}
