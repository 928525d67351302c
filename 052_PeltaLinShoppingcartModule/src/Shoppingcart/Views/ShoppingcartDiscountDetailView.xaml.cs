/*
 * Cart discount detail area whose "open more" button shows the discount detail page as a modal
 * dialog over the owning window.
 */
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.Util;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.ShoppingcartModule.Shoppingcart.Views
{
    public partial class ShoppingcartDiscountDetailView : UserControl
    {
        public ShoppingcartDiscountDetailView()
        {
            this.InitializeComponent();
        }

        private void btnOpenMore_Click(object sender, RoutedEventArgs e)
        {
            ShoppingcartDiscountDetailPage page = new ShoppingcartDiscountDetailPage();
            // The page shares this view's DataContext, so the dialog binds to the same view model.
            page.DataContext = this.DataContext;
            // If no window handle is found, GetValueOrDefault passes a zero handle.
            NavigationWindowService.ShowDialogWindow(page, this.GetWindowHandle().GetValueOrDefault());
        }

    }
}
