/*
 * Code-behind for the recharge payment page, bound to a BasePayViewModel. On load, it passes the
 * navigation service to the view model, hides the remark button for pass product and gift package
 * recharges, and places the view model's payment method panel in a placeholder. Button and popup
 * handlers edit the remark, choose sales guiders (with a cashier permission check in the hotel
 * build) and select shopping-card items. Editing the gift amount needs cashier authorization once
 * per page instance, and retail builds bind Enter to the view model's Confirm.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using PeltaLin.CustomerModule.CustomerRecharge.ViewModels;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;
using PosTouch;
using PeltaLin.UIKit.ShortcutKey;
using PeltaLin.UIKit;
using PeltaLin.Domain.Services;

namespace PeltaLin.CustomerModule.CustomerRecharge.Views
{
    /// <summary>
    /// RechargePayPage.xaml 的交互逻辑
    /// </summary>
    public partial class RechargePayPage : WindowPage
    {
        /// <summary>
        /// Set after the first successful cashier authorization for editing the gift amount, so
        /// later keystrokes on this page skip the check. It starts false for each new page.
        /// </summary>
        private bool EnableRechargeGiftAmuntEdit = false;
        public RechargePayPage()
        {
            InitializeComponent();
        }

        protected override void OnLoaded()
        {
            if (DataContext is BasePayViewModel viewModel)
            {
                viewModel.NavigationWindowService = this.NavigationWindowService;

                btnRemark.Visibility = viewModel.Type == RechargeType.PassProduct || viewModel.Type == RechargeType.GiftPackage ? Visibility.Collapsed : Visibility.Visible;

                FrameworkElement paymentMOdule = new FrameworkElement();
                // The panel comes from the view model's payment module. It is given 140-wide
                // method buttons and left alignment before being added to
                // PaymentMethodsPlaceholder.
                paymentMOdule = viewModel.PaymentModuleProxy.PaymentMethodsPanel;
                paymentMOdule.SetValue(PaymentOptions.PaymentMethodButtonWidthProperty, 140d);
                paymentMOdule.HorizontalAlignment = HorizontalAlignment.Left;
                PaymentMethodsPlaceholder.Children.Add(paymentMOdule);
            }
            base.OnLoaded();
        }

        private void btnRemark_Click(object sender, RoutedEventArgs e)
        {
            if (DataContext is BasePayViewModel viewModel)
            {
                // The toggle is unchecked first and its final state is then set from the remark.
                // This way the check mark shows whether a remark exists, not the click itself.
                btnRemark.IsChecked = false;
                var args = new EditDomainModuleArgs()
                {
                    ConfirmText = "确认".Localize(),
                    Title = "备注".Localize(),
                    ValidType = EditDomainValidEnum.None,
                    GetText = viewModel.Remark
                };
                EditDomainModuleEvent.Current.RaiseEvent(args);
                // DialogResult is a nullable bool, so a cancelled or closed edit (false or null)
                // leaves the existing remark unchanged.
                if (args.DialogResult == true)
                {
                    viewModel.Remark = args.GetText;
                }
                btnRemark.IsChecked = !string.IsNullOrEmpty(viewModel.Remark);
            }
        }

        void PopupClick(object sender, RoutedEventArgs e)
        {
            if (DataContext is BasePayViewModel batchViewmodel)
            {
                // On this popup button, InitGuiders runs before the popup closes. The confirm
                // button below calls SetSelectSaleGuiders instead.
                batchViewmodel.InitGuiders();
            }
            Popup.IsOpen = false;
        }

        void PopupSureClick(object sender, RoutedEventArgs e)
        {
            if (DataContext is BasePayViewModel batchViewmodel)
            {
                batchViewmodel.SetSelectSaleGuiders();
            }
            Popup.IsOpen = false;
        }

        private void btnGuiderDetail_Click(object sender, RoutedEventArgs e)
        {
            if (DataContext is BasePayViewModel viewModel)
            {
                // SetSelectSaleGuiders runs in every industry build. Only the hotel build goes on
                // to the permission check and the guider dialog.
                viewModel.SetSelectSaleGuiders();

                if (PosClientContext.IndustryVersion == IndustryVersion.Intigent_Hotel)
                {
                    Popup.IsOpen = false;
                    // Requests the hotel sales guider cashier permission with manager
                    // authorization turned off. On failure, the message is shown and the popup is
                    // reopened.
                    RequestCashierManagerEventArgs _args = new RequestCashierManagerEventArgs() { CashierAuthVerify = new CashierAuthVerify(CashierAuthKey.Intelligent_Hotel_SalesGuider, false, 1), EnableUseCashierManagerAuth = false };
                    new RequestCashierManagerEvent().RaiseEvent(_args);
                    if (!_args.IsSuccessed)
                    {
                        AppMessageBox.Show("您没有手动修改提成权限！ \n如需此权限,请登陆后台-员工-收银员资料-编辑,在单据权限下勾选【手动修改提成】权限".Localize());
                        Popup.IsOpen = true;
                        return;
                    }
                    GuiderModuleArgs args = new GuiderModuleArgs();
                    // The guider dialog receives the recharge amount as its total and a list copy
                    // of the current selection. On confirm, the selection is replaced with a new
                    // collection and InitGuiders runs.
                    args.total = viewModel.RechargeAmount;
                    args.SelectSaleGuiders = viewModel.SelectSaleGuiders.ToList();
                    GuiderModuleEvent.Current.RaiseEvent(args);
                    if (args.DialogResult == true)
                    {
                        viewModel.SelectSaleGuiders = new PeltaLin.Core.ObservableRangeCollection<SaleGuider>(args.SelectSaleGuiders);
                        viewModel.InitGuiders();
                    }
                }
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            CloseWindow();
        }
        private void TextBoxEx_PreviewKeyDown(object sender, KeyEventArgs e)
        {

        }

        private void Grid_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // The sender is expected to be a Grid. Only a grid whose DataContext is a
            // ShoppingCardRechargeItemViewModel invokes that item's SelectedAction, but the popup
            // closes on every press. Note that this closes popup, a different element from the
            // Popup used by the guider handlers.
            var grid = sender as Grid;
            if (grid.DataContext is ShoppingCardRechargeItemViewModel viewModel)
            {
                viewModel.SelectedAction?.Invoke(viewModel);
            }
            popup.IsOpen = false;
        }

        private void TxtGiftAmount_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // When authorization fails, marking the event handled drops the typed character, so
            // the text stays unchanged. After one success, the flag skips the check for the rest
            // of the page's life.
            if (!EnableRechargeGiftAmuntEdit)
            {
                if (!RechargeViewController.Current.CashierAuthentication(true, new CashierAuthVerify(CashierAuthKey.Recharge_EditRechargeGiftAmount, true, 1)))
                {
                    e.Handled = true;
                    return;
                };
                EnableRechargeGiftAmuntEdit = true;
            }

        }

        /// <summary>
        /// 配置窗口快捷键
        /// </summary>
        protected override IEnumerable<ShortcutKeyInfo> ConfigureWindowShortcutKeys()
        {
            // Retail builds return their own list in place of the base shortcuts, with Enter
            // calling Confirm when DataContext is a BasePayViewModel. Other builds keep the base
            // configuration.
            if (PosClientContext.IndustryVersion == IndustryVersion.Retail)
            {
                return new List<ShortcutKeyInfo>
                {
                    new ShortcutKeyInfo(new ShortcutKey(Key.Return), () =>
                    {
                        if (DataContext is BasePayViewModel viewModel)
                        {
                            viewModel.Confirm();
                        }
                    })
                };
            }
            return base.ConfigureWindowShortcutKeys();
        }
    }

}
