/*
 * Selector window for a replacement package product. Once loaded, the window hands its handle and
 * its close action to the view model.
 */
using PeltaLin.ShoppingcartModule.Editors.PromotionComboGroupEditor.ViewModels;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.Util;
using System.Windows;

namespace PeltaLin.ShoppingcartModule.Editors.PromotionComboGroupEditor.Views
{
    /// <summary>
    /// 替换套餐子商品选择页面
    /// </summary>
    public partial class ReplacePackageProductSelectorView : WindowPage
    {
        public ReplacePackageProductSelectorView()
        {
            InitializeComponent();

            // The view model is wired on Loaded and not in the constructor, because callers set
            // DataContext after constructing the view.
            Loaded += ReplacePackageProductSelectorView_Loaded;
        }

        void ReplacePackageProductSelectorView_Loaded(object sender, RoutedEventArgs e)
        {
            var viewModel = this.DataContext as ReplacePackageProductSelectorViewModel;
            if (viewModel != null)
            {
                viewModel.OwnerHandle = this.GetWindowHandle().Value;
                // This lets the view model close the window itself, for example after a selection
                // is made.
                viewModel.CloseWindow = this.CloseWindow;
            }
        }
    }
}
