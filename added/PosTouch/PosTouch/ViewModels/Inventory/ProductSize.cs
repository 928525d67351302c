namespace PosTouch.ViewModels.Inventory
{
    /// <summary>
    /// One size of a product on the purchase-stock panel (PurchaseStockSzieView): the size's text
    /// and the quantity taken into stock for it.
    /// </summary>
    public class ProductSize : BaseWinFormViewModel<ProductSize>
    {
        private string sizeTxt;
        private decimal inStock;

        public string SizeTxt
        {
            get { return sizeTxt; }
            set
            {
                sizeTxt = value;
                NotifyPropertyChanged(o => o.SizeTxt);
            }
        }

        public decimal InStock
        {
            get { return inStock; }
            set
            {
                inStock = value;
                NotifyPropertyChanged(o => o.InStock);
            }
        }
    }
}
