/*
 * Holds only the product, batch number and quantity fields that a stock-occupation detail also
 * carries.
 */
namespace PeltaLin.Domain.Objects
{
    public class ProductStockOccupationDetailCompareItem
    {
        public long ProductUid { get; set; }

        public string BatchNO { get; set; }

        public decimal StockChangeNum { get; set; }
    }
}
