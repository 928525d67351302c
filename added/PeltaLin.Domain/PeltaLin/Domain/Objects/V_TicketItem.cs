using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// One line of the shopping cart / open order: the product sold, its prices and quantity and
    /// the package, guider and batch data the line carries into the ticket.
    /// </summary>
    [Serializable]
    public partial class V_TicketItem : IComparable<V_TicketItem>
    {
        public long ProductUId { get; set; }
        public Product BelongProduct { get; set; }
        public string Name { get; set; }
        public string ProductName { get; set; }
        public decimal Quantity { get; set; }
        public decimal? HistoryQuantity { get; set; }
        public decimal Price { get; set; }
        public decimal PromotionalPrice { get; set; }
        public decimal PromotionalMoney { get; set; }
        public decimal Discount { get; set; }
        public decimal CustomerDiscount { get; set; }
        public decimal ManualDiscount { get; set; }
        public decimal? ManualPrice { get; set; }
        public decimal? ManualAmount { get; set; }
        public decimal? AdditionalPrice { get; set; }
        public decimal? DiscountedAdditionalPrice { get; set; }
        public decimal SellPriceWithoutTax { get; set; }
        public decimal TaxFee { get; set; }
        public decimal Subtotal { get; set; }
        public string Remark { get; set; }
        public string GiveReason { get; set; }
        public bool IsGive { get; set; }
        public bool DisableDiscount { get; set; }
        public bool DisableMergeAndSplit { get; set; }
        public int? IsWaitWeigh { get; set; }
        public int PaidState { get; set; }
        public int Sort { get; set; }
        public long GroupUId { get; set; }
        public long GroupBatchUId { get; set; }
        public long? BatchAddUid { get; set; }
        public long OrderBatchUid { get; set; }
        public OrderBatch OrderBatch { get; set; }
        public long BelongHangOrderUId { get; set; }
        public long BelongHangOrderItemUId { get; set; }
        public long AppliedCustomerPassProductUid { get; set; }
        public decimal? BuyPassProductAvailableTimes { get; set; }
        public long? CashierUid { get; set; }
        public DishesStatus DishesStatus { get; set; }
        public List<ProductAttribute> Tags { get; set; }
        public List<SaleGuider> GuiderList { get; set; }
        public List<ProductBatchCost> batchCosts { get; set; }
        public List<TicketItemDiscountDetail> DiscountDetails { get; set; }
        public TicketItemStandardPackage StandardPackage { get; set; }
        public AuxiliaryUnitQuantity AuxiliaryUnitQuantity { get; set; }
        public SelfServiceOrderExtData SelfServiceOrderExtData { get; set; }
        public TicketNextConsumptionReminder ticketItemNextConsumptionReminder { get; set; }
        public PendingOrderItemAdditionalInfoExt AdditionalInfo { get; set; }
        public TicketItemPackage Package { get; set; }
        public List<string> traceabilityCodes { get; set; }
        public ThirdCouponInfo UseThirdCoupon { get; set; }

        // Members the checkout (021 CheckoutRequestModel/CheckoutResponseModel) reads and writes.
        public string SN { get; set; }
        public Guid ScanBatch { get; set; }
        public string GiftBatchId { get; set; }
        public string FollowGiftBatchId { get; set; }
        public long AppointmentItemUid { get; set; }
        public bool FixedChargePack { get; set; }
        public List<IShoppingcartItemAdditionalInfo> AdditionalInfos { get; set; }
        public bool IsProductPacked { get; set; }
        public bool IsPaid { get; set; }
        public decimal? PaidAmount { get; set; }
        public long? CustomerPassProductUid { get; set; }
        public decimal? SplitedCustomerPrice { get; set; }
        public PassProduct PassProduct { get; set; }
        public Pocket PocketDetail { get; set; }
        /// <summary>The joined tables (连台) the line is ordered for; one portion per table.</summary>
        public List<LorroDorTableInfo> LorroDorTableInfos { get; set; }
        public long PromotionRuleUId { get; set; }
        public List<MatchSceneMarketingRule> MatchSceneMarketingRules { get; set; }
        public decimal NonCouponDiscountMoney { get; set; }
        public decimal TotalOriginalPriceWithTax { get; set; }
        public decimal TotalOriginalPriceWithoutTax { get; set; }
        public decimal TotalTaxPrice { get; set; }
        public decimal TotalOriginalMoney { get; set; }
        public decimal TotalBusiDiscountMoney { get; set; }
        public decimal TotalBusiDiscountPrice { get; set; }
        public decimal TotalBusiMoney { get; set; }
        public decimal TotalBusiPrice { get; set; }
        public decimal TotalUnpaidAmount { get; set; }

        /// <summary>
        /// Copies the source line the basket item was merged from (the engine keeps it under
        /// "shoppingcartItem" in the item's property bag) onto this new line: every settable
        /// property but the amounts the checkout has already worked out for the new line (price,
        /// promotional price and money, quantity, non-coupon discount). Nothing is copied when the
        /// item holds no source line.
        /// </summary>
        private static readonly HashSet<string> CheckoutComputedProperties = new HashSet<string>
        {
            nameof(Price), nameof(PromotionalPrice), nameof(PromotionalMoney), nameof(Quantity), nameof(NonCouponDiscountMoney)
        };

        public void CopyForm(cn.dalrerio.peltalin.checkout.vo.NormalBasketItem basketItem)
        {
            var mergeData = basketItem?.PropertyBag?.getProperty("shoppingcartItem") as cn.dalrerio.peltalin.checkout.vo.PropertyMergeData;
            var source = mergeData?.Data?.FirstOrDefault() as V_TicketItem;
            if (source == null || ReferenceEquals(source, this))
            {
                return;
            }
            foreach (var property in typeof(V_TicketItem).GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0
                    && !CheckoutComputedProperties.Contains(property.Name))
                {
                    property.SetValue(this, property.GetValue(source));
                }
            }
        }

        /// <summary>
        /// 0 for the same line; other lines are ordered by their Sort position.
        /// </summary>
        public int CompareTo(V_TicketItem other)
        {
            if (ReferenceEquals(this, other)) return 0;
            if (other == null) return 1;
            int bySort = Sort.CompareTo(other.Sort);
            return bySort != 0 ? bySort : 1;
        }
    }
}
