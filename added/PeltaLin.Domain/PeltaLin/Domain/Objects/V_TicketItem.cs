using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// One line of the shopping cart / open order: the product sold, its prices and quantity and
    /// the package, guider and batch data the line carries into the ticket.
    /// </summary>
    [Serializable]
    public class V_TicketItem : IComparable<V_TicketItem>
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
        public decimal BuyPassProductAvailableTimes { get; set; }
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
        public ThirdCouponInfo UseThirdCoupon { get; set; }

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
