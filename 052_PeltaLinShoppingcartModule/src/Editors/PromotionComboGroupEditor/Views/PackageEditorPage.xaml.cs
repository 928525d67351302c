/*
 * Code-behind for the package item editor window. From here the user can move on to the
 * per-product option editor, confirm, cancel, or open a dialog for replacing items. The page sets
 * the button label by industry version. It validates through the view model before closing. Item
 * replacement is gated on cashier authorization, and replacement is refused when required
 * quantities are decimal. Every handler needs the DataContext to be a PackageEditorViewModel.
 * Otherwise the handler does nothing.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.ShoppingcartModule.Editors.PromotionComboGroupEditor.ViewModels;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.Util;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
namespace PeltaLin.ShoppingcartModule.Editors.PromotionComboGroupEditor.Views
{
    /// <summary>
    /// 多商品箱单商品编辑界面
    /// </summary>
    public partial class PackageEditorPage : WindowPage
    {
        /// <summary>
        /// This is resolved once in the constructor and given this page as its owner, so every
        /// alert raised here goes through the same instance.
        /// </summary>
        IMessageController messageController;
        public PackageEditorPage()
        {
            InitializeComponent();
            this.InitForIndustry();
            this.messageController = Core.InstanceFactory.Current.GetInstance<IMessageController>();
            messageController.SetOwner(this);
        }
        /// <summary>
        /// Sets the label of the product editor button. Catering, and the hotel beauty salon
        /// sub-version, get one localized label. Retail, other hotel sub-versions and unknown
        /// versions get the other.
        /// </summary>
        private void InitForIndustry()
        {
            switch (PosClientContext.IndustryVersion)
            {
                case IndustryVersion.Catering:
                    this.btnGotoProductEdior.Content = "选耗材".Localize();
                    break;
                case IndustryVersion.Hotel:
                    {
                        switch (PosClientContext.SecondIndustryVersion)
                        {
                            case SecondIndustryVersion.HotelBeautySalon:
                                {
                                    this.btnGotoProductEdior.Content = "选耗材".Localize();
                                    break;
                                }
                            default:
                                {
                                    this.btnGotoProductEdior.Content = "选口味".Localize();
                                    break;
                                }
                        }
                    }
                    break;
                case IndustryVersion.Retail:
                default:
                    this.btnGotoProductEdior.Content = "选口味".Localize();
                    break;
            }
        }
        private void btnGotoProductEdior_Click(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as PackageEditorViewModel;
            if (vm == null)
            {
                return;
            }
            // The editor list is rebuilt on every click, so it reflects the current package state.
            // If it is null or empty, the user is alerted and stays on this page.
            vm.ProductEditors = vm.GetPackageProductEdiorViewModels(false);
            if (vm.ProductEditors == null || !vm.ProductEditors.Any())
            {
                this.messageController.Alert("商品没有口味需要选择!".Localize());
                return;
            }
            else
            {
                // The list is already known to be non-empty here. Only a null first element leads
                // to clearing CurrentProductEdior.
                var currentProduct = vm.ProductEditors?.FirstOrDefault();
                if (currentProduct != null)
                {
                    currentProduct.IsSelected = true;
                }
                else
                {
                    vm.CurrentProductEdior = null;
                }
            }
            // The product editor page shares this page's view model, so its edits land on the same
            // PackageEditorViewModel that Confirm later checks.
            var pkgProductEditor = new PackageProductEditorPage();
            pkgProductEditor.DataContext = this.DataContext;
            Navigate(pkgProductEditor);
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = UIKit.Controls.MessageBoxResult.Cancel;
            this.CloseWindow();
        }

        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            // EnableConfirm must pass before IsConfirm is set. On failure its message is shown and
            // the window stays open.
            var vm = this.DataContext as PackageEditorViewModel;
            if (vm != null)
            {
                string msg;
                if (!vm.EnableConfirm(out msg))
                {
                    this.messageController.Alert(msg);
                    return;
                }
                vm.IsConfirm = true;
                CloseWindow();
            }
        }

        /// <summary>
        /// Raises a cashier request event and returns the IsSuccessed flag from the same args
        /// object once RaiseEvent returns. The caller passes whether a manager may authorize in the
        /// cashier's place.
        /// </summary>
        private bool CashierAuthentication(bool enableChangeCashier, CashierAuthVerify cashierAuthKey)
        {
            RequestCashierManagerEventArgs arg = new RequestCashierManagerEventArgs();
            arg.CashierAuthVerify = cashierAuthKey;
            arg.EnableUseCashierManagerAuth = enableChangeCashier;
            new RequestCashierManagerEvent().RaiseEvent(arg);
            return arg.IsSuccessed;
        }

        /// <summary>
        /// Authorization runs before the view model check, so the cashier is asked even when there
        /// is no valid DataContext.
        /// </summary>
        private void btnOpenReplaceEditor_Click(object sender, RoutedEventArgs e)
        {
            if (!this.CashierAuthentication(true, new CashierAuthVerify(CashierAuthKey.GroupItemReplace)))
            {
                return;
            }
            var vm = this.DataContext as PackageEditorViewModel;
            if (vm == null)
            {
                return;
            }
            if (vm.HasDecimalRequiredProductQuantity())
            {
                this.messageController.Alert("套餐子商品数量为小数时，不支持替换商品!");
                return;
            }
            var page = new PackageReplaceEditorPage();
            // The replace dialog gets its own ReplacePackageEditorViewModel that wraps this one.
            // If the window handle is missing, a default handle is passed as owner.
            page.DataContext = new ReplacePackageEditorViewModel(vm);
            NavigationWindowService.ShowDialogWindow(page, this.GetWindowHandle().GetValueOrDefault());
        }
    }
}
