/*
 * Models an open bill and the types around it. PendingOrder holds a bill's amounts, links and
 * state, and Create builds one from a database row. Create copies the scalar columns, reads
 * OrderTagUids and ServiceFeeInfos as JSON values, and converts the additionalInfo text into
 * PendingOrderAdditionalInfo. PendingOrderForTableDisplay is a three-field projection of the same
 * row shape for table views. PendingOrderExtend bundles an order with its items, payments, refunds
 * and coupons, answers inventory-cost queries from those parts, and finds open-table products
 * among its items. PendingOrderTemporary is a plain row holder with no behaviour.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace PeltaLin.Domain.Objects
{
    public partial class PendingOrder : IPrintDataAdapter
    {
        public long Id { get; set; }

        public long Uid { get; set; }

        public int UserId { get; set; }

        /// <summary>
        /// 清零的小数，小数点位数由ServerConfig.FormatPlaces配置而来
        /// </summary>
        public decimal WipeZero { get; set; }

        /// <summary>
        /// 折扣
        /// </summary>
        public decimal Discount { get; set; }

        /// <summary>
        /// 人均消费
        /// </summary>
        public decimal? EntirePrice { get; set; }

        /// <summary>
        /// 如果为免服务费的折扣，就为true，否则不需要此参数
        /// </summary>
        public bool IsFreeDiscount { get; set; }

        /// <summary>
        /// 促销优惠金额（会员价格）
        /// </summary>
        public decimal PromotionDiscount { get; set; }

        /// <summary>
        /// 手动折扣(单笔折扣+减免)
        /// </summary>
        public decimal ManualDiscount { get; set; }

        /// <summary>
        /// 服务费
        /// </summary>
        public decimal ServiceFee { get; set; }

        /// <summary>
        /// 席位费
        /// </summary>
        public decimal? SeatingFee { get; set; }

        public decimal TotalProfit { get; set; }

        /// <summary>
        /// 账单总数
        /// </summary>
        public decimal TotalAmount { get; set; }

        public decimal UnpaidAmount { get; set; }

        public decimal TaxAmount { get; set; }

        /// <summary>
        /// 原价金额
        /// </summary>
        public decimal OriginalTotalAmount { get; set; }

        /// <summary>
        /// 收银金额
        /// </summary>
        public decimal ReceivedAmount { get; set; }

        /// <summary>
        /// 就餐人数
        /// </summary>
        public int PeopleCount { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 导购(店员)
        /// </summary>
        public string Guiders { get; set; }

        public long CustomerUid { get; set; }

        /// <summary>
        /// 收银员
        /// </summary>
        public long CashierUid { get; set; }

        /// <summary>
        /// 餐桌
        /// </summary>
        public long TableUid { get; set; }

        /// <summary>
        /// 餐桌区域（所属区域，非包厢区域）
        /// </summary>
        public long RegionUid { get; set; }

        public long TableStatusUid { get; set; }

        /// <summary>
        /// Create fills this from the orderTagUids column through GetJsonValue, so that column
        /// holds a serialized list of uids rather than a single value.
        /// </summary>
        public IEnumerable<long> OrderTagUids { get; set; }

        /// <summary>
        /// 账单来源方式（例如，实体店账单，外卖账单，自助餐账单等）
        /// </summary>
        public PendingOrderSourceType SourceType { get; set; }

        /// <summary>
        /// 外卖账单关联资源ID
        /// </summary>
        public long SourceUid { get; set; }

        /// <summary>
        /// 账单来源号，比如，外卖单号
        /// </summary>
        public string SourceNumber { get; set; }

        public PendingOrderState State { get; set; }

        public DateTime CreatedDateTime { get; set; }

        public DateTime UpdatedDateTime { get; set; }

        public decimal? Deposit { get; set; }

        public decimal Quantity { get; set; }

        public long RowVersion { get; set; }

        public long FullRowVersion { get; set; }

        /// <summary>
        /// ServiceFeeState and OriServiceFee are marked obsolete, yet Create still reads both from
        /// the serviceFeeState and oriServiceFee columns; their obsolete note says service fees can
        /// stack, which ServiceFeeInfos carries as a list.
        /// </summary>
        [Obsolete("服务费支持叠加")]
        public int ServiceFeeState { get; set; }
        [System.Obsolete("服务费支持叠加")]
        public decimal OriServiceFee { get; set; }

        /// <summary>
        /// Create reads this from the serviceFeeInfos column as a JSON list, so one order can carry
        /// several service fee entries.
        /// </summary>
        public List<ServiceFeeInfo> ServiceFeeInfos { get; set; }

        /// <summary>
        /// Self-service covers both the plain and the pre-pay self-service source types;
        /// GetOrderType in PendingOrderExtend tests the same pair inline, so a new self-service
        /// type has to be added in both places.
        /// </summary>
        public bool IsSelfServiceOrder()
        {
            return SourceType == PendingOrderSourceType.SelfServiceOrder || SourceType == PendingOrderSourceType.SelfServicePrePayOrder;
        }

        /// <summary>
        /// 获取最后的自助点餐整单号
        /// </summary>
        public string GetLastSelfServiceOrderNo()
        {
           
            // Null and empty source numbers both give an empty string rather than null.
            if (string.IsNullOrEmpty(SourceNumber))
                return "";
            // A single number with no comma is returned whole.
            if (!SourceNumber.Contains(","))
                return SourceNumber;
   
            // Several numbers are joined by commas and the last one wins, so "A1,B2,C3" gives
            // "C3"; a trailing comma, as in "A1,", yields an empty string because Split keeps the
            // empty last element.
            var arr = SourceNumber.Split(',');
            return arr[arr.Length - 1];
        }

        public string TicketReferFrom { get; set; }

        public PendingOrderAdditionalInfo AdditionalInfo { get; set; }

        public int OrderNo { get; set; }

        public long GroupUid { get; set; }
        public bool Lock { get; set; }
        public bool Del { get; set; }

        public string UpdatedBy { get; set; }

        /// <summary>
        /// 操作账单的收银员(除第一个收银员外,不包含第一次操作此账单的)
        /// </summary>
        public long OptCashierUid { get; set; }

        /// <summary>
        /// 营业日的创建时间
        /// </summary>
        public DateTime? BusiCreateDateTime { get; set; }

        /// <summary>
        /// 小费
        /// </summary>
        public decimal TipFee { get; set; }

        public decimal? CustomerRewardPoint { get; set; }

        public bool? IsHotpotBase { get; set; }
        public string HotpotType { get; set; }

        #region 小票信息

        public long TicketUid { get; set; }

        #endregion

        /// <summary>
        /// Builds an order from a query row by column name; some columns are read with an explicit
        /// default argument and others by type alone. BusiCreateDateTime, TipFee and OptCashierUid
        /// are not read here and keep their C# defaults, and AdditionalInfo is set only after the
        /// initializer.
        /// </summary>
        public static PendingOrder Create(DataRow row)
        {
            var order = new PendingOrder
            {
                Id = row.GetValue("id", 0L),
                CashierUid = row.GetValue("cashierUid", 0L),
                CreatedDateTime = row.GetValue<DateTime>("createdDateTime"),
                CustomerUid = row.GetValue<long>("customerUid"),
                Discount = row.GetValue("discount", default(decimal)),
                EntirePrice = row.GetValue<decimal?>("entirePrice"),
                IsFreeDiscount = row.GetValue("isFreeDiscount", false),
                Guiders = row.GetValue<string>("guiders"),
                ManualDiscount = row.GetValue("manualDiscount", default(decimal)),
                OrderTagUids = row.GetJsonValue<IEnumerable<long>>("orderTagUids"),
                OriginalTotalAmount = row.GetValue("originalTotalAmount", default(decimal)),
                PeopleCount = row.GetValue("peopleCount", 0),
                PromotionDiscount = row.GetValue("promotionDiscount", default(decimal)),
                ReceivedAmount = row.GetValue("receivedAmount", default(decimal)),
                RegionUid = row.GetValue<long>("regionUid"),
                Remark = row.GetValue<string>("remark"),
                ServiceFee = row.GetValue("serviceFee", default(decimal)),
                SourceUid = row.GetValue<long>("sourceUid"),
                SourceType = row.GetValue<PendingOrderSourceType>("sourceType"),
                SourceNumber = row.GetValue<string>("sourceNumber"),
                State = row.GetValue("state", default(PendingOrderState)),
                TableUid = row.GetValue<long>("tableUid"),
                TaxAmount = row.GetValue("taxAmount", default(decimal)),
                TotalAmount = row.GetValue("totalAmount", default(decimal)),
                TotalProfit = row.GetValue("totalProfit", default(decimal)),
                Uid = row.GetValue<long>("uid"),
                UnpaidAmount = row.GetValue("unpaidAmount", default(decimal)),
                UpdatedDateTime = row.GetValue<DateTime>("updatedDateTime"),
                UpdatedBy = row.GetValue<string>("updatedBy"),
                UserId = row.GetValue("userId", 0),
                WipeZero = row.GetValue("wipeZero", default(decimal)),
                TableStatusUid = row.GetValue("tableStatusUid", default(long)),
                Quantity = row.GetValue("quantity", default(decimal)),
                Deposit = row.GetValue<decimal?>("deposit"),
                RowVersion = row.GetValue<long>("rowVersion"),
                FullRowVersion = row.GetValue<long>("fullRowVersion"),
                Lock = row.GetValue("lock", false),
                ServiceFeeState = row.GetValue<int>("serviceFeeState"),
                OriServiceFee = row.GetValue("oriServiceFee", default(decimal)),
                GroupUid = row.GetValue<long>("groupUid"),
                Del = row.GetValue<bool>("del"),
                TicketReferFrom = row.GetValue<string>("ticketReferFrom"),
                ServiceFeeInfos = row.GetJsonValue<List<ServiceFeeInfo>>("serviceFeeInfos"),
                CustomerRewardPoint = row.GetValue<decimal?>("customerRewardPoint"),
                OrderNo = row.GetValue<int>("orderNo"),
                IsHotpotBase = row.GetValue<bool?>("isHotpotBase"),
                HotpotType = row.GetValue<string>("hotpotType"),
                TicketUid = row.GetValue<long>("ticketUid"),
            };

            // AdditionalInfo stays null unless the additionalInfo column holds non-empty text, so
            // readers must null-check it; when text is present, it is converted to
            // PendingOrderAdditionalInfo with the ToObject extension.
            var additionalInfo = row.GetValue<string>("additionalInfo");
            if (!string.IsNullOrEmpty(additionalInfo))
            {
                order.AdditionalInfo = additionalInfo.ToObject<PendingOrderAdditionalInfo>();
            }

            return order;
        }

        /// <summary>
        /// As an explicit interface implementation, this is reachable only through an
        /// IPrintDataAdapter reference, and the print source it returns carries only the table uid,
        /// with no amounts or items.
        /// </summary>
        IPrintDataSource IPrintDataAdapter.GetPrintSource()
        {
            return new PrintDataSource
            {
                TableUid = TableUid
            };
        }
    }

    /// <summary>
    /// Lightweight view of a pending order with just its uid, table status link and total, built
    /// from a row with the same column names that PendingOrder.Create uses.
    /// </summary>
    public class PendingOrderForTableDisplay
    {

        public long Uid { get; set; }

        public long TableStatusUid { get; set; }

        public decimal TotalAmount { get; set; }

        public static PendingOrderForTableDisplay Create(DataRow row)
        {
            return new PendingOrderForTableDisplay
            {
                Uid = row.GetValue("uid", 0L),
                TableStatusUid = row.GetValue("tableStatusUid", 0L),
                TotalAmount = row.GetValue("totalAmount", default(decimal))
            };
        }

    }

    /// <summary>
    /// Aggregates an order with its item, payment, refund and coupon collections. The
    /// inventory-cost methods read Order and Items directly, so Order must be set before GetOrderSN
    /// or GetOrderType is called, or they throw NullReferenceException.
    /// </summary>
    public class PendingOrderExtend : IInventoryCostOrder
    {
        /// <summary>
        /// 表示为简化账户更新,当为true时,后台将只更新订单主体信息,订单项将不经过更新
        /// </summary>
        public bool IsUpdateSimple { get; set; }

        /// <summary>
        ///  增量更新标识,true为订单数据是增量的,false则为全量
        /// </summary>
        public bool IsIncUpdate { get; set; }

        public PendingOrder Order { get; set; }

        public IEnumerable<PendingOrderItem> Items { get; set; }

        public IEnumerable<PendingOrderPayment> Payments { get; set; }

        public IEnumerable<PendingOrderRefundItem> RefundItems { get; set; }

        public IEnumerable<OrderThirdCouponInfo> ThirdCoupons { get; set; }

        public IEnumerable<PendingOrderCouponCost> PromotionCoupons { get; set; }

        /// <summary>
        /// Internal, so code outside the assembly reaches it only through GetStockOccupationDetails
        /// and SetStockOccupationDetails, which read and replace the whole sequence.
        /// </summary>
        internal IEnumerable<ProductStockOccupationDetail> ProductStockOccupationDetails { get; set; }

        #region IInventoryCostOrder
        /// <summary>
        /// Returns Items itself, so a null Items gives null, and the same sequence is exposed as
        /// IInventoryCostItem values.
        /// </summary>
        public IEnumerable<IInventoryCostItem> GetInventoryCostItems()
        {
            return Items;
        }

        public string GetOrderSN()
        {
            return Order.Uid.ToString();
        }

        /// <summary>
        /// Self-service and self-service pre-pay orders give 3, and every other source type gives
        /// 100, matching the test in PendingOrder.IsSelfServiceOrder.
        /// </summary>
        public short GetOrderType()
        {
            if (Order.SourceType == PendingOrderSourceType.SelfServiceOrder || Order.SourceType == PendingOrderSourceType.SelfServicePrePayOrder)
            {
                return 3;
            }
            else
            {
                return 100;
            }
        }
        #endregion

        #region IStockOccupationOrder

        public IEnumerable<ProductStockOccupationDetail> GetStockOccupationDetails()
        {
            return this.ProductStockOccupationDetails;
        }

        public void SetStockOccupationDetails(IEnumerable<ProductStockOccupationDetail> stockOccupationDetails)
        {
            this.ProductStockOccupationDetails = stockOccupationDetails;
        }
        #endregion



        /// <summary>
        /// 判断订单中是否存在开台商品项。
        /// </summary>
        public bool IsAnyOpenTableProduct()
        {
            // Null and empty item lists both answer false before the filter runs.
            if (Items == null || Items.Count() == 0)
            {
                return false;
            }

            // An open-table product is a top-level item: its PromotionComboGroupRuleUid is 0, its
            // AdditionalInfo is set and its IsOpenTableProduct flag is true, so items inside a
            // combo group rule never count.
            return Items.Any(T => T.PromotionComboGroupRuleUid == 0 && T.AdditionalInfo != null && T.AdditionalInfo.IsOpenTableProduct == true);
        }

        /// <summary>
        /// 获取订单中的开台商品项。
        /// </summary>
        public IEnumerable<PendingOrderItem> GetOpenTableProducts()
        {
            // Returns null rather than an empty sequence when no open-table product exists, so
            // callers must null-check the result.
            if (!this.IsAnyOpenTableProduct())
            {
                return null;
            }

            // Repeats the predicate from IsAnyOpenTableProduct, so the two must change together;
            // the result is a deferred Where over Items and is evaluated again each time it is
            // enumerated.
            return Items.Where(T => T.PromotionComboGroupRuleUid == 0 && T.AdditionalInfo != null && T.AdditionalInfo.IsOpenTableProduct == true);
        }
    }

    /// <summary>
    /// Plain row holder that links a user and a table status to a Detail string, with no factory or
    /// behaviour in this class.
    /// </summary>
    public class PendingOrderTemporary
    {
        public long Id { get; set; }

        public long Uid { get; set; }

        public int UserId { get; set; }

        public long TableStatusUid { get; set; }

        public string Detail { get; set; }

        public DateTime CreatedDateTime { get; set; }

        public DateTime UpdatedDateTime { get; set; }
    }

    /// <summary>
    /// Shape of the additionalInfo column that PendingOrder.Create converts into AdditionalInfo;
    /// Coupons is typed as List&lt;object&gt;, so its entries have no fixed structure here.
    /// </summary>
    public class PendingOrderAdditionalInfo
    {
        public List<object> Coupons { get; set; }
        public string TicketDiscountDetails { get; set; }
        public decimal? OrderDiscount { get; set; }

        /// <summary>
        /// （正价商品在促销被抹掉的金额）
        /// </summary>
        public decimal? ReductionAmount { get; set; }

        /// <summary>
        /// 招财设置的总价
        /// </summary>
        public decimal? RequestOrderAmount { get; set; }

        /// <summary>
        /// 厨打只打印分类
        /// </summary>
        public bool IsPrintOnlyCategory { get; set; }

        /// <summary>
        /// 待下厨、已下厨分类打（分类名与菜品状态）
        /// </summary>
        public string CategoryNamesWithDishesStatus { get; set; }
    }
}
