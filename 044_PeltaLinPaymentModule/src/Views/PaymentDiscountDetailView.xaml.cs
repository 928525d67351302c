/*
 * Code-behind for the discount detail view. It pads the list border only while the list has
 * height, and opens the promotion options selector through the view model's controller. The
 * selector opens either from a button or after a promotion checkbox click that leaves exactly one
 * option selected.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// PaymentDiscountDetailView.xaml 的交互逻辑
    /// </summary>
    public partial class PaymentDiscountDetailView : UserControl
    {
        public PaymentDiscountDetailView()
        {
            InitializeComponent();
        }

        private void ListSizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (sender is FrameworkElement)
            {
                // 绕过第一次 actualheight 0 -> x  引起的宽度变化
                if (e.NewSize.Height > 0)
                {
                    // A list with height gets 8 padding; one at zero height gets none, so an empty
                    // list shows no padded border.
                    ListBorder.Padding = new Thickness(8);
                    return;
                }
                ListBorder.Padding = new Thickness(0);
            }
        }

        private void OpenPromotionOptionsViewClick(object sender, RoutedEventArgs e)
        {
            var viewModel = this.DataContext as PaymentPageViewModel;
            if (viewModel != null)
            {
                viewModel?.Controller?.OpenSelectPromotionOptions(viewModel.PromotionOptionsViewModel);
            }
        }

        private void PromotionCbxClick(object sender, RoutedEventArgs e)
        {
            var viewModel = this.DataContext as PaymentPageViewModel;
            if (viewModel != null)
            {
                // This is null when the options view model or its list is null, and null never
                // equals 1. With two options selected nothing opens.
                var count = viewModel.PromotionOptionsViewModel?.PromotionOptions?.Where(o => o.IsSelected)?.Count();
                if (count == 1)
                {
                    viewModel?.Controller?.OpenSelectPromotionOptions(viewModel.PromotionOptionsViewModel);
                }
            }
        }

    }
}
