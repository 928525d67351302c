/*
 * Code-behind for the member recharge page. In retail builds, construction registers an F2
 * shortcut that starts the view model's recharge payment, but only while the recharge button can
 * be clicked. On load, the page reports the ticks elapsed since the beginTime given to the
 * constructor. The customer button raises a customer-selection request owned by this window and
 * passes the DataContext as the selection handler.
 */
using System.Windows;
using System.Windows.Input;
using PeltaLin.CustomerModule.CustomerRecharge.ViewModels;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.ShortcutKey;
using PeltaLin.UIKit;
using PeltaLin.Core;
using PeltaLin.Domain.Services;

namespace PeltaLin.CustomerModule.CustomerRecharge.Views
{
    /// <summary>
    /// RechargePage.xaml 的交互逻辑
    /// </summary>
    public partial class RechargePage : WindowPage
    {
        private readonly IMessageController messageController;
        /// <summary>
        /// This is the tick count supplied by the opener. It stays zero with the parameterless
        /// constructor, so the report then carries the raw current tick count.
        /// </summary>
        private ulong beginTime;
        public RechargePage()
        {
            InitializeComponent();
            messageController = InstanceFactory.Current.GetInstance<IMessageController>();
            RegisterShortcutKey();
        }

        public RechargePage(ulong beginTime)
        {
            InitializeComponent();
            this.beginTime = beginTime;
            messageController = InstanceFactory.Current.GetInstance<IMessageController>();
            RegisterShortcutKey();
        }
        protected override void OnLoaded()
        {
            // Reports the time from beginTime to page load under Customer_Member_Recharge. For
            // example, beginTime 1000 and a current tick of 1350 report 350.
            DataReportServicesFactory.DataReportService.ReportValue(DataReportKey.Customer_Member_Recharge, (long)(DataReportServicesFactory.DataReportService.SafeGetTickCount() - beginTime));
        }

        private void TitleBar_Back(object sender, RoutedEventArgs e)
        {
            CloseWindow();
        }

        private void RegisterShortcutKey()
        {


            // 注册快捷键   f2 代表充值
            if (PosClientContext.IndustryVersion == IndustryVersion.Retail)
            {

                // The shortcut is added when the control loads, and its removal is scheduled for
                // unload inside that same callback, so the F2 preview handler is attached only
                // while the page is loaded.
                this.ExecuteOneTimeTaskOnControlLoaded(() =>
                {
                    var rechargeShortcutKey = new ShortcutKeyInfo(new KeyGesture(Key.F2), RechargeCustomerByShortcut);
                    this.AddShortcutKeyPreview(rechargeShortcutKey);

                    this.ExecuteOneTimeTaskOnControlUnloaded(() =>
                    {
                        this.RemoveShortcutKeyPreview(rechargeShortcutKey);
                    });
                });
            }
        }

        private void RechargeCustomerByShortcut()
        {
            // Mirrors the button state, so F2 does nothing when the recharge button is hidden or
            // disabled.
            if (!this.btnRecharge.IsVisible || !this.btnRecharge.IsEnabled)
            {
                return;
            }
            var viewModel = DataContext as RechargeViewModel;
            if (viewModel == null)
            {
                return;
            }
            // F2 calls DoRechargePay directly, the same action the recharge button triggers,
            // without going through the button's click.
            viewModel.DoRechargePay();
        }

        private void btnCustomer_Click(object sender, RoutedEventArgs e)
        {
            
            var e2 = new RequestCustomerEvent();
            var args = new RequestCustomerArgs();
            args.OwnerWindow = this.CurrentWindow;
            args.SelectorStyle = CustomerOperationType.RechargeSelect;
            // If the DataContext does not implement ICustomerSelectorActionHander, the handler
            // passed is null.
            args.CustomerSelectorActionHander = DataContext as ICustomerSelectorActionHander;
            e2.RaiseEvent(args);
        
        }
    }
}
