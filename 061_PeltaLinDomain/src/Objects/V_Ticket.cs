/*
 * Holds one sales ticket in the shopping cart, with its items, totals, coupons, payments,
 * reservation, pickup and order-source details, and exposes one shared current ticket through the
 * static Current property. Several collections are created on first read, so callers can add to
 * them without checking for null. TotalAmount and Quantity read as zero whenever the item list is
 * empty. The selected-item properties fall back to the last item of the current ticket.
 * getQtyInCart counts a product's quantity in a way that depends on the business type setting.
 * Clone makes a deep copy through a JSON round trip, while DoMemberwiseClone shares every
 * reference.
 */
using cn.dalrerio.peltalin.checkout.discount;
using cn.dalrerio.peltalin.checkout.vo;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services.Implementations;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Event;
using Newtonsoft.Json.Linq;
using PeltaLin.Domain.Services;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 一张销售单
    /// </summary>
    [Serializable]
    public partial class V_Ticket : IPrintDataAdapter
    {
        /// <summary>
        /// Backs Current. It starts as a fresh empty ticket, and the setter below turns null into a
        /// new ticket.
        /// </summary>
        static V_Ticket current = new V_Ticket();
        public long AppointmentTicketUId { set; get; } = 0;
        public bool isPetFoster { get; set; } = false;
        public V_Ticket()
        {
            Settings = new ShoppingcartSettings();
            Uid = UIdGenerator.CreateNew();
        }

        public static V_Ticket Current
        {
            get
            {
                return current;
            }
            set
            {
                // Assigning null swaps in a brand-new ticket, so clearing Current leaves an empty
                // cart with a newly generated Uid.
                if (value == null)
                {
                    value = new V_Ticket();
                }
                current = value;
            }
        }

        /// <summary>
        /// 唯一标识
        /// </summary>
        public long Uid { get; set; }
        /// <summary>
        /// 当前购物车中选中商品
        /// </summary>
        private V_TicketItem selectedItem;
        public V_TicketItem SelectedItem
        {
            get
            {
                // The fallback takes the last item of Current, not of this instance, and stores it
                // in the field. It stays selected after the item list changes, until SelectedItem
                // is assigned again.
                if (selectedItem == null && Current?.Items?.Count > 0) selectedItem = Current.Items.LastOrDefault();
                return selectedItem;
            }
            set
            {
                selectedItem = value;
            }
        }

        /// <summary>
        /// Static counterpart of SelectedItem that is shared by all tickets. It has the same
        /// fallback to Current's last item, and that item stays cached until this property is
        /// reassigned.
        /// </summary>
        private static V_TicketItem currentShoppingcartSelectedItem;
        public static V_TicketItem CurrentShoppingcartSelectedItem
        {
            get
            {
                if (currentShoppingcartSelectedItem == null && Current?.Items?.Count > 0) currentShoppingcartSelectedItem = Current.Items.LastOrDefault();
                return currentShoppingcartSelectedItem;
            }
            set
            {
                currentShoppingcartSelectedItem = value;
            }
        }

        /// <summary>
        /// 锁定价格
        /// </summary>
        public decimal? LockTotalAmount { set; get; }

        private decimal totalAmount;
        /// <summary>
        /// 总金额
        /// </summary>
        public decimal TotalAmount
        {
            get
            {
                // Reading with no items overwrites the stored value. For example, a stored total
                // of 25.50 read after all items are removed becomes 0, and it stays 0 when items
                // are added back until it is set again.
                if (Items.Count == 0) totalAmount = 0;
                return totalAmount;
            }
            set { totalAmount = value; }
        }

        /// <summary>
        /// 未支付的订单待支付金额
        /// </summary>
        public decimal UnpaidAmount { set; get; }

        /// <summary>
        /// 已支付的订单的已支付金额
        /// </summary>
        public decimal PaidAmount { set; get; }
        /// <summary>
        /// 原始总金额
        /// </summary>
        public decimal OriginalTotalAmount
        {
            set;
            get;
        }
        private decimal quantity;
        /// <summary>
        /// 总数量
        /// </summary>
        public decimal Quantity
        {
            get
            {
                // Same rule as TotalAmount: reading while there are no items resets the stored
                // quantity to zero.
                if (Items.Count == 0) quantity = 0;
                return quantity;
            }
            set { quantity = value; }
        }

        private decimal? deposit;
        /// <summary>
        /// 押金
        /// </summary>
        public decimal? Deposit
        {
            get { return deposit; }
            set { deposit = value; }
        }

        private List<PromotionCoupon> coupons;

        /// <summary>
        /// Coupons, CashCoupons, UsedCoupons, Items and ExpectedPromotionRule each create an empty
        /// instance on first read. Assigning null only makes the next read create a new one.
        /// </summary>
        public List<PromotionCoupon> Coupons
        {
            get
            {
                if (coupons == null)
                {
                    coupons = new List<PromotionCoupon>();
                }
                return coupons;
            }
            set { coupons = value; }
        }

        private List<CashCouponCode> cashCoupons;
        public List<CashCouponCode> CashCoupons
        {
            get
            {
                if (cashCoupons == null)
                {
                    cashCoupons = new List<CashCouponCode>();
                }
                return cashCoupons;
            }
            set { cashCoupons = value; }
        }

        public Dictionary<long, List<ShoppingCardDto>> CurrentSelectedShoppingCards { get; set; }

        /// <summary>
        /// 单据来源
        /// </summary>
        public TicketSourceOrderInfo TicketSourceOrderInfo { set; get; }

        /// <summary>
        /// 已选购物卡
        /// </summary>
        public List<ShoppingCardDto> SelectedShoppingCards { set; get; }
        public List<CustomerPrivilegeCard> SelectedCustomerPirvilegeCards { set; get; }

        //购物卡退款数据
        public List<ShoppingCardCost> ShoppingCardCostList { set; get; }
        /// <summary>
        /// 是否使用了优惠券
        /// </summary>
        internal bool UsedCoupon { get; set; }

        private List<PromotionCoupon> usedCoupons;
        /// <summary>
        /// 使用的优惠券
        /// </summary>
        public List<PromotionCoupon> UsedCoupons
        {
            get
            {
                if (usedCoupons == null)
                {
                    usedCoupons = new List<PromotionCoupon>();
                }
                return usedCoupons;
            }
            set { usedCoupons = value; }
        }
        /// <summary>
        /// 小票上显示的单据优惠金额详情
        /// </summary>
        public List<Ticket.TicketDiscountDetail> TicketDiscountDetails { get; set; }

        public string Tags { set; get; }

        /// <summary>
        /// 采集的导购
        /// </summary>
        public List<SaleGuider> saleGuiderList { get; set; }

        /// <summary>
        /// 订单来源 微商城
        /// </summary>
        public long FromWebOrderUId { set; get; }
        /// <summary>
        /// 微商城单据号
        /// </summary>
        public string FromWebOrderNO { set; get; }

        /// <summary>
        /// 出货时间
        /// </summary>
        public DateTime? ReservationTime { set; get; }
        /// <summary>
        /// 出货客户电话
        /// </summary>
        public string ReservationTel { set; get; }
        /// <summary>
        /// 预约时间的开始时间
        /// </summary>
        public DateTime? ReservationBeginTime { set; get; }
        /// <summary>
        /// 预约时间的结束时间
        /// </summary>
        public DateTime? ReservationEndTime { set; get; }
        /// <summary>
        /// 配送方式，参考 DeliveryTypeEnum
        /// </summary>
        public int? ReservationDeliveryType { get; set; }

        /// <summary>
        /// 人数
        /// </summary>
        public int Peoples { set; get; }

        /// <summary>
        /// 在购物车处整单打折的折扣，50%折扣，discount值为50
        /// </summary>
        public decimal? Discount { set; get; }
        /// <summary>
        /// 抹零方式
        /// </summary>
        public V_FreePayment FreePayment { set; get; }
        /// <summary>
        /// 自助下单的订单id
        /// </summary>
        public long? SelfServiceOrderId { get; set; }
        /// <summary>
        /// 是否应该打印预结单
        /// </summary>
        public bool IsPrintPreOrderEnabled { get; set; }

        public bool IsDiscountRecommended { get; set; }

        public long TicketGroupUid { get; set; }


        private cn.dalrerio.peltalin.checkout.vo.ExpectedMatchingRule _expectedPromotionRule = null;
        /// <summary>
        /// 预估规则
        /// </summary>
        public cn.dalrerio.peltalin.checkout.vo.ExpectedMatchingRule ExpectedPromotionRule {
            get
            {
                if (_expectedPromotionRule == null) _expectedPromotionRule = new cn.dalrerio.peltalin.checkout.vo.ExpectedMatchingRule();
                return _expectedPromotionRule;
            }
            set
            {
                _expectedPromotionRule = value;
            }
        }

        /// <summary>
        /// 优惠计算结果
        /// </summary>
        [JsonIgnore]
        public cn.dalrerio.peltalin.checkout.discount.DiscountResult DiscountResult { set; get; }
        /// <summary>
        /// 单据已应用的优惠信息
        /// 商品级/单级
        /// </summary>
        [JsonIgnore]
        public OrderDiscountInfo OrderDiscountInfo { get; set; }

        private List<V_TicketItem> items;
        /// <summary>
        /// 商品列表
        /// </summary>
        public List<V_TicketItem> Items
        {
            get
            {
                // Created on demand, so Items never returns null. The TotalAmount and Quantity
                // getters and getQtyInCart all read it without a null check.
                if (items == null) items = new List<V_TicketItem>();
                return items;
            }
            set { items = value; }
        }

        /// <summary>
        /// 支付列表
        /// </summary>
        public List<TicketPayment> Payments { set; get; }

        private string remark;
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get { return remark; }
            set { remark = value; }
        }

        /// <summary>
        /// 台号
        /// </summary>
        public string TabletNO { set; get; }

        //桌号
        public long TableUId { set; get; }
        /// <summary>
        /// 挂单的订单的UId集合
        /// </summary>
        public List<long> hangOrderTempUids { set; get; }

        /// <summary>
        /// 版本号
        /// </summary>
        public long RowVersion { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        [JsonIgnore]
        public DateTime? CreatedDateTime { get; set; }

        /// <summary>
        /// 退货并使用
        /// </summary>
        public int? RefundAndUse { set; get; }

        /// <summary>
        /// 是否禁用了会员折扣
        /// </summary>
        public bool CustomerDiscountDisabled { get; internal set; }
        /// <summary>
        /// 到店取货的取货门店名称
        /// </summary>
        public string pickupStoreName { get; set; }
        /// <summary>
        /// 到店取货电话
        /// </summary>
        public string pickerTel { set; get; }
        /// <summary>
        /// 预约信息 Uid
        /// </summary>
        public long AppointmentUid { get; set; }
        /// <summary>
        /// 预约的TAGS
        /// </summary>
        public List<AppointmentTag> AppointmentTags { set; get; }
        public string pickerName { get; set; }
        /// <summary>
        /// 是否重用原导购
        /// </summary>
        public bool IsReuseGuider { set; get; }
        /// <summary>
        /// 诊断单
        /// </summary>
        public long? PetDiagnosisOrderUid { get; set; }
        /// <summary>
        /// 服务费
        /// </summary>
        public List<ServiceFeeInfo> ServiceFeeInfos { set; get; }
        /// <summary>
        /// 购物车操作数据上传 API 次数计数器
        /// </summary>
        public DataReportCostCounter ShoppingcartOperationCostCounter { set; get; }
        /// <summary>
        /// 购物车确认数据上传 API 次数计数器
        /// </summary>
        public DataReportCostCounter ShoppingcartReconfirmCostCounter { set; get; }

        /// <summary>
        /// 预约的支付记录
        /// </summary>
        public List<AppointmentPayment> AppointmentPayments { set; get; }

        /// <summary>
        /// 零钱包
        /// </summary>
        public List<Pocket> Pockets { get; set; }

        /// <summary>
        /// 单据来源类型
        /// </summary>
        public TicketReferFrom ticketReferFrom { set; get; }

        /// <summary>
        /// 是否是在点餐界面点了支付操作
        /// </summary>
        public bool IsPayOnShoppingCart { set; get; }

        /// <summary>
        /// 押金Uid
        /// </summary>
        public long? depositUid { get; set; }

        /// <summary>
        /// 连台标识
        /// </summary>
        public string LineUp_LorroDor { get; set; }

        /// <summary>
        /// 部分支付的已支付总金额
        /// </summary>
        public decimal PartialPaidAmount { set; get; }

        /// <summary>
        /// 部分支付的未支付总金额
        /// </summary>
        public decimal PartialPaidUnpaidAmount { set; get; }

        public IEnumerable<PendingOrderExtend> paidPendingOrderExtends { get; set; }

        public IEnumerable<OrderThirdCouponInfo> orderThirdCouponInfos { get; set; }

        /// <summary>
        /// 普通券信息
        /// </summary>
        public IEnumerable<PendingOrderCouponCost> peltalinCouponInfos { get; set; }

        /// <summary>
        /// 骑手|自取的配送号信息
        /// </summary>
        public PendingOrderAdditionalInfo PendingOrderAdditionalInfo { get; set; }

        /// <summary>
        /// 自助点餐订单的扩展属性
        /// </summary>
        public SelfServiceOrderExtData SelfServiceOrderExtData { get; set; }

        /// <summary>
        /// 叫号信息
        /// </summary>
        public string LineUp { get; set; }


        /// <summary>
        /// Can only be set from inside the class. The constructor gives every ticket its own
        /// instance.
        /// </summary>
        public ShoppingcartSettings Settings { get; private set; }

        /// <summary>
        /// 自助点餐挂单关联的其他单据编号
        /// </summary>
        public List<TicketAddRequestModel.SelfServiceOrderSimpleInfo> selfServiceOrderSimpleInfos { get; set; }

        /// <summary>
        /// 叫号编号
        /// </summary>
        public int OrderIdx { set; get; }

        /// <summary>
        /// 返回购物车中包含的指定产品的数量
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public decimal getQtyInCart(long id)
        {
            var sum = 0m;

            // The repository is taken from the container on every call, so the business type
            // setting is read again each time.
            var systemSettingService = ObjectsContainer.GetObject<ISystemSettingRepository>();
            //如果是餐饮
            if (systemSettingService.GetValue(SystemSettingKey.BusinessType) == "1")
            {
                //遍历>对比套餐主商品uid>累加数量
                foreach (var item in Items)
                {
                    // In catering mode (BusinessType "1"), a line counts only when its
                    // BelongProduct uid equals id. Lines without a BelongProduct are skipped, and
                    // a line's own ProductUId is never compared in this mode.
                    if (item.BelongProduct != null && item.BelongProduct.uId == id)
                        sum += item.Quantity;
                }
            }
            else
            {
                // Find only checks whether any line matches. The Where/Sum then adds up every line
                // of that product: two lines with quantities 2 and 1.5 give 3.5, and no match
                // leaves 0.
                var itemInCart = Items.Find(T => T.ProductUId == id);
                if (itemInCart != null)
                {
                    sum = Items.Where(T => T.ProductUId == id).Sum(T => T.Quantity);
                }
            }
            return sum;
        }

        /// <summary>
        /// 克隆
        /// </summary>
        /// <returns></returns>
        public V_Ticket Clone()
        {
            // Makes a deep copy through a JSON round trip, so the copy gets new item and payment
            // objects. Members that are left out of serialization do not carry over.
            var ticketJson = JsonHelper.ToJson(this);
            return JsonHelper.ToObject<V_Ticket>(ticketJson);
        }

        /// <summary>
        /// 引用类型会一起变化
        /// </summary>
        /// <returns></returns>
        public V_Ticket DoMemberwiseClone()
        {
            // Shallow copy: Items, Payments, the coupon lists and the other references point to
            // the same objects as the original, so changing a list through either ticket changes
            // both. Value fields such as TotalAmount are copied.
            return (V_Ticket)MemberwiseClone();
        }

        /// <summary>
        /// 打印适配器
        /// </summary>
        /// <returns></returns>
        IPrintDataSource IPrintDataAdapter.GetPrintSource()
        {
            // Only the table uid and the open-table cashier uid are handed to printing. No other
            // ticket data goes into this source.
            var source = new PrintDataSource();
            source.TableUid = TableUId;
            source.OpenTableCashierUid = openTableCahsierUid;
            return source;
        }

        /// <summary>
        /// 开台收银员
        /// </summary>
        public long openTableCahsierUid { get; set; }

        public int GetItemIdx(V_TicketItem item)
        {
            if (item == null)
            {
                // Uses the selectedItem field, not the SelectedItem property, so the last-item
                // fallback does not apply here.
                item = selectedItem;
            }
            // Returns -1 when no item compares equal through CompareTo.
            return Items.FindIndex(T => T.CompareTo(item) == 0);
        }
    }
}
