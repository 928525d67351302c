using PeltaLin.Core;
using PeltaLin.CustomerModule.CustomerRecharge.ViewModels;
using PeltaLin.CustomerModule.CustomerRecharge.Views;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.CustomerModule.CustomerRecharge
{
    /// <summary>
    /// The state the member recharge screens share (held in no part; written from its callers: the pay view models,
    /// the recharge items, the recharge pages and PrinterServices): the member being recharged, the amount of the
    /// order waiting for the recharge (intelligent recharge), the recharge window, and the messages, cashier checks
    /// and child pages the screens open over that window. One controller serves the till (Current).
    /// </summary>
    public class RechargeViewController
    {
        private static RechargeViewController current;

        public static RechargeViewController Current
        {
            get { return current ?? (current = new RechargeViewController()); }
        }

        /// <summary>The member being recharged (null when none is chosen).</summary>
        public Customer Customer { get; set; }

        /// <summary>The amount of the order the recharge is to cover (intelligent recharge), 0 when none.</summary>
        public decimal OrderAmount { get; set; }

        /// <summary>The recharge window's navigation (set by the recharge page when it opens).</summary>
        public INavigationWindowService NavigationWindowService { get; set; }

        /// <summary>Shows a message over the recharge window.</summary>
        public void MessageShow(string msg, string caption = null, string buttonText = null, string styleKey = null)
        {
            var messageController = InstanceFactory.Current.GetInstance<IMessageController>();
            if (NavigationWindowService?.CurrentWindow != null)
            {
                messageController.SetOwner(NavigationWindowService.CurrentWindow);
            }
            messageController.Alert(msg, caption, buttonText, styleKey);
        }

        /// <summary>
        /// Asks the cashier manager module whether the cashier holds the right (RequestCashierManagerEvent, as the
        /// member's other screens ask); enableChangeCashier lets another cashier authorise it.
        /// </summary>
        public bool CashierAuthentication(bool enableChangeCashier, CashierAuthVerify cashierAuthKey)
        {
            var args = new RequestCashierManagerEventArgs
            {
                CashierAuthVerify = cashierAuthKey,
                EnableUseCashierManagerAuth = enableChangeCashier
            };
            new RequestCashierManagerEvent().RaiseEvent(args);
            return args.IsSuccessed;
        }

        /// <summary>Shows a recharge item's details (RechargeDetailPage); true when the cashier confirms them.</summary>
        public bool? OpenRechargeDetailPage(RechargeDetailViewModel viewModel)
        {
            return OpenChildPage(new RechargeDetailPage { DataContext = viewModel });
        }

        /// <summary>Opens the pay page of a recharge item (RechargePayPage); true when it was paid.</summary>
        public bool? OpenRechargePayPage(BasePayViewModel viewModel)
        {
            return OpenChildPage(new RechargePayPage { DataContext = viewModel });
        }

        /// <summary>Opens a page as a child window of the recharge window; its dialog result.</summary>
        public bool? OpenChildPage(WindowPage page)
        {
            return NavigationWindowService?.ShowChildWindow(page, true);
        }
    }
}
