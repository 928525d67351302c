/*订单模型*/
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;
using cn.dalrerio.peltalin.checkout.vo;
using Newtonsoft.Json;
using cn.dalrerio.peltalin.checkout.discount;
using PeltaLin.Domain.Services.Implementations;

namespace PosTouch
{
    /// <summary>
    /// Marked serializable, and Clone copies a ticket by round-tripping it through JSON, so any
    /// member added here is copied only if it survives that serialization.
    /// </summary>
    [Serializable]
    public class V_Ticket
    {
        /// <summary>
        /// Backing field for SelectedItem. GetItemIdx reads this field directly, so it does not get
        /// the SelectedItem fallback.
        /// </summary>
        private V_TicketItem selectedItem;
        /// <summary>
        /// Static, so this one selection is shared by every ticket instance rather than kept per
        /// ticket.
        /// </summary>
        private static V_TicketItem currentShoppingcartSelectedItem;
        private decimal totalAmount;
        private decimal quantity;
        private decimal? deposit = null;
        private List<PromotionCoupon> coupons;
        private List<CashCouponCode> cashCoupons;
        private List<PromotionCoupon> usedCoupons;
        private ExpectedMatchingRule _expectedPromotionRule;
        /// <summary>
        /// Process-wide ticket that the selection getters fall back on; it starts as a new empty
        /// ticket, so it is not null unless null is assigned.
        /// </summary>
        public static V_Ticket Current
        {
            set
            {
                current = value;
            }

            get
            {
                return current;
            }
        }
        public V_TicketItem  SelectedItem
        {
            set
            {
                selectedItem = value;
            }
            get
            {
                // The fallback reads the last item of Current, not of this instance. Once it has
                // filled the field, later additions to Current.Items do not change it until null
                // is assigned again.
                if (selectedItem == null)
                {
                    if (Current?.Items?.Count>0)
                    {
                        selectedItem = Current.Items.LastOrDefault();
                    }
                }
                return selectedItem;
            }
        }

        public static  V_TicketItem CurrentShoppingcartSelectedItem
        {
            set
            {
                currentShoppingcartSelectedItem = value;
            }
            get
            {
                // Same lazy fallback as SelectedItem: the first read with no selection caches
                // Current's last item, and later reads return that cached item even after the cart
                // changes.
                if (currentShoppingcartSelectedItem == null)
                {
                    if (Current?.Items?.Count > 0)
                    {
                        currentShoppingcartSelectedItem = Current.Items.LastOrDefault();
                    }
                }
                return currentShoppingcartSelectedItem;
            }
        }
        public decimal? LockTotalAmount { get; set; }
        public decimal TotalAmount
        {
            get
            {
                // With an empty item list the stored total is forced to zero on every read. For
                // example, setting 50 while Items is empty and then reading gives 0, and the 50 is
                // lost.
                if (this.Items.Count == 0)
                {
                    this.totalAmount = new decimal(0);
                }
                return this.totalAmount;
            }
            set
            {
                this.totalAmount = value;
            }
        }

        public decimal UnpaidAmount { get; set; }
        public decimal Quantity
        {
            get
            {
                // Same reset as TotalAmount: with no items, any stored quantity is overwritten
                // with zero when read.
                if (this.Items.Count == 0)
                {
                    this.quantity = new decimal(0);
                }
                return this.quantity;
            }
            set
            {
                this.quantity = value;
            }
        }

        public decimal? Deposit
        {
            set
            {
                this.deposit = value;
            }
            get
            {
                return this.deposit;
            }
        }

        public List<PromotionCoupon> Coupons
        {
            get
            {
                // Lazily created, so readers never see null. Assigning null is allowed, and the
                // next read replaces it with a fresh empty list.
                if (this.coupons == null)
                {
                    this.coupons = new List<PromotionCoupon>();
                }
                return this.coupons;
            }
            set
            {
                this.coupons = value;
            }
        }
        public List<CashCouponCode> CashCoupons
        {
            get
            {
                if (this.cashCoupons == null)
                {
                    this.cashCoupons = new List<CashCouponCode>();
                }
                return this.cashCoupons;
            }
            set
            {
                this.cashCoupons = value;
            }
        }

        internal bool UsedCoupon { get; set; }

        public List<PromotionCoupon> UsedCoupons
        {
            get
            {
                // Like Coupons, a null assignment turns into a new empty list on the next read.
                if (this.usedCoupons == null)
                {
                    this.usedCoupons = new List<PromotionCoupon>();
                }
                return this.usedCoupons;
            }
            set
            {
                this.usedCoupons = value;
            }
        }

        public long FromWebOrderUId { get; set; }
        public String FromWebOrderNO { get; set; }

        public DateTime? ReservationTime { get; set; }

        public string ReservationTel { get; set; }

        public DateTime? ReservationBeginTime { get; set; }

        public DateTime? ReservationEndTime { get; set; }

        public int? ReservationDeliveryType { get; set; }

        public int Peoples { get; set; }

        public Dictionary<long, List<ShoppingCardDto>> CurrentSelectedShoppingCards { get; set; }

        public TicketSourceOrderInfo TicketSourceOrderInfo { get; set; }

        public List<ShoppingCardDto> SelectedShoppingCards { get; set; }

        public List<CustomerPrivilegeCard> SelectedCustomerPirvilegeCards { get; set; }

        public List<ShoppingCardCost> ShoppingCardCostList { get; set; }

        public decimal? Discount { get; set; }

        public string Tags { get; set; }

        public List<SaleGuider> saleGuiderList { get; set; }
        public V_FreePayment FreePayment { get; set; }
        public long AppointmentTicketUId { get; set; }

        public long? SelfServiceOrderId { get; set; }

        public bool isPetFoster { get; set; }

        public bool IsPrintPreOrderEnabled { get; set; }

        public long TicketGroupUid { get; set; }

        public ExpectedMatchingRule ExpectedPromotionRule
        {
            get
            {
                // Created on first read, so callers can set fields on the rule without a null
                // check.
                if(_expectedPromotionRule == null)
                {
                    _expectedPromotionRule = new ExpectedMatchingRule();
                }
                return _expectedPromotionRule;
            }
            set
            {
                _expectedPromotionRule = value;
            }
        }

        /// <summary>
        /// Left out of JSON, so a ticket returned by Clone has no DiscountResult, OrderDiscountInfo
        /// or CreatedDateTime.
        /// </summary>
        [JsonIgnore]
        public DiscountResult DiscountResult { get; set; }

        [JsonIgnore]
        public OrderDiscountInfo OrderDiscountInfo { get; set; }

        public OrderExtendForPayment OrderExtendForPayment { get; set; } = new OrderExtendForPayment();

        public List<V_TicketItem> Items
        {
            get
            {
                // Lazily created. TotalAmount, Quantity, GetItemIdx and getQtyInCart all go
                // through this property, so they never dereference a null list.
                if (this.items == null)
                {
                    this.items = new List<V_TicketItem>();
                }
                return this.items;
            }
            set
            {
                this.items = value;
            }
        }
        private string remark;
        public string Remark
        {
            get
            {
                return remark;
            }
            set
            {
                remark = value;
            }
        }
        public string TabletNO { get; set; }
        public long TableUId { get; set; }
        /// <summary>
        /// 挂单后生成的临时uid列表，单据只有整单被删除或结算后才为空
        /// </summary>
        public List<long> hangOrderTempUids { get; set; }
        public long RowVersion { get; set; }
        /// <summary>
        /// Excluded from JSON like the discount members, so CreatedDateTime is not carried across
        /// Clone.
        /// </summary>
        [JsonIgnore]
        public DateTime? CreatedDateTime { get; set; }
        public int? RefundAndUse { get; set; }
        public bool CustomerDiscountDisabled { get; internal set; }

        public int GetItemIdx(V_TicketItem item = null)
        {
            // Falls back to the raw selectedItem field. If that is also null, each item is
            // compared against null.
            if (item == null) item = selectedItem;
            
            // Matches by the items' own CompareTo rather than by reference, returns the first
            // match, and returns -1 when nothing matches.
            return Items.FindIndex(T => T.CompareTo(item) == 0);
        }

        public string pickupStoreName { get; set; }
        public string pickerTel { get; set; }
        public long AppointmentUid { get; set; }
        public List<AppointmentTag> AppointmentTags { get; set; }
        public string pickerName { get; set; }
        public bool IsReuseGuider { get; set; }
        public long? PetDiagnosisOrderUid { get; set; }
        public List<ServiceFeeInfo> ServiceFeeInfos { get; set; }
        public DataReportCostCounter ShoppingcartOperationCostCounter { get; set; }
        public DataReportCostCounter ShoppingcartReconfirmCostCounter { get; set; }
        public List<AppointmentPayment> AppointmentPayments { get; set; }
        public List<Pocket> Pockets { get; set; }
        public TicketReferFrom ticketReferFrom { get; set; }
        public long? depositUid { get; set; }
        public string LineUp_LorroDor { get; set; }
        /// <summary>
        /// 排队号
        /// </summary>
        public string LineUp { get; set; }
        public int OrderIdx { get; set; }
        /// <summary>
        /// Total quantity of product id in the cart. The mode is chosen from a system setting on
        /// every call, so a setting change takes effect on the next call.
        /// </summary>
        public decimal getQtyInCart(long id)
        {
            var ret = Decimal.Zero;

            // Only the exact string "1" turns on grouped counting. Any other value, including a
            // missing one, uses the per-product path below.
            var isMulti = PeltaLin.Infrastructure.ObjectsContainer.GetObject<PeltaLin.Domain.Repositories.ISystemSettingRepository>().GetValue(SystemSettingKey.POS_EnableDynamicGrouping) == "1";
            if (isMulti)
            {
                foreach (V_TicketItem x in Items)
                {
                    // Items without a BelongProduct are skipped, so ungrouped lines never count
                    // toward a grouped product id.
                    if (x.BelongProduct != null)
                        if (x.BelongProduct.uId == id)
                        {
                            ret += x.Quantity;
                        }
                }
                return ret;
            }

            var item = Items.Find(T => T.ProductUId == id);
            // A value stored for this id in GlobalProperty.AWAITCASEITEM is used only when no cart
            // line carries the id.
            if (GlobalProperty.AWAITCASEITEM != null && GlobalProperty.AWAITCASEITEM.ContainsKey(id))
            {
                ret = GlobalProperty.AWAITCASEITEM[id];
            }
            if (item != null)
            {
                // The cart sum replaces the AWAITCASEITEM value rather than adding to it. For
                // example, with AWAITCASEITEM[7] = 2 and lines of 1 and 3 for product 7, the
                // result is 4. With no lines for product 7, the result is 2.
                ret = Items.Where(T => T.ProductUId == id).Sum(T => T.Quantity);

            }
            return ret;
        }

        public V_Ticket Clone()
        {
            // Builds a new ticket from this ticket's JSON text. The copy holds only what
            // serialization carries, and the static selection and Current are not affected.
            return PeltaLin.Infrastructure.Data.JsonHelper.ToObject<V_Ticket>(PeltaLin.Infrastructure.Data.JsonHelper.ToJson(this));
        }
        private List<V_TicketItem> items;
        /// <summary>
        /// Created when the type is first used, which is why Current and the selection fallbacks
        /// can dereference it without setup.
        /// </summary>
        private static V_Ticket current = new V_Ticket();

        public IEnumerable<PendingOrderExtend> paidPendingOrderExtends { get; set; }
        public IEnumerable<OrderThirdCouponInfo> orderThirdCouponInfos { get; set; }
    }
}
