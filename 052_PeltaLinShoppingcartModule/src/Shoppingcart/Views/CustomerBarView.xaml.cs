/*
 * A check-box-styled customer bar that, when clicked, asks the CustomerBarViewModel in its
 * DataContext to open.
 */
using PeltaLin.ShoppingcartModule.Shoppingcart.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.ShoppingcartModule.Shoppingcart.Views
{
    public partial class CustomerBarView : CheckBox
    {
        public CustomerBarView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The base is not called, so the check box never toggles IsChecked or raises Click. If
        /// DataContext is not a CustomerBarViewModel, a click does nothing.
        /// </summary>
        protected override void OnClick()
        {
            CustomerBarViewModel CustomerBarViewModel = this.DataContext as CustomerBarViewModel;
            if (CustomerBarViewModel != null)
            {
                CustomerBarViewModel.Open();
            }
        }
    }
}
