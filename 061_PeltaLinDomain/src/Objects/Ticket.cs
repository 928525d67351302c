/*
 * Holds the state of one checkout sale: amounts, payment, customer, table, reservation, fee and
 * discount data, kept in plain properties over backing fields or auto-properties. Nested
 * serializable classes group coupon payment totals, original fee values, per-activity discount
 * lines and appointment deposit use. Clone makes a deep copy of the whole object graph through
 * binary serialization, so every non-null object reachable from a ticket has to be of a
 * serializable type. GetPrintSource reduces the ticket to its table ids, open-table cashier,
 * ticket uid and total amount for printing, and AddLongValue is a static helper that grows id
 * lists without duplicates or non-positive entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using PosCheckout.cn.dalrerio.peltalin.checkout.vo;
using cn.dalrerio.peltalin.checkout.vo;
using PeltaLin;
using static PeltaLin.Domain.Objects.TicketAddRequestModel;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public partial class Ticket : ICloneable, IPrintDataAdapter
    {
        /// <summary>
        /// The backing fields are what BinaryFormatter copies in Clone, together with the
        /// compiler-generated fields of the auto-properties below, so any field added to this class
        /// is copied by Clone automatically.
        /// </summary>
        private long uId;
        private long userId;
        private long deliveryId;
        private String sn;
        private DateTime datetime;
        private DateTime? hangOrderTime;
        private decimal totalAmount;
        private decimal totalProfit;
        private decimal discount;
        private decimal rounding;
        private String payMethod;
        private String payCode;
        private int reversed;
        private int locked;
        private int refund;
        private int? notNeedRewardPoint;
        private long cashierId;
        private decimal customerPoint;
        private decimal customerMoney;
        private String customerNumber;
        private String customerTel;
        private String customer;
        private decimal takeMoney;
        private decimal changeMoney;
        private int alreadyCalculatePointToMoney;
        private long sentState;
        private long reveredSentState;
        private long printState;
        private String webOrderNO;
        private long? petDiagnosisOrderUid;
        private String tabletNO;
        private String lineUp;
        private String remark;
        private string tags;
        private decimal? depositRefund;

        /// <summary>
        /// Passed to the print data source as TicketUid by GetPrintSource.
        /// </summary>
        public long UId
        {
            get { return uId; }
            set { this.uId = value; }
        }

        public long UserId
        {
            get { return userId; }
            set { this.userId = value; }
        }

        public long DeliveryId
        {
            get { return deliveryId; }
            set { this.deliveryId = value; }
        }

        public string Sn
        {
            get { return sn; }
            set { this.sn = value; }
        }

        public DateTime Datetime
        {
            get { return datetime; }
            set { this.datetime = value; }
        }

        public DateTime? HangOrderTime
        {
            get { return hangOrderTime; }
            set { this.hangOrderTime = value; }
        }

        /// <summary>
        /// Passed to the print data source as TotalBusiMoney by GetPrintSource; the fee, discount
        /// and rounding values are not added in there.
        /// </summary>
        public decimal TotalAmount
        {
            get { return totalAmount; }
            set { this.totalAmount = value; }
        }

        public decimal TotalProfit
        {
            get { return totalProfit; }
            set { this.totalProfit = value; }
        }

        public decimal Discount
        {
            get { return discount; }
            set { this.discount = value; }
        }

        public decimal Rounding
        {
            get { return rounding; }
            set { this.rounding = value; }
        }

        public string PayMethod
        {
            get { return payMethod; }
            set { this.payMethod = value; }
        }

        public string PayCode
        {
            get { return payCode; }
            set { this.payCode = value; }
        }

        public int Reversed
        {
            get { return reversed; }
            set { this.reversed = value; }
        }

        public int Locked
        {
            get { return locked; }
            set { this.locked = value; }
        }

        public int? CompleteType { get; set; }

        public int Refund
        {
            get { return refund; }
            set { this.refund = value; }
        }

        public int? NotNeedRewardPoint
        {
            get { return notNeedRewardPoint; }
            set { this.notNeedRewardPoint = value; }
        }

        public long CashierId
        {
            get { return cashierId; }
            set { this.cashierId = value; }
        }

        public decimal CustomerPoint
        {
            get { return customerPoint; }
            set { this.customerPoint = value; }
        }

        public decimal CustomerMoney
        {
            get { return customerMoney; }
            set { this.customerMoney = value; }
        }

        public string CustomerNumber
        {
            get { return customerNumber; }
            set { this.customerNumber = value; }
        }

        public string CustomerTel
        {
            get { return customerTel; }
            set { this.customerTel = value; }
        }

        public string Customer
        {
            get { return customer; }
            set { this.customer = value; }
        }

        public decimal TakeMoney
        {
            get { return takeMoney; }
            set { this.takeMoney = value; }
        }

        public decimal ChangeMoney
        {
            get { return changeMoney; }
            set { this.changeMoney = value; }
        }

        /// <summary>
        /// Non-nullable, so an unset transfer deposit reads as zero, while the fee properties after
        /// it are nullable and can tell "not set" apart from zero.
        /// </summary>
        public decimal TransferDeposit { get; set; }

        public decimal? TaxFee { get; set; }

        public decimal? ServiceFee { get; set; }

        public decimal? ExtraFee { get; set; }

        public decimal? ShippingFee { get; set; }

        public int AlreadyCalculatePointToMoney
        {
            get { return alreadyCalculatePointToMoney; }
            set { this.alreadyCalculatePointToMoney = value; }
        }

        public long SentState
        {
            get { return sentState; }
            set { this.sentState = value; }
        }

        public long ReveredSentState
        {
            get { return reveredSentState; }
            set { this.reveredSentState = value; }
        }

        public long PrintState
        {
            get { return printState; }
            set { this.printState = value; }
        }

        public string WebOrderNO
        {
            get { return webOrderNO; }
            set { this.webOrderNO = value; }
        }

        public long? PetDiagnosisOrderUid
        {
            get { return petDiagnosisOrderUid; }
            set { this.petDiagnosisOrderUid = value; }
        }

        public string TabletNO
        {
            get { return tabletNO; }
            set { this.tabletNO = value; }
        }

        public string LineUp
        {
            get { return lineUp; }
            set { this.lineUp = value; }
        }

        public string Remark
        {
            get { return remark; }
            set { this.remark = value; }
        }

        public int? AbnormalState { get; set; }


        public int Peoples { get; set; }

        /// <summary>
        /// Json.NET skips this property when writing or reading JSON, but Clone still copies it
        /// because BinaryFormatter ignores that attribute.
        /// </summary>
        [JsonIgnore]
        public TicketMealFee TicketMealFee { get; set; }

        public long IsHangOrder { get; set; }

        /// <summary>
        /// Used by GetPrintSource only when TableUIdList holds fewer than two entries.
        /// </summary>
        public long TableUId { get; set; }

        /// <summary>
        /// When this list holds two or more ids, GetPrintSource sends the whole list and TableUId
        /// is not passed on.
        /// </summary>
        public List<long> TableUIdList { get; set; }

        /// <summary>
        /// Appends item only if it is positive and not already present, scanning the list linearly.
        /// Example: for list [3, 5], item 5 or item 0 leaves it unchanged, while item 7 gives [3,
        /// 5, 7]. A null list is only touched, and so only throws, when item is positive.
        /// </summary>
        public static void AddLongValue(List<Int64> list, Int64 item)
        {
            // Zero and negative ids are dropped before the list is read.
            if (item <= 0)
            {
                return;
            }

            // Duplicate check by value; the first match ends the method without adding.
            foreach (Int64 i in list)
            {
                if (i == item)
                {
                    return;
                }
            }
            list.Add(item);
        }

        public long MealnoticeId { get; set; }

        public long? orderId { get; set; }

        public string daySeq { get; set; }

        public DateTime? ReservationTime { get; set; }

        public List<SocketOrderItem> SocketOrderPackageItems { get; set; }

        public string ReservationTel { get; set; }

        public DateTime? ReservationBeginTime { get; set; }

        public DateTime? ReservationEndTime { get; set; }

        public int? ReservationDeliveryType { get; set; }

        public string pickerTel { get; set; }

        public string orderSource { get; set; }

        public int? isWholeTicketRefund { get; set; }

        public int? allProductHasRefund { get; set; }

        public string Tags
        {
            get { return tags; }
            set { this.tags = value; }
        }

        public decimal?  DepositRefund
        {
            get { return depositRefund; }
            set { this.depositRefund = value; }
        }

        public List<long> hangOrderTempUids { get; set; }

        public int? RefundAndUse { get; set; }

        //消费券支付汇总信息

        [Serializable]
        public class CashCouponPaySummary
        {
            public decimal cashCouponTotalAmount;
            public decimal cashCouponUseTotalAmount;
            public decimal cashCouponUnUseTotalAmount;
            /// <summary>
            /// Public fields and a list property side by side; Json.NET serializes public fields as
            /// well as properties, so all four are written out.
            /// </summary>
            public List<TicketAddRequestModel.TicketCashCouponPayItem> cashCouponPayItems { get; set; }
        }

        public List<SaleGuider> saleGuiderList { get; set; }

        //优惠金额(平台优惠)
        public decimal? poiReceive { get; set; }

        //打包费
        public decimal? packageFee { get; set; }

        /// <summary>
        /// Nullable, so a ticket that never set this discount is distinguishable from one with a
        /// zero discount.
        /// </summary>
        public decimal? DiscountAmountWithRounding { get; set; }

        //IsWholeSingle设为1时，优惠金额(参与抹零计算)
        public decimal? DiscountAmountNoWithRounding { get; set; }

        public CashCouponPaySummary cashCouponPaySummary { get; set; }

        public int? IsComplete { get; set; }

        //每笔订单获得的积分
        public decimal? TicketGaintPoint { get; set; }

        public long? SelfServiceOrderId { get; set; }

        public IEnumerable<TicketAddRequestModel.SelfServiceOrderSimpleInfo> SelfServiceOrderSimpleInfos { get; set; }

        //使用的优惠券列表
        public List<PromotionCoupon> UsedCoupons { get; set; }

        public decimal UsedNonCouponDiscountMoney { get; set; }

        //挂单信息
        public HangOrderDetail HangOrderDetail { get; set; }

        //来源单据信息
        public TicketSourceOrderInfo TicketSourceOrderInfo { get; set; }

        //合并结账标识(联系单UID)
        public long TicketGroupUid { get; set; }

        /// <summary>
        /// Links this ticket to another one by uid and sn through the TicketReferFrom class at the
        /// end of this file.
        /// </summary>
        public TicketReferFrom ticketReferFrom { get; set; }

        //是否已经扣减了会员储值金额
        public int? AlreadySubstractCustomerMoney { get; set; }

        //补办退款对象
        public CustomerBalanceUsedLog customerBalanceUsedLog { get; set; }

        //扣减库存的门店
        public SelfServiceOrderExtData selfServiceOrderExtData { get; set; }

        /// <summary>
        /// Passed to the print data source as OpenTableCashierUid.
        /// </summary>
        public long openTableCahsierUid { get; set; }

        /// <summary>
        /// Every value is nullable, so an original fee that was never recorded stays null instead
        /// of reading as zero.
        /// </summary>
        [Serializable]
        public class TicketFeeOrign
        {
            public decimal? taxFeeOrign;
            public decimal? serviceFeeOrign;
            public decimal? shippingFeeOrign;
            public decimal? coverChargeOrign;
            public decimal? packageFeeOrign;
            public decimal? boxFeeOrign;
            public decimal? surchargeOrign;
            public decimal? extraFeeOrign;
            public decimal? invoiceAmountOrign;
            public decimal? couponFeeOrign;
        }

        [Serializable]
        public class TicketDiscountDetail
        {
            public string activityName;
            public int? activityType;
            public int? promotionRuleUserId;
            public long? promotionRuleUid;
            public decimal? discountTotalAmount { get; set; }
            public int? discountTimes;
            /// <summary>
            /// Maps one DiscountAnalysis to a discount line. A null input yields an empty detail,
            /// with all nullable values null and the flags false, rather than null, so callers can
            /// add the result to a list without checking it. The activity type enum is stored as
            /// its number through the int? cast. isOpenIncome, isCoupon and
            /// BusiDiscountMoneyOfFinaOffset are not set here and keep their defaults for the
            /// caller to fill in.
            /// </summary>
            public static TicketDiscountDetail CreateTicketDiscountDetail(DiscountAnalysis item)
            {
                if (item == null) return new TicketDiscountDetail();
                var detail = new TicketDiscountDetail()
                {
                    activityName = item.ActivityName,
                    activityType = (int?)item.ActivityType,
                    promotionRuleUserId = item.RuleUserId,
                    promotionRuleUid = item.RuleUid,
                    discountTimes = item.UsedTimes,
                    discountTotalAmount = item.DiscountAmount,
                    customerPrivilegeCardItemId = item.CustomerPrivilegeCardItemId,
                };
                // The original price share is copied only for the limited-time discount special
                // product activity (限时折扣特价商品); for any other activity type
                // activityPartOriginalTotalAmount stays null.
                if (item.ActivityType == ActivityType.限时折扣特价商品)
                {
                    detail.activityPartOriginalTotalAmount = item.OriginalAmount;
                }
                return detail;
            }

            public long? customerPrivilegeCardItemId { get; set; }

            //限时折扣特价商品 分摊总原价,来自api,TotalBasketAmount（原价）-整单金额
            public decimal? activityPartOriginalTotalAmount { get; set; }

            /// <summary>
            /// Income (收益) discounts print with the payment discounts, not with the item discounts.
            /// </summary>
            public bool isOpenIncome { get; set; }
            /// <summary>
            /// Defaults to false when the detail comes from CreateTicketDiscountDetail, which never
            /// sets it.
            /// </summary>
            public bool isCoupon { get; set; }
            public decimal? BusiDiscountMoneyOfFinaOffset { get; set; }

        }

        public TicketFeeOrign ticketFeeOrign { get; set; }

        /// <summary>
        /// Lines are typically built one per activity with
        /// TicketDiscountDetail.CreateTicketDiscountDetail.
        /// </summary>
        public List<TicketDiscountDetail> discountDetails { get; set; }

        /// <summary>
        /// Clone also copies this object, so a non-null Cashier that is not serializable makes
        /// Clone throw.
        /// </summary>
        private Cashier sdkCashier;
        public Cashier SdkCashier
        {
            get
            {
                return sdkCashier;
            }
            set
            {
                sdkCashier = value;
            }
        }
        public string pickupStoreName { get; set; }


        /// <summary>
        /// Same as sdkCashier: a non-null Customer here is part of what Clone has to serialize.
        /// </summary>
        private Customer sdkCustomer;
        public Customer SdkCustomer
        {
            get
            {
                return sdkCustomer;
            }
            set
            {
                sdkCustomer = value;
            }
        }


        public List<ShoppingCardCost> ShoppingCardCostList { get; set; }

        public List<PrepaidCardCost> PrepaidCardCosts { get; set; }

        public TicketNextConsumptionReminder ticketNextConsumptionReminder { get; set; }

        public decimal? appliedCustomerMoneyFromPoint { get; set; }

        public AppointmentDeposit appointmentDeposit { get; set; }

        /// <summary>
        /// ticketDatetime is a non-nullable DateTime, so when it is never assigned it reads as
        /// DateTime.MinValue, unlike the nullable amounts next to it.
        /// </summary>
        [Serializable]
        public class AppointmentDeposit
        {
            public decimal? useAmount;
            public decimal? refundAmount;
            public DateTime ticketDatetime;
            public int refundPayMethodCode;
            public string refundLocalOrderNo;
        }

        public long AppointmentUid { get; set; }

        public string AppointmentOrderNO { get; set; }

        public TicketDeduction deduction { get; set; }

        public decimal shippingFeeSubsidy { get; set; }


        #region 取餐与配送

        /// <summary>
        /// 取餐类型 1 取餐 2 配送
        /// </summary>
        public int TakeType { get; set; }

        /// <summary>
        /// 当取餐类型为2时，保存地址
        /// </summary>
        public string TakeMsg { get; set; }

        /// <summary>
        /// 当预约类型为2时，保存预约人
        /// </summary>
        public string pickerName { get; set; }


        /// <summary>
        /// 退款时间
        /// </summary>
        public DateTime? ReversedDate { get; set; }
        /// <summary>
        /// 赊账金额
        /// </summary>

        public decimal CreditAmount { get; set; }


        /// <summary>
        /// 好友优惠金额
        /// </summary>
        public decimal DiscountAmount { get; set; }

        /// <summary>
        /// 合计售卖金额
        /// </summary>
        public decimal TotalSellPrice { get; set; }

        public int? IsWebApiFrom { get; set; }

        #endregion

        /// <summary>
        /// Deep copy through BinaryFormatter: the ticket is written to a memory stream and read
        /// back, so lists, nested objects and the sdk cashier and customer come back as new
        /// instances, unlike MemberwiseClone, which would share them. Serialize throws a
        /// SerializationException if any non-null field holds an object of a type without
        /// [Serializable]. The result is returned as object and has to be cast back to Ticket by
        /// the caller.
        /// </summary>
        public object Clone()
        {
            object clone = null;
            // The Clone streaming context is handed to serialization callbacks and ISerializable
            // implementations, so they can tell that the data stays within the same process.
            BinaryFormatter formatter = new BinaryFormatter(null, new StreamingContext(StreamingContextStates.Clone));
            using (MemoryStream stream = new MemoryStream())
            {
                formatter.Serialize(stream, this);
                // Rewinding is required because Serialize leaves the position at the end of the
                // written data, where Deserialize would find nothing to read.
                stream.Position = 0;
                clone = formatter.Deserialize(stream);
                stream.Close();
            }
            return clone;
        }

        /// <summary>
        /// Explicit interface implementation, so it is reachable only through an IPrintDataAdapter
        /// reference and not as Ticket.GetPrintSource. Example: TableUIdList [11, 12] sets
        /// TableUidList to {11, 12} and leaves TableUid unset, while a null, empty or one-entry
        /// list sends TableUId alone, even if that single entry differs from TableUId.
        /// </summary>
        IPrintDataSource IPrintDataAdapter.GetPrintSource()
        {
            PrintDataSource source = new PrintDataSource();
            // More than one table means a combined table checkout, and only then does the list
            // replace the single TableUid.
            if (TableUIdList != null && TableUIdList.Count > 1)
            {
                source.TableUidList = TableUIdList.ToArray();
            }
            else
            {
                source.TableUid = TableUId;
            }
            // These three values are copied in every case, whichever table branch ran.
            source.OpenTableCashierUid = openTableCahsierUid;
            source.TicketUid = UId;
            source.TotalBusiMoney = TotalAmount;
            return source;
        }
    }

    /// <summary>
    /// Both parts are non-nullable decimals, so a ticket without deduction data still reads as zero
    /// for each part once this object exists; the deduction property itself can be null.
    /// </summary>
    [Serializable]
    public class TicketDeduction
    {
        public decimal activityFeeShopPart { get; set; }
        public decimal activityFeePlatFormPart { get; set; }
    }

    /// <summary>
    /// Points to another ticket by uid and serial number; the uid is nullable, so a reference can
    /// carry the sn alone.
    /// </summary>
    [Serializable]
    public class TicketReferFrom
    {
        public long? referFromTicketUid { get; set; }
        public string referFromTicketSn { get; set; }
    }
}
