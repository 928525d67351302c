/*
 * Opens the sell-off detail window for a single product, bound to the given view model, and puts
 * the cursor in the quantity box once it is loaded.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.ProductModule.ViewModels.SellOff;
using PeltaLin.UIKit.Controls;
using System.Windows;

namespace PeltaLin.ProductModule.Views.SellOff.ItemDetail.Catering
{
    /// <summary>
    /// DefaultProductWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DefaultProductWindow : WindowEx
    {
        public DefaultProductWindow(SellOffItemDetailViewModel sellOffItemDetailViewModel)
        {
            InitializeComponent();

            sellOffItemDetailViewModel.SellOffItemDetailWindow = this;
            base.DataContext = sellOffItemDetailViewModel;
            this.Loaded += SellOffItemDetailWindow_Loaded;
        }

        private void SellOffItemDetailWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Focus is set on Loaded because the box is not yet part of a shown window while the
            // constructor runs.
            txtUpdateQuantity.Focus();
        }
    }
}
