/*
 * Opens the module's dialog windows and runs cashier permission checks. OpenMainView must run
 * first, because it stores the navigation service whose CurrentWindow the other Open methods use
 * as the owner of their dialogs.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using PeltaLin.Domain.Events;

namespace Peltalin.ProductSeparableModule.ViewModels
{
    public class ViewController
    {
        /// <summary>
        /// The shared instance that the view models call through.
        /// </summary>
        public static ViewController Current { get; set; }
        INavigationWindowService navigationWindowService;
        internal void OpenMainView(ProductSeparableModuleArgs args)
        {
            NavigationWindowService.ShowDialogWindow(new ProductSeparablePage
            {
                DataContext = new ProductSeparableViewModel()
            }, args,out navigationWindowService);
        }

        internal void OpenNewSeparableView(long separateUid, Product p)
        {
            INavigationWindowService noneed;
            // The navigation service these dialogs return is discarded, so only the one from the
            // main view is kept.
            NavigationWindowService.ShowDialogWindow(new NewSeparablePage(new NewSeparableViewModel(separateUid, p)), navigationWindowService.CurrentWindow,out noneed);
        }
        internal void OpenQuerySeparableLogsView()
        {
            INavigationWindowService noneed;
            NavigationWindowService.ShowDialogWindow(new SeparableLogsPage(new SeparableLogsViewModel()), navigationWindowService.CurrentWindow, out noneed);
        }

        internal void OpenQuerySeparableDetailLogsView(SeparableLogsItemViewModel logsItemViewModel)
        {
            INavigationWindowService noneed;
            NavigationWindowService.ShowDialogWindow(new SeparableDetailLogsPage (new SeparableDetailLogsViewModel(logsItemViewModel)), navigationWindowService.CurrentWindow, out noneed);

        }

        /// <summary>
        /// Raises RequestCashierManagerEvent with enableChangeCashier passed as
        /// EnableUseCashierManagerAuth, then returns IsSuccessed as it stands on the args after the
        /// event has been raised.
        /// </summary>
        internal bool CashierAuthentication(bool enableChangeCashier, CashierAuthVerify cashierAuthKey)
        {
            var cashierAuthEventArgs = new RequestCashierManagerEventArgs()
            {
                CashierAuthVerify = cashierAuthKey,
                EnableUseCashierManagerAuth = enableChangeCashier
            };
            new RequestCashierManagerEvent().RaiseEvent(cashierAuthEventArgs);
            return cashierAuthEventArgs.IsSuccessed;
        }
    }
}
