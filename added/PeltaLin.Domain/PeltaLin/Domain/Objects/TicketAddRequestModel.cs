using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Request that uploads sold tickets to the store server. The nested types are the ticket
    /// parts as the server names them (lower-case JSON field names).
    /// </summary>
    [Serializable]
    public partial class TicketAddRequestModel : BaseApiModel
    {
        public List<Ticket> tickets { get; set; }

        [Serializable]
        public class Ticket : IPrintDataAdapter
        {
            /// <summary>
            /// What a reprint of the ticket prints from (the ticket module reprints a history
            /// ticket): the ticket, its table and its amount.
            /// </summary>
            IPrintDataSource IPrintDataAdapter.GetPrintSource()
            {
                return new PrintDataSource
                {
                    TicketUid = uid,
                    TableUid = ticketOnTable?.tableUid,
                    TableName = ticketOnTable?.tableName,
                    TotalBusiMoney = totalAmount
                };
            }

            public TicketSourceOrderInfo sourceOrderInfo { get; set; }
            public long customerUid { get; set; }

            // The ticket's own fields, as the ticket module (063) reads the tickets the server
            // returns (member history, local tickets converted for display).
            public long uid { get; set; }
            public int? userId { get; set; }
            public string userCompany { get; set; }
            public string sn { get; set; }
            public DateTime datetime { get; set; }
            public long cashierUid { get; set; }
            public decimal totalAmount { get; set; }
            public decimal discount { get; set; }
            public decimal? taxFee { get; set; }
            public decimal? serviceFee { get; set; }
            public decimal customerPoint { get; set; }
            public string remark { get; set; }
            public string webOrderNo { get; set; }
            public string petName { get; set; }
            public int refund { get; set; }
            public int reversed { get; set; }
            public int? ticketDeliveryTypeId { get; set; }
            public List<SaleGuider> saleGuiderList { get; set; }
            public List<PeltaLin.Domain.Objects.Ticket.TicketDiscountDetail> discountDetails { get; set; }
            public List<TicketItem> ticketItems { get; set; }
            public List<TicketItem> ticketPackageItems { get; set; }
            public List<TicketPayment> ticketpayments { get; set; }
            public TicketOnTable ticketOnTable { get; set; }
            public List<PrepaidCardCost> prepaidCardCostList { get; set; }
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
        public partial class TicketItem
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

            // Fields of a line the ticket module (063) reads.
            public long ID { get; set; }
            public string productAttribute1 { get; set; }
            public string productAttribute2 { get; set; }
            public string PackageUid { get; set; }
            public decimal? SellPriceWithoutTax { get; set; }
            public decimal? TaxFee { get; set; }
            public List<TicketItemDiscountDetail> discountDetails { get; set; }
            public List<string> tagWeighLogSns { get; set; }
            public TicketNextConsumptionReminder ticketItemNextConsumptionReminder { get; set; }

            /// <summary>
            /// What the line's chosen attributes add to it before discounts: each attribute's
            /// price (attributeValue) times the quantity given.
            /// </summary>
            public decimal GetProductAttributeOriginalPrice(decimal quantity)
            {
                decimal total = 0m;
                foreach (var attribute in ticketItemAttributes ?? new List<TicketItemAttribute>())
                {
                    decimal price;
                    if (attribute != null && decimal.TryParse(attribute.attributeValue, out price))
                    {
                        total += price * quantity;
                    }
                }
                return total;
            }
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
        public partial class TicketPayment
        {
            public int payMethodCode { get; set; }
            public string payMethod { get; set; }
            public decimal amount { get; set; }
        }

        [Serializable]
        public partial class TicketOnTable
        {
            public long? tableUid { get; set; }
            public long? tableAreaUid { get; set; }
            public string tableName { get; set; }
            public string tableNumber { get; set; }
            public string tableCardNo { get; set; }
        }

        [Serializable]
        public class SelfServiceOrderSimpleInfo
        {
        }

        [Serializable]
        public class TicketMealFee
        {
            public decimal mealfee { get; set; }
            public decimal quantity { get; set; }
            public decimal totalMealFee { get; set; }
        }
    }
}
