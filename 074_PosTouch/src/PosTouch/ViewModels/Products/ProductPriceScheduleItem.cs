/*
 * Pairs a product uid with a new price; the constructor sets both, and both stay writable
 * afterwards.
 */
namespace PosTouch.ViewModels.Products
{
    public class ProductPriceScheduleItem
    {
        public ProductPriceScheduleItem(long productUid, decimal newPrice)
        {
            ProductUid = productUid;
            NewPrice = newPrice;
        }
        public long ProductUid { get; set; }
        public decimal NewPrice { get; set; }
    }
}
