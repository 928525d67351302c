/*
 * Binds a sell-off item detail view model to this window after storing the window on it as
 * SellOffItemDetailWindow, and moves focus to the quantity box once loaded.
 */
using System.Windows;
using System.Windows.Controls;
using PeltaLin.ProductModule.ViewModels.SellOff;

namespace PeltaLin.ProductModule.Views.SellOff
{
    /// <summary>
    /// DefaultProductWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DefaultProductWindow : PeltaLin.UIKit.Controls.WindowEx
    {
        public DefaultProductWindow(SellOffItemDetailViewModel sellOffItemDetailViewModel)
        {
            InitializeComponent();
            sellOffItemDetailViewModel.SellOffItemDetailWindow = this;
            this.DataContext = sellOffItemDetailViewModel;
            this.Loaded += DefaultProductWindow_Loaded;
        }

        void DefaultProductWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Focus waits for Loaded so the text box is already part of a shown window.
            this.txtUpdateQuantity.Focus();
        }
    }
}
