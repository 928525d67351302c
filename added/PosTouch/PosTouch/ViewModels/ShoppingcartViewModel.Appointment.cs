using System.ComponentModel;
using PeltaLin.Domain.Objects;
using PosTouch._Model;
using PosTouch.Views;

namespace PosTouch.ViewModels
{
    /// <summary>
    /// The cart as a page view model (the restaurant booking cart's layout renders its list with it): its
    /// product selector and its member.
    /// </summary>
    public partial class ShoppingcartViewModel : IViewModel
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public IViewLocator ViewLocator { get; set; }

        /// <summary>The product selector the cart's dishes are picked from.</summary>
        public CategoryProductSelectorViewModel CategoryProductSelector { get; set; }

        /// <summary>Puts the member on the cart (its prices are checked out again).</summary>
        public void SetCustomer(Customer customer)
        {
            ShoppingcartInstance.SetCustomer(customer, ShoppingcartCheckoutMode.SyncCheckout);
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Customer"));
        }
    }
}
