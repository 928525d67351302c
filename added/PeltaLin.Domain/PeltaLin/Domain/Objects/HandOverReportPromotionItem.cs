namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// A line of the promotion section: one discount type, the discounted ticket lines and the amount
    /// given off.
    /// </summary>
    public class HandOverReportPromotionItem : HandOverReportItem
    {
        protected HandOverReportPromotionItem()
        {
        }

        public HandOverReportPromotionItem(string discountType, string caption, decimal discountAmount, decimal orderCount)
            : base(1, caption, discountAmount, orderCount)
        {
            DiscountType = discountType;
            DiscountAmount = discountAmount;
        }

        public string DiscountType { get; set; }

        public decimal DiscountAmount { get; set; }
    }
}
