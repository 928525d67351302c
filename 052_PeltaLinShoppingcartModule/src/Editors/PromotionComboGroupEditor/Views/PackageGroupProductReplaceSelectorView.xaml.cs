/*
 * Card list of package items for replacement. Clicking an item's toggle button opens a modal
 * selector, bound to that item's view model, for picking its replacement product.
 */
using PeltaLin.ShoppingcartModule.Editors.PromotionComboGroupEditor.ViewModels;
using PeltaLin.UIKit.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;


namespace PeltaLin.ShoppingcartModule.Editors.PromotionComboGroupEditor.Views
{
    /// <summary>
    /// PackageGroupProductReplaceSelectorView.xaml 的交互逻辑
    /// </summary>
    public partial class PackageGroupProductReplaceSelectorView : UserControl
    {
        public PackageGroupProductReplaceSelectorView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Does nothing unless the sender is a ToggleButton whose DataContext is a
        /// PackageGroupItemViewModel.
        /// </summary>
        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            var button = sender as ToggleButton;
            if (button != null)
            {
                var packageItem = button.DataContext as PackageGroupItemViewModel;
                if (packageItem != null)
                {
                    var vm = new ReplacePackageProductSelectorViewModel(packageItem);
                    var productSelectorPage = new ReplacePackageProductSelectorView();
                    productSelectorPage.DataContext = vm;
                    NavigationWindowService.ShowDialogWindow(productSelectorPage);
                }
            }
        }

        private void btnRecover_Click(object sender, RoutedEventArgs e)
        {
            // Marks the routed click as handled so it does not bubble further. The handler does
            // nothing else.
            e.Handled = true;
        }
    }
}
