using System.Collections.Generic;

namespace PosTouch.ViewModels.Inventory
{
    /// <summary>
    /// One colour of a product on the colour/size purchase entry (PurchaseStockAddWithKeyboardView,
    /// one PurchaseStockItemsView each): the colour's text and its sizes with the quantity taken
    /// into stock for each.
    /// </summary>
    public class ProductColor : BaseWinFormViewModel<ProductColor>
    {
        private string colorTxt;

        public ProductColor()
        {
            Sizes = new List<ProductSize>();
        }

        public string ColorTxt
        {
            get { return colorTxt; }
            set
            {
                colorTxt = value;
                NotifyPropertyChanged(o => o.ColorTxt);
            }
        }

        public List<ProductSize> Sizes { get; set; }
    }
}
