/*
 * A row in the promotion match list whose discount button forwards to its
 * ShoppingcartPromotionMatchItemViewModel, passing the owning window handle.
 */
using PeltaLin.ShoppingcartModule.Shoppingcart.ViewModels;
using PeltaLin.UIKit.Util;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.ShoppingcartModule.Shoppingcart.Views
{
    public partial class ShoppingcartPromotionMatchItemView : UserControl
    {
        public ShoppingcartPromotionMatchItemView()
        {
            this.InitializeComponent();
        }

        private void btnDiscount_Click(object sender, RoutedEventArgs e)
        {
            ShoppingcartPromotionMatchItemViewModel vm = this.DataContext as ShoppingcartPromotionMatchItemViewModel;
            if (vm != null)
            {
                // If there is no window handle, zero is passed. With no matching view model, the
                // click does nothing.
                vm.OnDiscount(this.GetWindowHandle().GetValueOrDefault());
            }
        }
    }
}
