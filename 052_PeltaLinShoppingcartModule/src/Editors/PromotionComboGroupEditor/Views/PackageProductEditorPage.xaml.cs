/*
 * A WPF page for a combo package's product step that adapts its labels to the industry version,
 * lets the user go back, cancel or confirm, and opens an attribute-count child window for the
 * current product. Each handler reads the PackageEditorViewModel from DataContext and does nothing
 * when it is missing. Confirmation sets IsConfirm only after the view model's EnableConfirm check
 * passes; otherwise its message is shown.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.ShoppingcartModule.Editors.PromotionComboGroupEditor.ViewModels;
using PeltaLin.UIKit.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;



namespace PeltaLin.ShoppingcartModule.Editors.PromotionComboGroupEditor.Views
{
    public partial class PackageProductEditorPage : WindowPage
    {
        /// <summary>
        /// Resolved once in the constructor, and given this page as owner so alerts attach to it.
        /// </summary>
        private IMessageController messageController;
        public PackageProductEditorPage()
        {
            this.InitializeComponent();
            InitForIndustry();
            messageController = InstanceFactory.Current.GetInstance<IMessageController>(null);
            messageController.SetOwner(this);
        }

        /// <summary>
        /// In the Package industry the back button is relabelled, with the label picked by the
        /// second industry version; Outlet and every other version set the page subtitle instead.
        /// </summary>
        private void InitForIndustry()
        {
            switch (PosClientContext.IndustryVersion)
            {
                case IndustryVersion.Package:
                    if (PosClientContext.SecondIndustryVersion == SecondIndustryVersion.PrinterPackage)
                    {
                        this.btnGotoProductEdior.Content = LocalizeExtensions.Localize("- 选择耗材");
                    }
                    else
                    {
                        this.btnGotoProductEdior.Content = LocalizeExtensions.Localize("- 选择口味");
                    }
                    
                    break;
                case IndustryVersion.Outlet:
                    PageExOptions.SetSubtitle(this, LocalizeExtensions.Localize("- 选择耗材"));
                    break;

                default:
                    PageExOptions.SetSubtitle(this, LocalizeExtensions.Localize("- 选择口味"));
                    break;
            }
        }

        private void btnGotoPackageEdior_Click(object sender, RoutedEventArgs e)
        { 
            this.GoBack();
        }

        protected override void OnLoaded()
        { 
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        { 
            this.CloseWindow();
        }

        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as PackageEditorViewModel;
            if (vm != null)
            {
                string str;
                // EnableConfirm returns false with a reason in str, and the window then stays
                // open.
                if (!vm.EnableConfirm(out str))
                {
                    messageController.Alert(str);
                    return;
                }
                // Cancel never sets IsConfirm, so only this path closes with it true.
                vm.IsConfirm = true;
                CloseWindow();
            }
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as PackageEditorViewModel;
            if (vm == null      || vm.CurrentProductEdior == null)return;

            // Products whose quantity must be decimal cannot be split for attribute settings, so
            // the editor is not opened.
            if (vm.CurrentProductEdior.IsDecimalRequiredProductQuantity)
            {
                messageController.Alert( "套餐子商品数量为小数时，不支持拆数量设置口味!");
                return;
            }
            // Seeds ValueNum with the current AttributeNum so the child editor starts from the
            // existing count.
            vm.CurrentProductEdior.ValueNum = vm.CurrentProductEdior.AttributeNum;
            var page = new ProductAttributeNumEditorPage() { DataContext = vm.CurrentProductEdior };
            this.NavigationWindowService.ShowChildWindow(page, true);
        }

        private void Grid_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var vm = this.DataContext as PackageEditorViewModel;
            if (vm == null || vm.CurrentProductEdior == null) return;
            // Unlike CheckBox_Click, this path skips the decimal-quantity check and opens only
            // when IsShowForAttributeNum is true.
            if (!vm.CurrentProductEdior.IsShowForAttributeNum) return;
            vm.CurrentProductEdior.ValueNum = vm.CurrentProductEdior.AttributeNum;
            var page = new ProductAttributeNumEditorPage() { DataContext = vm.CurrentProductEdior };
            this.NavigationWindowService.ShowChildWindow(page, true);
        }

    }
}
