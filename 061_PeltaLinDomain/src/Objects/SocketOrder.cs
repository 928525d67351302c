/*
 * Declares the serializable order model used for printing, plus two helper types. The
 * PrintTempBuilder attribute names the template builder type for SocketOrder. Its explicit
 * IPrintDataAdapter implementation hands only the area and table names to the printer. Reading
 * Comment merges in the business comment, IsLowIncomeOrder is derived from takeAwayInfo, and two
 * methods map the SourceType codes of AOXIANG orders to platform keys. ProductOrderTakeAwayInfo
 * builds itself from a DataRow using explicit per-column defaults. PlatformDisplaySetting holds
 * one display flag per platform.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Caching;
using PeltaLin.Domain.Objects;
using System.Data;
using PosCheckout;
using PeltaLin.Infrastructure.Extensions;
using cn.dalrerio.peltalin.checkout.vo;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    [PrintTempBuilder("PosTouch.Printer.TempBuilder.SocketOrderTempBuilder")]
    public partial class SocketOrder : IPrintDataAdapter
    {
        /// <summary>
        /// The explicit parameterless constructor lets object initializers, and serializers that
        /// require one, create instances.
        /// </summary>
        public SocketOrder() { }

        private Int64 id;
        private DateTime datetime;
        private string customerNumber;
        private string customerName;
        private string customerTel;
        private string customerAddress;
        private string comment;
        private decimal discount;
        private decimal totalAmount;
        private decimal totalProfit;
        /// <summary>
        /// Kept as double, unlike the decimal amounts, so copying to or from decimal fields needs
        /// an explicit conversion.
        /// </summary>
        private double totalQuantity;
        private string orderNO;
        private string savedSn;
        private int state;
        private string paymentMethod;
        private DateTime operTime;
        private List<SocketOrderItem> _orderItems;
        private List<SocketOrderPackage> orderPackages;

        public Int64 Id
        {
            get { return id; }
            set { id = value; }
        }

        public DateTime Datetime
        {
            get { return datetime; }
            set { datetime = value; }
        }

        public string CustomerNumber
        {
            get { return customerNumber; }
            set { customerNumber = value; }
        }

        public string CustomerName
        {
            get { return customerName; }
            set { customerName = value; }
        }

        public string CustomerTel
        {
            get { return customerTel; }
            set { customerTel = value; }
        }

        public string CustomerAddress
        {
            get { return customerAddress; }
            set { customerAddress = value; }
        }
        /// <summary>
        /// The getter appends the business comment after ;商家备注： whenever one is set, while the
        /// setter stores exactly what it receives. Example: comment 少辣 with businessComment 加急
        /// reads 少辣;商家备注：加急. A null comment with the same business comment reads ;商家备注：加急.
        /// </summary>
        public string Comment
        {
            get
            {
                if (!string.IsNullOrEmpty(this.businessComment))
                    return comment + ";商家备注：" + businessComment;
                else
                    return comment;
            }
            set { comment = value; }
        }

        /// <summary>
        /// Read only by Comment's getter here; a null or empty value leaves Comment equal to the
        /// stored customer comment.
        /// </summary>
        public string businessComment { get; set; }

        /// <summary>
        /// 寄语 (the buyer's greeting printed on the order's labels)
        /// </summary>
        public string greetings { get; set; }

        public decimal Discount
        {
            get { return discount; }
            set { discount = value; }
        }

        public decimal TotalAmount
        {
            get { return totalAmount; }
            set { totalAmount = value; }
        }

        public decimal TotalProfit
        {
            get { return totalProfit; }
            set { totalProfit = value; }
        }

        public double TotalQuantity
        {
            get { return totalQuantity; }
            set { totalQuantity = value; }
        }

        public string OrderNO
        {
            get { return orderNO; }
            set { orderNO = value; }
        }

        public string SavedSn
        {
            get { return savedSn; }
            set { savedSn = value; }
        }

        public int State
        {
            get { return state; }
            set { state = value; }
        }

        public string PaymentMethod
        {
            get { return paymentMethod; }
            set { paymentMethod = value; }
        }

        public DateTime OperTime
        {
            get { return operTime; }
            set { operTime = value; }
        }

        public int DeliveryType { get; set; }

        public string RestaurantAreaName { get; set; }

        public string RestaurantTableName { get; set; }

        /// <summary>
        /// Nullable, so an order without a reservation keeps null rather than DateTime.MinValue.
        /// DeliveryTime below follows the same rule.
        /// </summary>
        public DateTime? ReservationTime { get; set; }

        public int IsKitchen { get; set; }

        public decimal TaxFee { get; set; }

        public decimal ServiceFee { get; set; }

        public decimal ShippingFee { get; set; }

        public string OrderSource { get; set; }

        public string OrderSourceKey { get; set; }

        public decimal Total { get; set; }

        public decimal OriginalPrice { get; set; }

        public int RefundStauts { get; set; }

        public int HasInvoiced { get; set; }

        public long guiderUid { get; set; }

        public long logisticsOrderUid { get; set; }

        public int logisticsOrderType { get; set; }

        public int logisticsOrderPlatform { get; set; }

        public string InvoiceTitle { get;set;}

        public DateTime? DeliveryTime { get; set; }

        public int PayType { get; set; }

        public decimal UsedPoint { get; set; }

        public decimal PointAfterUsed { get; set; }

        public decimal PointToMoney { get; set; }

        public string orderSourceSn { get; set; }

        public string daySeq { get; set; }

        public decimal packageFee { get; set; }

        public int breakPoint { get; set; }

        public int kdsState { get; set; }

        public string pickupStoreName { get; set; }

        public string pickerTel { get; set; }
        
        public List<ProductOrderExtraFee> extraFees { get; set; }

        public List<SocketOrderItem> orderItems { get { return _orderItems; } set { _orderItems = value; } }

        public List<SocketOrderPackage> OrderPackages
        {
            get { return orderPackages; }
            set { orderPackages = value; }
        }

        public List<SocketOrderPayinfos> OrderPayinfos { get; set; }

        public DateTime? receiveTime
        {
            get;
            set;
        }

        public decimal? poiReceive
        {
            get;
            set;
        }

        public decimal? activityFeeShopPart
        {
            get;
            set;
        }

        public decimal? activityFeePlatFormPart
        {
            get;
            set;
        }

        public long AppointmentUid { get; set; }

        /// <summary>
        /// The setter is internal, so code outside this assembly can read the picker name but
        /// cannot assign it.
        /// </summary>
        public string pickerName { get; internal set; }

        public string AppointmentOrderNO
        {
            get;
            set;
        }

        public int TakeType { get; set; }

        public string TakeMsg { get; set; }

        public decimal DiscountAmount { get; set; }

        public decimal RealAmount { get; set; }

        public decimal? rewardPoint
        {
            get;
            set;
        }

        public string TaxpayerId { get; set; }

        public int? Downgraded { get; set; }

        /// <summary>
        /// Read by GetSubOrderSource and GetOrderSource only when OrderSource is AOXIANG. A null
        /// value falls to their default branch.
        /// </summary>
        public int? SourceType { get; set; }

        public string discountInfo { get; set; }

        public long shippingtemplateUid { get; set; }

        public int businessType
        {
            get;
            set;
        }

        public int platType { get; set; }

        public string sendWord { get; set; }

        public long selfTakelocationUid { get; set; }

        public DateTime time { get; set; }

        /// <summary>
        /// 订单线上支付确认状态
        /// </summary>
        public int isOnlinePaymentCompleted { get; set; }

        /// <summary>
        /// May be null. IsLowIncomeOrder guards against that case, and any other reader must guard
        /// against it too.
        /// </summary>
        public ProductOrderTakeAwayInfo takeAwayInfo { get; set; }

        public bool IsLowIncomeOrder
        {
            get
            {
                // Returns true only when takeAwayInfo exists and its lowIncomeOrder is exactly 1.
                // A missing takeAwayInfo, or any other value including 0, reads as false.
                return this.takeAwayInfo == null ? false : (this.takeAwayInfo.lowIncomeOrder == 1 ? true : false);
            }
        }

        public bool IsOrderDeliveryDowngrade { get; set; }

        /// <summary>
        /// For AOXIANG orders, maps SourceType 90, 91, 92 and 93 to platform keys. Any other or
        /// null SourceType, and every order from another source, yields an empty string. The
        /// OrderSource comparison is ordinal and case-sensitive, so aoxiang does not match.
        /// </summary>
        public string GetSubOrderSource()
        {
            if (OrderSource == "AOXIANG")
            {
                switch (this.SourceType)
                {
                    case 90:
                        return "MEITUAN_WAIMAI";
                    case 91:
                        return "ELEBE_WAIMAI";
                    case 92:
                        return "JDDJ_MIAOSONG";
                    case 93:
                        return "OBBEVAN_HOUR";
                    default:
                        return string.Empty;
                }
            }
            else
                return string.Empty;
        }
        /// <summary>
        /// Uses the same code table as GetSubOrderSource, so a new SourceType must be added to both
        /// methods. A non-AOXIANG order returns its own OrderSource, which may be null. An AOXIANG
        /// order with an unknown code returns an empty string, not AOXIANG. Example: AOXIANG with
        /// SourceType 91 gives ELEBE_WAIMAI.
        /// </summary>
        public string GetOrderSource()
        {
            if (OrderSource == "AOXIANG")
            {
                switch (this.SourceType)
                {
                    case 90:
                        return "MEITUAN_WAIMAI";
                    case 91:
                        return "ELEBE_WAIMAI";
                    case 92:
                        return "JDDJ_MIAOSONG";
                    case 93:
                        return "OBBEVAN_HOUR";
                    default:
                        return string.Empty;
                }
            }
            else
                return OrderSource;
        }
        /// <summary>
        /// Because this is an explicit interface implementation, it can be called only through an
        /// IPrintDataAdapter reference. It sets AreaName and TableName and leaves every other
        /// member as new PrintDataSource() initializes it.
        /// </summary>
        IPrintDataSource IPrintDataAdapter.GetPrintSource()
        {
                PrintDataSource output = new PrintDataSource();
                output.AreaName = RestaurantAreaName;
                output.TableName = RestaurantTableName;
                return output;
        }
    }

    /// <summary>
    /// Has the same four members as SelfServiceOrderDiscountInfo, so changes to one shape usually
    /// need matching changes in the other.
    /// </summary>
    [Serializable]
    public class SocketTicketDiscountInfo
    {
        /// <summary>
        /// 支持多个商品多种促销优惠明细
        /// </summary>
        public List<DiscountAnalysis> discountDetails { get; set; }

        /// <summary>
        /// 商家承担的配送费
        /// </summary>
        public decimal? shippingFeeMerchantSubsidy { get; set; }

        public decimal? originalTotalAmount { get; set; }

        /// <summary>
        /// 商品券优惠信息
        /// </summary>
        public IEnumerable<TicketAddRequestModel.TicketCashCouponPayItem> cashCouponPayItems { get; set; }
    }

    [Serializable]
    public class ProductOrderTakeAwayInfo
    {
        /// <summary>
        /// 自提单ID
        /// </summary>
        public Int64 productOrderId { get; set; }


        /// <summary>
        /// 低收益标记，1：低收益订单，0或者null：非低收益订单
        /// </summary>
        public int lowIncomeOrder { get; set; }

        /// <summary>
        /// 保单标记，1：保单订单
        /// </summary>
        public int guaranteedOrder { get; set; }

        /// <summary>
        /// 订单创建时间
        /// </summary>
        public DateTime createTime { get; set; }

        #region 转换方法

        /// <summary>
        /// 数据行转换外卖扩展实体
        /// </summary>
        /// <param name="row">订单表数据行</param>
        public static ProductOrderTakeAwayInfo Create(DataRow row)
        {
            // Calls the extension statically with an explicit default for each column: 0 for the
            // id and both flags, and new DateTime(), which equals DateTime.MinValue, for
            // createTime. Where a default applies, lowIncomeOrder is 0 and IsLowIncomeOrder reads
            // false.
            return new ProductOrderTakeAwayInfo
            {
                productOrderId = PeltaLin.Infrastructure.Extensions.DataTableExtensions.GetValue<Int64>(row, "productOrderId", 0),
                lowIncomeOrder = PeltaLin.Infrastructure.Extensions.DataTableExtensions.GetValue<int>(row, "lowIncomeOrder", 0),
                guaranteedOrder = PeltaLin.Infrastructure.Extensions.DataTableExtensions.GetValue<int>(row, "guaranteedOrder", 0),
                createTime = PeltaLin.Infrastructure.Extensions.DataTableExtensions.GetValue<DateTime>(row, "createTime", new DateTime())
            };
        }
        #endregion
    }

    /// <summary>
    /// 订单显示平台设置
    /// </summary>
    public class PlatformDisplaySetting
    {
        /// <summary>
        /// One boolean per platform; all default to false until they are set.
        /// </summary>
        public bool IsShowMeiTuan { get; set; }
        public bool IsShowEle { get; set; }
        public bool IsShowEleBe { get; set; }
        public bool IsShowObbeVan { get; set; }
        public bool IsShowObbeVanXSD { get; set; }
        public bool IsShowJD { get; set; }
    }
}
