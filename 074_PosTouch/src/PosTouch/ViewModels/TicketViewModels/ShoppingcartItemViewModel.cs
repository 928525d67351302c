/*
 * Shows the current product's name and a subtotal of its price times a weight, and raises change
 * notifications by property name.
 */
using PeltaLin.Domain.Objects;

namespace PosTouch.ViewModels.TicketViewModels
{
    public class ShoppingcartItemViewModel : BaseWinFormViewModel<ShoppingcartItemViewModel>
    {
        internal Product CurrentProduct { get; set; }

        public decimal Subtotal { get; set; }

        public string ProductName { get; set; }


        public void NotifySubtotalProperty()
        {
            NotifyPropertyChanged("Subtotal", false);
        }

        public void RefreshSubtotal(decimal weight)
        {
            // For example, sellPrice 3.50 at weight 2 gives 7.00; SetProduct must have run first
            // so CurrentProduct is set.
            Subtotal = CurrentProduct.sellPrice * weight;
            NotifyPropertyChanged("Subtotal", false);
        }

        public void SetProduct(Product p)
        {
            CurrentProduct = p;
            Subtotal = 0;
            ProductName = p.name;
            NotifyPropertyChanged("ProductName", false);
        }

        /// <summary>
        /// Resets only the displayed fields; CurrentProduct still holds the last product.
        /// </summary>
        public void ClearProduct()
        {
            Subtotal = 0;
            ProductName = string.Empty;
            NotifyPropertyChanged("ProductName", false);
        }
    }
}
