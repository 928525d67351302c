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
            public long customerUid { get; set; }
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

        /// <summary>
        /// One sold line of an uploaded ticket. discount is a percentage of sellPrice (100 = no
        /// discount); batchNo is the single batch, batchCosts the batches with their costs.
        /// </summary>
        [Serializable]
        public class TicketItem
        {
            public long productUid { get; set; }
            public string name { get; set; }
            public decimal sellPrice { get; set; }
            public decimal discount { get; set; }
            public decimal quantity { get; set; }
            public decimal totalAmount { get; set; }
            public TicketItemRemark remark { get; set; }
            public string batchNo { get; set; }
            public List<ProductBatchCost> batchCosts { get; set; }
            public List<SaleGuider> saleGuiderList { get; set; }
            public List<TicketItemAttribute> ticketItemAttributes { get; set; }
        }

        /// <summary>
        /// The remark object of a ticket line (its text in remark).
        /// </summary>
        [Serializable]
        public class TicketItemRemark
        {
            public string remark { get; set; }
        }

        /// <summary>
        /// A product attribute chosen on a ticket line (callers read it as a ProductAttribute).
        /// </summary>
        [Serializable]
        public class TicketItemAttribute : ProductAttribute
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
