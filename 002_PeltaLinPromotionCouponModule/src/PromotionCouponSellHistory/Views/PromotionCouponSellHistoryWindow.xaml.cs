/*
 * A dialog that creates its own history view model, sets itself as that model's window and uses it
 * as the data context. It moves focus to the search box on load and runs Search when Enter is
 * released in that box.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PeltaLin.Core;
using PeltaLin.PromotionCouponModule.PromotionCouponSellHistory.ViewModels;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.PromotionCouponModule.PromotionCouponSellHistory.Views
{
    /// <summary>
    /// PromotionCouponSellHistoryWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PromotionCouponSellHistoryWindow : WindowEx
    {
        public PromotionCouponSellHistoryWindow()
        {
            InitializeComponent();
            var viewModel = new PromotionCouponSellHistoryViewModel();
            // This must be set before any command runs, because message boxes use it as their
            // owner and CloseCommand closes it.
            viewModel.PromotionCouponSellHistoryWindow = this;
            DataContext = viewModel;
        }

        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            txtSearch.Focus();
        }

        private void txtSearch_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // Key.Return is checked on key-up in the preview phase. Search runs only when the data
            // context is the history view model.
            if (e.Key == Key.Return && this.DataContext != null && this.DataContext is PromotionCouponSellHistoryViewModel)
            {
                (this.DataContext as PromotionCouponSellHistoryViewModel).Search();
            }
        }
    }
}
