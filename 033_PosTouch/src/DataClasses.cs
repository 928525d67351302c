/*
 * Serializable data carriers for a touch point-of-sale client: customer coupons and settings,
 * pass-card refunds, pets, hung and pending orders, table context, and request models for a remote
 * API. The request models derive from BaseApiModel, and the constructors that take an Owner copy
 * its Account and Password into the inherited account and password fields. BuyPassProductModel is
 * the main class with real logic. Its constructors resolve a pass product item repository from
 * ObjectsContainer, turn each card's items into per-product times entries, and build one purchase
 * item with a single payment per card. PendingOrderContent.CreateForOnlineHangOrder maps a pending
 * order and table status into order content, and TableRemarkReminderPolicy holds small,
 * side-effect-free rules for table remark text.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using System.Data.SQLite;
using PeltaLin.Domain.Services;
using PeltaLin.UIKit;

#endregion

namespace PosTouch
{
    /// <summary>
    /// Flat record linking a coupon code to a customer, a ticket and a promotion coupon by their
    /// uids. It carries no behaviour.
    /// </summary>
    [Serializable]
    class CustomerCoupon
    {
        public Int64 UId { get; set; }
        public String Code { get; set; }
        public Int64 CustomerUid { get; set; }
        public Int64 TicketUid { get; set; }
        public Int64 PromotionCouponUid { get; set; }
        public DateTime CreateTime { get; set; }
        public int SentState { get; set; }
    }

    [Serializable]
    class CustomerManagement
    {
        /// <summary>
        /// 用户ID
        /// </summary>
        public Int64 UserId { get; set; }
        /// <summary>
        /// 会员日为周几
        /// </summary>
        public int CustomerDay { get; set; }
        /// <summary>
        /// 会员日积分倍数
        /// </summary>
        public decimal CustomerDayPointMultiple { get; set; }
        /// <summary>
        /// 默认商品分类ID
        /// </summary>
        public long? DefaultCategoryUidForClient { get; set; }
    }

    /// <summary>
    /// Per-product usage count inside a pass card purchase. BuyPassProductModel fills productUid
    /// from PassProductItem.Productuid and times from PassProductItem.Times.
    /// </summary>
    [Serializable]
    public class SpecifyCppItemTimesDto
    {
        /// <summary>
        /// Productuid
        /// </summary>
        public long productUid { get; set; }
        public int times { get; set; }
    }

    [Serializable]
    partial class CustomerPassProductRefund
    {
        /// <summary>
        /// Each property of this refund record is a plain get/set over its own private backing
        /// field, with no validation or conversion.
        /// </summary>
        private Int64 uid;
        /// <summary>
        /// Uid
        /// </summary>			
        public Int64 Uid
        {
            get { return uid; }
            set { uid = value; }
        }

        private Int64 customerPassProductUid;
        /// <summary>
        /// CustomerPassProductUid
        /// </summary>			
        public Int64 CustomerPassProductUid
        {
            get { return customerPassProductUid; }
            set { customerPassProductUid = value; }
        }

        private Int64 passProductUid;
        /// <summary>
        /// PassProductUid
        /// </summary>			
        public Int64 PassProductUid
        {
            get { return passProductUid; }
            set { passProductUid = value; }
        }

        private Int64 customerUid;
        /// <summary>
        /// CustomerUid
        /// </summary>			
        public Int64 CustomerUid
        {
            get { return customerUid; }
            set { customerUid = value; }
        }

        private DateTime refundDateTime;
        /// <summary>
        /// RefundDateTime
        /// </summary>			
        public DateTime RefundDateTime
        {
            get { return refundDateTime; }
            set { refundDateTime = value; }
        }

        private String description;
        /// <summary>
        /// Description
        /// </summary>			
        public String Description
        {
            get { return description; }
            set { description = value; }
        }

        private decimal price;
        /// <summary>
        /// Price
        /// </summary>			
        public decimal Price
        {
            get { return price; }
            set { price = value; }
        }

        private Int64 cashierUid;
        /// <summary>
        /// CashierUid
        /// </summary>			
        public Int64 CashierUid
        {
            get { return cashierUid; }
            set { cashierUid = value; }
        }

        private int payMethodCode;
        /// <summary>
        /// PayMethodCode
        /// </summary>			
        public int PayMethodCode
        {
            get { return payMethodCode; }
            set { payMethodCode = value; }
        }
    }
    
    /// <summary>
    /// Adds two display values to CustomerPet: the pet type name and a sex label computed from the
    /// inherited petSex.
    /// </summary>
    [Serializable]
    public class CustomerPetData:CustomerPet
    {
        /// <summary>
        /// 宠物品种名
        /// </summary>
        public string petTypeName { get; set; }

        /// <summary>
        /// Produces the label by starting from "母" and switching to "公" only when petSex equals 1.
        /// Any other value, such as 0 or 2, shows "母".
        /// </summary>
        public string showSex
        {
            get
            {
                string sex = "母";
                if (this.petSex == 1)
                {
                    sex = "公";
                }

                return sex;
            }
        }
    }

    /// <summary>
    /// Pairs a product with pointExchangeOneProduct, a per-user points amount for exchanging one
    /// unit of it.
    /// </summary>
    [Serializable]
    class CustomerPointExchangeProduct
    {
        /// <summary>
        /// Productuid
        /// </summary>
        public Int64 productUid { get; set; }

        public decimal pointExchangeOneProduct { get; set; }

        /// <summary>
        /// Userid
        /// </summary>
        public Int64 userId { get; set; }
    }

    [Serializable]
    public class DiscardReason
    {
        public Int64 Uid { get; set; }
        public Int64 UserId { get; set; }
        public String Detail { get; set; }
        public int Enable { get; set; }
        //废单类型
        public int? DiscardType { get; set; }
        //餐饮类目商品属性  1菜  2酒
        public int? CateringProductAttr { get; set; }
    }

    /// <summary>
    /// One hung order together with its items. HangOrderOnlineParams carries a sequence of these
    /// next to a TableContext.
    /// </summary>
    [Serializable]
    public class HangOrderContent
    {
        public HangOrder Order { get; set; }
        public List<HangOrderItem> HangOrderItems { get; set; }
        //是否执行了整单折扣
        public bool? EnableExecuteDiscount { get; set; }
        //Order 编号
        public string OrderNo { get; set; }
    }
    /// <summary>
    /// Snapshot of a pending order with its items, payments and service fees.
    /// TotalAmountWithoutServiceFee is kept apart from the fee list so the two totals can be used
    /// separately.
    /// </summary>
    [Serializable]
    public class PendingOrderContent
    {
        public PendingOrder Order { get; set; }
        public List<PendingOrderItem> PendingOrderItems { get; set; }
        public IEnumerable<PendingOrderPayment> PendingOrderPayments { get; set; }
        public List<ServiceFeeInfo> ServiceFeeInfos { get; set; }
        public decimal TotalAmountWithoutServiceFee { get; set; }//关联用户账户的需要排除额外的服务费，之前关联用户账户时才会计算额外的服务费
        //是否执行了整单折扣
        public bool? EnableExecuteDiscount { get; set; }
        /// <summary>
        /// Either argument may be null; the null-conditional operators then leave items, order and
        /// the reminder null and IsLorroDor false.
        /// </summary>
        public static PendingOrderContent CreateForOnlineHangOrder(PendingOrderExtend pendingOrderExtend, TableStatus tableStatus)
        {
            // ToList copies the item sequence into a new list. IsLorroDor is true only when MarkNo
            // has text: a MarkNo of "" or null gives false. This factory never sets
            // PendingOrderPayments, ServiceFeeInfos or EnableExecuteDiscount, so they stay null.
            // TotalAmountWithoutServiceFee stays 0 and MultiPaymentModeAllowOnlinePay stays false.
            return new PendingOrderContent()
            {
                PendingOrderItems = pendingOrderExtend?.Items?.ToList(),
                Order = pendingOrderExtend?.Order,
                IsLorroDor = !string.IsNullOrEmpty(tableStatus?.MarkNo),
                TableRemarkReminder = tableStatus?.GetTableRemarkReminder()
            };
        }
        public bool? IsLorroDor { get; set; }
        public bool MultiPaymentModeAllowOnlinePay { get; set; }
        public string TableRemarkReminder { get; set; }
    }

    /// <summary>
    /// Static rules for the table remark reminder. They hold no state and can be called in any
    /// order.
    /// </summary>
    public static class TableRemarkReminderPolicy
    {
        /// <summary>
        /// Limit counted in UTF-16 chars of the trimmed text, as used by Normalize below.
        /// </summary>
        public const int MaxLength = 100;

        public static string Normalize(string value)
        {
            // Null becomes an empty string. Trimming happens before the length check, so
            // surrounding whitespace never counts toward the limit.
            string normalized = value?.Trim() ?? string.Empty;
            // Short text is returned as is, and longer text is cut to its first 100 chars.
            // Example: "  abc  " gives "abc", and a 130-char remark gives its first 100 chars.
            return normalized.Length <= MaxLength ? normalized : normalized.Substring(0, MaxLength);
        }

        public static bool ShouldShowInput(bool isConfigEnabled, bool isSplitTable)
        {
            // The input is hidden for a split table even when the setting is on. It is shown only
            // when the setting is on and the table is not split.
            return isConfigEnabled && !isSplitTable;
        }

        public static bool ShouldRemind(bool isConfigEnabled, string value)
        {
            // Uses Normalize, so a remark made only of spaces trims to "" and gives no reminder.
            // Example: enabled with "   " returns false, and enabled with " note " returns true.
            return isConfigEnabled && !string.IsNullOrEmpty(Normalize(value));
        }

        public static bool IsSaveSucceeded(bool wasSent, bool hasResponse, bool responseSucceeded)
        {
            // A save counts as successful only if the request was sent, a response came back, and
            // that response reports success. Any one false gives false.
            return wasSent && hasResponse && responseSucceeded;
        }
    }

    [Serializable]
    public class HangOrderParams
    {
        public int HangOrderType { get; set; }
        public string HangOrderNo { get; set; }
    }
    [Serializable]
    public class HangOrderOnlineParams
    {
        public TableContext TableContext { get; set; }
        //菜单
        public IEnumerable<HangOrderContent> HangOrderContents { get; set; }
    }
    /// <summary>
    /// Table-level data sent with hung order contents: the operating user, the number of diners, an
    /// optional customer, the order total and a remark.
    /// </summary>
    [Serializable]
    public class TableContext
    {
        //当前挂单操作用户
        public int UserId { get; set; }
        //用餐人数
        public int PeopleCount { get; set; }
        //会员
        public long? CustomerUid { get; set; }
        //订单总金额
        public decimal TotalAmount { get; set; }
        //备注
        public string Remark { get; set; }
    }

    /// <summary>
    /// Log record of one change to a hung order item. It holds the changed value and text, the
    /// operation type, the cashier and the product.
    /// </summary>
    [Serializable]
    class HangOrderLog
    {
        public HangOrderLog()
        {

        }
        #region Properties

        public Int64 id { get; set; }

        public Int64 hangOrderUId { get; set; }

        public Int64 hangOrderItemUId { get; set; }

        public Int64 hangOrderMarkNO { get; set; }

        public decimal changeValue { get; set; }

        public string changeText { get; set; }

        public int operType { get; set; }

        public Int64 operCashierUId { get; set; }

        public DateTime createTime { get; set; }

        public Int64 productUid { get; set; }

        #endregion Properties
    }

    /// <summary>
    /// Request carrying ticket operation logs. The Owner overload sets account and password itself
    /// instead of chaining to the base constructor, so applyErrorReceive stays null.
    /// </summary>
    [Serializable]
    class AddTicketOperateLogsRequestModel:BaseApiModel
    {
        public AddTicketOperateLogsRequestModel()
        {
        }
        public AddTicketOperateLogsRequestModel(Owner vUser)
        {
            this.account = vUser.Account;
            this.password = vUser.Password;
        }

        public List<TicketOperateLog> operateLogs { get; set; }

    }

    /// <summary>
    /// Common base for API requests. It supplies credentials and an optional applyErrorReceive
    /// flag, which none of the constructors here set, so it stays null unless assigned.
    /// </summary>
    [Serializable]
    class BaseApiModel
    {
        public BaseApiModel()
        {
        }

        public BaseApiModel(Owner vUser)
        {
            this.account = vUser.Account;
            this.password = vUser.Password;
        }

        /// <summary>
        /// account
        /// </summary>
        public string account { get; set; }

        /// <summary>
        /// password
        /// </summary>
        public string password { get; set; }

        /// <summary>
        /// applyErrorReceive
        /// </summary>
        public int? applyErrorReceive { get; set; }
    }

    /// <summary>
    /// A single string name/value pair, the type of a parameter and its value.
    /// </summary>
    [Serializable]
    public class PostBackParameter
    {
        /// <summary>
        /// 参数类型
        /// </summary>
        public string parameterType { get; set; }
        /// <summary>
        /// 参数值
        /// </summary>
        public string parameterValue { get; set; }
    }

    [Serializable]
    class BindDeviceUidRequestModel : BaseApiModel
    {
        public BindDeviceUidRequestModel()
        {
        }
        /// <summary>
        /// Fills the credentials from vUser and stores the device uid to bind, with no checks on
        /// its format.
        /// </summary>
        public BindDeviceUidRequestModel(Owner vUser, String deviceUId)
        {
            this.account = vUser.Account;
            this.password = vUser.Password;
            this.clientDeviceUid = deviceUId;
        }

        /// <summary>
        /// clientDeviceUid
        /// </summary>
        public String clientDeviceUid { get; set; }
    }

    /// <summary>
    /// 购买同商品类型的次卡
    /// </summary>
    [Serializable]
    class BuyPassProductModel : BaseApiModel
    {
        public BuyPassProductModel()
        {
        }
        /// <summary>
        /// Builds a purchase of a single card. The header fields and the one entry in items both
        /// take their values from customerPassProduct, and the card's own Uid doubles as the
        /// payment id.
        /// </summary>
        public BuyPassProductModel(Owner vUser, long? gUId, CustomerPassProduct customerPassProduct)
        {
            this.account = vUser.Account;
            this.password = vUser.Password;
            this.guiderUid = gUId;
            this.customerUid = customerPassProduct.CustomerUid;
            this.passProductUid = customerPassProduct.PassProductUid;
            this.cashierUId = customerPassProduct.CashierUId;
            this.uid = customerPassProduct.Uid;
            this.payMethod = customerPassProduct.PayMethod;
            this.payMethodCode = customerPassProduct.PayMethodCode;
            this.items = new List<BuyCustomerPassProductItem>();

            // The repository comes from ObjectsContainer each time this constructor runs. Any
            // product entries it returns become SpecifyCppItemTimesDto values.
            IPassProductItemRepository passProductItemRepository = ObjectsContainer.GetObject<IPassProductItemRepository>(false);
            List<SpecifyCppItemTimesDto> cppItemTimesDtos = new List<SpecifyCppItemTimesDto>();
            List<PassProductItem> passProductItems = passProductItemRepository.GetPassProductByPassProductUid(customerPassProduct.PassProductUid);
            // A null or empty result leaves cppItemTimesDtos empty, and the item then gets null
            // instead of an empty list.
            if (passProductItems!=null&&passProductItems.Count>0)
            {
                foreach (var item in passProductItems)
                {
                    cppItemTimesDtos.Add(new SpecifyCppItemTimesDto() { productUid = item.Productuid, times = item.Times });
                }
            }

            // buyPrice falls back to the pass product's list Price when BuyPrice is null, and
            // passProductOrignPrice falls back the same way. Example: BuyPrice null with Price 99
            // gives 99, and BuyPrice 80 gives 80.
            this.items.Add(new BuyCustomerPassProductItem()
            {
                guiderUid = gUId,
                passProductUid = customerPassProduct.PassProductUid,
                uid = customerPassProduct.Uid,
                buyAvailableTimes = customerPassProduct.AvailableTimes,
                buyPrice = customerPassProduct.BuyPrice == null ? customerPassProduct.BelongPassProduct.Price : customerPassProduct.BuyPrice.GetValueOrDefault(),
                passProductOrignPrice = customerPassProduct.passProductOrignPrice == null ? customerPassProduct.BelongPassProduct.Price : customerPassProduct.passProductOrignPrice.GetValueOrDefault(),
                giftTimes = customerPassProduct.giftTimes,
                cppItemTimesDtos = cppItemTimesDtos.Count > 0 ? cppItemTimesDtos : null,
                payments = new List<CustomerPassProductPayment>() { 
                     new CustomerPassProductPayment{
                        // The single payment uses the same fallback as buyPrice, so its amount
                        // always equals the item's buyPrice and one payment covers the whole card.
                        payMethodCode=customerPassProduct.PayMethodCode,
                        payMethod=customerPassProduct.PayMethod,
                        amount= customerPassProduct.BuyPrice == null ? customerPassProduct.BelongPassProduct.Price : customerPassProduct.BuyPrice.GetValueOrDefault(),
                        paymentId=customerPassProduct.Uid
                    }
                }
            });
        }

        /// <summary>
        /// 购买不同商品类型的次卡
        /// </summary>
        /// <param name="vUser"></param>
        /// <param name="gUId"></param>
        /// <param name="cPList"></param>
        /// <param name="cpGuiderDic"></param>
        public BuyPassProductModel(Owner vUser, long? gUId, List<CustomerPassProduct> cPList, Dictionary<long, Guider> cpGuiderDic)
        {
            this.account = vUser.Account;
            this.password = vUser.Password;
            this.guiderUid = gUId;
            // The header fields come from the first card only. With an empty list they keep their
            // defaults, the loop adds nothing, and items ends up empty. This overload never sets
            // the top-level passProductUid, so it stays 0.
            CustomerPassProduct cItem=new CustomerPassProduct();
            if(cPList.Count>0)
            {
                cItem=cPList[0];
                this.customerUid = cItem.CustomerUid;
                this.cashierUId = cItem.CashierUId;
                this.uid = cItem.Uid;
                this.payMethod = cItem.PayMethod;
                this.payMethodCode = cItem.PayMethodCode;
            }



            this.items = new List<BuyCustomerPassProductItem>();
            // The repository is resolved once here and reused for every card in the loop.
            IPassProductItemRepository passProductItemRepository = ObjectsContainer.GetObject<IPassProductItemRepository>(false);
            foreach (var customerPassProduct in cPList)
            {              

                List<SpecifyCppItemTimesDto> cppItemTimesDtos = new List<SpecifyCppItemTimesDto>();
                List<PassProductItem> passProductItems = passProductItemRepository.GetPassProductByPassProductUid(customerPassProduct.PassProductUid);
                // Same conversion as the single-card constructor: no items means cppItemTimesDtos
                // is passed as null.
                if (passProductItems != null && passProductItems.Count > 0)
                {
                    foreach (var item in passProductItems)
                    {
                        cppItemTimesDtos.Add(new SpecifyCppItemTimesDto() { productUid = item.Productuid, times = item.Times });
                    }
                }
                // The guider is chosen per card, keyed by PassProductUid. Example: with {7 →
                // guider whose UId is 12}, a card for pass product 7 gets 12 and a card for 8 gets
                // gUId.
                items.Add(new BuyCustomerPassProductItem()
                {                    
                    guiderUid = cpGuiderDic.ContainsKey(customerPassProduct.PassProductUid)?cpGuiderDic[customerPassProduct.PassProductUid].UId:gUId,
                    passProductUid = customerPassProduct.PassProductUid,
                    uid = customerPassProduct.Uid,
                    buyAvailableTimes = customerPassProduct.AvailableTimes,
                    buyPrice = customerPassProduct.BelongPassProduct.Price,
                    cppItemTimesDtos = cppItemTimesDtos.Count>0?cppItemTimesDtos:null,
                    payments = new List<CustomerPassProductPayment>() { 
                        new CustomerPassProductPayment{
                            // Every payment reuses the first card's pay method, pay method code
                            // and Uid as paymentId. The amount is the list price of the card in
                            // hand.
                            payMethodCode=cItem.PayMethodCode,
                            payMethod=cItem.PayMethod,
                            amount=customerPassProduct.BelongPassProduct.Price,
                            paymentId=cItem.Uid
                        }
                    }
                });
            }

        }

        /// <summary>
        /// uid
        /// </summary>
        public Int64 uid { get; set; }

        /// <summary>
        /// passProductUid
        /// </summary>
        public Int64 passProductUid { get; set; }

        /// <summary>
        /// customerUid
        /// </summary>
        public Int64 customerUid { get; set; }

        /// <summary>
        /// cashierUId
        /// </summary>
        public Int64 cashierUId { get; set; }

        /// <summary>
        /// payMethod
        /// </summary>
        public String payMethod { get; set; }
        
        /// <summary>
        /// payMethodCode
        /// </summary>
        public int payMethodCode { get; set; }

        /// <summary>
        /// guiderUid
        /// </summary>
        public Int64? guiderUid { get; set; }

        /// <summary>
        /// items
        /// </summary>
        public IList<BuyCustomerPassProductItem> items { get; set; }
        /// <summary>
        /// Neither constructor sets localPayHistory, localOrderNo, paymentId or externalOrderNo, so
        /// they keep their defaults unless assigned afterwards.
        /// </summary>
        public string localPayHistory { get; set; }

        public string localOrderNo { get; set; }
        public long paymentId { get; set; }

        public string externalOrderNo { get; set; }
    }

    /// <summary>
    /// Cashier handover payload: the shift period, the revolving amount, the amounts the cashier
    /// entered, and several statistic breakdowns, plus a number.
    /// </summary>
    [Serializable]
    class CashierHandoverModel : BaseApiModel
    {
        public CashierHandoverModel()
        {
        }

        /// <summary>
        /// Copies only the credentials. Every handover field has to be assigned after construction.
        /// </summary>
        public CashierHandoverModel(Owner vUser)
        {
            this.account = vUser.Account;
            this.password = vUser.Password;
        }

        /// <summary>
        /// cashierUid
        /// </summary>
        public Int64 cashierUid { get; set; }

        /// <summary>
        /// uid
        /// </summary>
        public Int64 uid { get; set; }

        /// <summary>
        /// startDatetime
        /// </summary>
        public DateTime startDatetime { get; set; }

        /// <summary>
        /// endDatetime
        /// </summary>
        public DateTime endDatetime { get; set; }

        /// <summary>
        /// revolvingAmount
        /// </summary>
        public decimal revolvingAmount { get; set; }

        /// <summary>
        /// cashierInputAmount
        /// </summary>
        public List<CashierInputAmount> cashierInputAmount { get; set; }

        /// <summary>
        /// statistics
        /// </summary>
        public HandOverStatistics statistics { get; set; }

        /// <summary>
        /// statisticsByTypes
        /// </summary>
        public List<StatisticsByType> statisticsByTypes { get; set; }

        /// <summary>
        /// statisticsByPayMethodCodes
        /// </summary>
        public List<StatisticsByPayMethodCode> statisticsByPayMethodCodes { get; set; }

        /// <summary>
        /// statisticsByPromotionRules
        /// </summary>
        public List<StatisticsByPromotionRule> statisticsByPayPromotionRules { get; set; }
        
        /// <summary>
        /// statisticsForCustomerDebts
        /// </summary>
        public List<StatisticsForCustomerDebt> statisticsForCustomerDebts { get; set; }

        /// <summary>
        /// statisticsByTypeAndPaymethodCodes
        /// </summary>
        public List<StatisticsByTypeAndPaymethodCode> statisticsByTypeAndPaymethodCodes { get; set; }

        /// <summary>
        /// number
        /// </summary>
        public string number { get; set; }
    }

    /// <summary>
    /// Entered and receivable amount for one pay method code in a handover.
    /// </summary>
    [Serializable]
    class CashierInputAmount
    {
        public CashierInputAmount()
        {
        }

        /// <summary>
        /// Argument order is code, the amount entered, then the receivable amount. Swapping the two
        /// decimals compiles silently.
        /// </summary>
        public CashierInputAmount(int code,decimal amount,decimal receivableamount)
        {
            this.payMethodCode = code;
            this.inputAmount = amount;
            this.receivableAmount = receivableamount;
        }

        /// <summary>
        /// payMethodCode
        /// </summary>
        public int payMethodCode { get; set; }

        /// <summary>
        /// inputAmount
        /// </summary>
        public decimal inputAmount { get; set; }

        /// <summary>
        /// receivableAmount
        /// </summary>
        public decimal receivableAmount { get; set; }
    }
}
