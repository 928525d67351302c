/*
 * Holds one sold product's name, category, article number, quantity as text, total amount and
 * numeric uid for the hand-over report.
 */
namespace PosTouch.ViewModels.HandOverReportPage
{
    public class SaleProduct
    {
        public string Name { get; set; }
        public string Category { get; set; }
        public string Quantity { get; set; }
        public string ArticleNumber { get; set; }
        public decimal TotalAmount { get; set; }
        public long ProductUid { get; set; }
    }
}
