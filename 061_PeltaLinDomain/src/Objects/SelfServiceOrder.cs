/*
 * Models a self-service order with its items, item attributes, payments, service fees and discount
 * info as serializable data. SelfServiceOrder lazily sums item quantities, and it sums item prices
 * through a per-instance product cache that it fills from IProductRepository. Both totals are
 * memoized on first read, so OrderItems must be filled before either is read, and later changes to
 * the items are not reflected. Only OrderItems feeds the totals; the lowercase productorderitems
 * and selfserviceorderpayinfos lists are separate properties. Each item renders its attributes as
 * one string built from SelfServiceOrderItemAttribute.ToString.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using cn.dalrerio.peltalin.checkout.vo;
using Newtonsoft.Json;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using System.Text;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class SelfServiceOrder
    {
        public long Id { get; set; }
        public string OrderNo { get; set; }
        public string CustomerNumber { get; set; }
        public string CustomerTel { get; set; }
        public string CustomerName { get; set; }
        public int PeopleNum { get; set; }
        public string RestaurantAreaName { get; set; }
        public string RestaurantTableName { get; set; }
        public string Comment { get; set; }
        public DateTime CreateTime { get; set; }
        public long GuiderUid { get; set; }
        public int Status { get; set; }
        public decimal seatingFee { get; set; }

        public decimal serviceFee { get; set; }//目前都不再使用serviceFee字段,改用serviceFeeDetails

        public List<SelfServiceOrderServiceFeeDetail> ServiceFeeDetails { get; set; }

        public SelfServiceOrderDiscountInfo DiscountInfo { get; set; }
        public List<SelfServiceOrderItem> OrderItems { get; set; }
        public List<SelfServiceOrderPayInfo> OrderPayInfos { get; set; }

        public List<SelfServiceOrderItem> productorderitems { get; set; }
        public List<SelfServiceOrderPayInfo> selfserviceorderpayinfos { get; set; }

        public string extData { get; set; }

        /// <summary>
        /// Zero serves as the "not yet computed" marker, so an order whose items really total zero
        /// is summed again on every read.
        /// </summary>
        private decimal totalQuantity = 0M;

        internal decimal TotalQuantity
        {
            get
            {
                // The sum is added onto the cached zero only once per computed value. A null
                // OrderItems throws a NullReferenceException in the loop. Example: item quantities
                // 2 and 1.5 cache and return 3.5.
                if (totalQuantity == 0)
                {
                    foreach (SelfServiceOrderItem oi in OrderItems)
                    {
                        totalQuantity += oi.ProductQuantity;
                    }
                }
                return totalQuantity;
            }
        }

        //目前不提供totalAmount,而是直接提供discountInfo.orignalAmount
        private decimal? totalAmount = null;

        /// <summary>
        /// Per-order cache keyed by product uid. An entry is added once and never removed, and a
        /// null lookup result is stored as well, so a missing product is not fetched again.
        /// </summary>
        private Dictionary<long, Product> products = new Dictionary<long, Product>();

        [Obsolete]
        internal decimal TotalAmount
        {
            get
            {
                // Unlike TotalQuantity, this sum uses null as its "not computed" marker, so a
                // genuine zero total is cached after the first read.
                if (totalAmount == null)
                {
                    totalAmount = 0M;
                    foreach (SelfServiceOrderItem oi in OrderItems)
                    {
                        // A product that resolves to null, or has no sellPrice, contributes 0. The
                        // item's own TotalAmount and DiscountPrice are not consulted. Example:
                        // sellPrice 12.5 times quantity 2 adds 25.
                        totalAmount += (GetProduct(oi.ProductUId)?.sellPrice ?? 0M) * oi.ProductQuantity;
                    }
                }
                return totalAmount.Value;
            }
        }

        /// <summary>
        /// On a cache miss, resolves the repository from ObjectsContainer, fetches the product once
        /// and stores it. Later calls for the same uid return the cached instance without touching
        /// the repository.
        /// </summary>
        internal Product GetProduct(long productUId)
        {
            if (!products.ContainsKey(productUId))
            {
                IProductRepository productRepository = ObjectsContainer.GetObject<IProductRepository>(false);
                Product p = productRepository.GetProductByUId(productUId);
                products.Add(productUId, p);
            }
            return products[productUId];
        }
    }

    [Serializable]
    public class SelfServiceOrderItem
    {
        public long Id { get; set; }
        public string OrderNo { get; set; }
        public long ProductUId { get; set; }
        public string ProductName { get; set; }
        public decimal ProductQuantity { get; set; }
        public string Comment { get; set; }
        public string Unit { get; set; }
        public TicketItemPackage Package { get; set; }
        public string DiscountTypes { get; set; }
        public decimal DiscountPrice { get; set; }
        public decimal? TotalAmount { get; set; }
        public string extData { get; set; }
        public List<SelfServiceOrderItemAttribute> OrderItemAttributes { get; set; }

        /// <summary>
        /// Joins each attribute's text with the enumeration comma 、 in list order. A null or empty
        /// attribute list returns an empty string. Example: attributes 辣度(中辣) and 加冰 give
        /// 辣度(中辣)、加冰.
        /// </summary>
        internal string GetAttributeText()
        {
            StringBuilder sbAttr = new StringBuilder();
            if (OrderItemAttributes != null && OrderItemAttributes.Count > 0)
            {
                foreach (SelfServiceOrderItemAttribute attr in OrderItemAttributes)
                {
                    sbAttr.Append(attr.ToString());
                    sbAttr.Append("、");
                }
                // Drops the last separator. The count check above guarantees that at least one
                // separator was appended before this runs.
                sbAttr.Length -= 1;
            }
            return sbAttr.ToString();
        }
    }

    [Serializable]
    public class SelfServiceOrderItemAttribute
    {
        public long id { get; set; }
        public long productOrderItemId { get; set; }
        public long productAttributeUid { get; set; }
        public string attributeGroup { get; set; }
        public string attributeName { get; set; }
        public string attributeValue { get; set; }

        /// <summary>
        /// Returns the name alone when the value is null or empty, otherwise name(value). Example:
        /// name 甜度 with value 少糖 gives 甜度(少糖); a null name appends nothing.
        /// </summary>
        public override string ToString()
        {
            StringBuilder result = new StringBuilder();
            result.Append(attributeName);
            if (!string.IsNullOrEmpty(attributeValue))
            {
                result.Append("(");
                result.Append(attributeValue);
                result.Append(")");
            }
            return result.ToString();
        }
    }

    [Serializable]
    public class SelfServiceOrderPayInfo
    {
        public long id { get; set; }
        public long userId { get; set; }
        public long productOrderId { get; set; }
        public string orderNo { get; set; }
        public DateTime datetime { get; set; }
        public int payMethodCode { get; set; }
        public string payMethodName { get; set; }
        public decimal payAmount { get; set; }
        public string extendOrderNo { get; set; }
        public string paymentNo { get; set; }
        public short state { get; set; }
    }

    [Serializable]
    public class SelfServiceOrderDiscountInfo
    {
        public List<DiscountAnalysis> discountDetails { get; set; }
        public decimal? shippingFeeMerchantSubsidy { get; set; }
        public decimal? originalTotalAmount { get; set; }
        public IEnumerable<TicketAddRequestModel.TicketCashCouponPayItem> cashCouponPayItems { get; set; }   //M券
    }

    [Serializable]
    public class SelfServiceOrderServiceFeeDetail
    {
        public long? configUid { get; set; }
        public long? configUserId { get; set; }
        public string name { get; set; }
        public decimal fee { get; set; }
    }

    [Serializable]
    public class OrderDiscountInfo
    {
        /// <summary>
        /// Pairs the self-service discount data with the ticket-side discount results so both can
        /// travel in one object.
        /// </summary>
        public SelfServiceOrderDiscountInfo selfServiceOrderDiscountInfo { get; set; }
        public List<Ticket.TicketDiscountDetail> discountResults { get; set; }
    }
}
