/*
 * A promotion match list window whose "use all" button asks its
 * ShoppingcartPromotionMatchListViewModel to apply every match. The window closes only when that
 * succeeds.
 */
using PeltaLin.ShoppingcartModule.Shoppingcart.ViewModels;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.Util;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.ShoppingcartModule.Shoppingcart.Views
{
    public partial class ShoppingcartPromotionMatchListView : WindowEx
    {
        public ShoppingcartPromotionMatchListView()
        {
            this.InitializeComponent();
        }

        private void btnUseAll_Click(object sender, RoutedEventArgs e)
        {
            ShoppingcartPromotionMatchListViewModel vm = this.DataContext as ShoppingcartPromotionMatchListViewModel;
            if (vm != null)
            {
                // When UseAll returns false, the window stays open so the user can adjust or
                // cancel.
                if (vm.UseAll(this.GetWindowHandle().GetValueOrDefault()))
                {
                    this.Close();
                }
            }
        }

    }
}
