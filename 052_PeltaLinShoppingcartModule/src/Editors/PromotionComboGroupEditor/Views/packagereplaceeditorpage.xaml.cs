/*
 * Dialog for editing package replacements. Confirm applies the changes through the view model and
 * closes. Cancel closes without calling it.
 */
using PeltaLin.ShoppingcartModule.Editors.PromotionComboGroupEditor.ViewModels;
using PeltaLin.UIKit.Controls;
using System.Windows;

namespace PeltaLin.ShoppingcartModule.Editors.PromotionComboGroupEditor.Views
{
    /// <summary>
    /// 套餐替换商品编辑界面
    /// </summary>
    public partial class PackageReplaceEditorPage : WindowPage
    {
        private bool isConfirm;

        public PackageReplaceEditorPage()
        {
            InitializeComponent();
        }
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            CloseWindow();
        }

        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            // The window closes only when the DataContext is a ReplacePackageEditorViewModel.
            // Otherwise the click leaves the dialog open.
            isConfirm = true;
            var vm = this.DataContext as ReplacePackageEditorViewModel;
            if (vm != null)
            {
                // OnConfirm runs before CloseWindow, so the view model applies its changes while
                // the dialog is still alive.
                vm.OnConfirm();
                CloseWindow();
            }
        }
    }
}
