/*
 * Opens the module's dialog windows and runs cashier permission checks. OpenMainView must run
 * first: it stores the navigation service whose CurrentWindow each other Open method uses as the
 * owner of its dialog. CashierAuthentication raises a RequestCashierManagerEvent and returns
 * whatever IsSuccessed holds on the event args afterwards.
 */
using PeltaLin.UIKit.Controls;
using System.Windows;
using PeltaLin.UIKit;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;

namespace Peltalin.ProductSeparableModule.ViewModels
{
    public class ViewController
    {
        public static ViewController Current
        {
            get;
            set;
        }

        /// <summary>
        /// Set by OpenMainView. The other Open methods read it, so calling any of them earlier
        /// dereferences null.
        /// </summary>
        private INavigationWindowService navigationWindowService;

        internal void OpenMainView(ProductSeparableModuleArgs args)
        {
            NavigationWindowService.ShowDialogWindow(new ProductSeparablePage() {DataContext = new ProductSeparableViewModel()}, args, out this.navigationWindowService);
        }

        internal void OpenNewSeparableView(long  separateUid, Product p)
        {
            INavigationWindowService window;
            NavigationWindowService.ShowDialogWindow(new NewSeparablePage(new NewSeparableViewModel(separateUid, p)), this.navigationWindowService.CurrentWindow, out window);
        }

        internal void OpenQuerySeparableLogsView()
        {
            INavigationWindowService window;
            NavigationWindowService.ShowDialogWindow(new SeparableLogsPage(new SeparableLogsViewModel()), this.navigationWindowService.CurrentWindow, out window);
        }

        internal void OpenQuerySeparableDetailLogsView(SeparableLogsItemViewModel logsItemViewModel)
        {
            INavigationWindowService window;
            NavigationWindowService.ShowDialogWindow(new SeparableDetailLogsPage(new SeparableDetailLogsViewModel(logsItemViewModel)), this.navigationWindowService.CurrentWindow, out window);
        }

        /// <summary>
        /// enableChangeCashier goes out as EnableUseCashierManagerAuth on the event args.
        /// </summary>
        internal bool CashierAuthentication(bool enableChangeCashier, PeltaLin.Domain.Objects.CashierAuthVerify cashierAuthKey)
        {
            var arg = new RequestCashierManagerEventArgs()
            {
                CashierAuthVerify=cashierAuthKey,
                EnableUseCashierManagerAuth=enableChangeCashier
            };
            new RequestCashierManagerEvent().RaiseEvent(arg);
            return arg.IsSuccessed;
        }
    }
}
