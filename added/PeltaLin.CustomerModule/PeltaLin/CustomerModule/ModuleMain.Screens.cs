using System;
using System.Windows;
using PeltaLin.CustomerModule.CustomerAdd;
using PeltaLin.CustomerModule.CustomerAdd.Views;
using PeltaLin.CustomerModule.CustomerDetails.ViewModels.CustomerDetailPanel;
using PeltaLin.CustomerModule.CustomerDetails.Views;
using PeltaLin.CustomerModule.CustomerHistory;
using PeltaLin.CustomerModule.CustomerPrepaidCard;
using PeltaLin.CustomerModule.CustomerPrepaidCard.Views;
using PeltaLin.CustomerModule.CustomerRecharge;
using PeltaLin.CustomerModule.CustomerRecharge.ViewModels;
using PeltaLin.CustomerModule.CustomerRecharge.Views;
using PeltaLin.CustomerModule.CustomerSelector;
using PeltaLin.CustomerModule.CustomerSelector.Views;
using PeltaLin.CustomerModule.CustomerSelector.Views.CustomerPrepaidCard;
using PeltaLin.CustomerModule.ViewModels;
using PeltaLin.CustomerModule.Views;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.CustomerModule
{
    /// <summary>
    /// The module's screens as the requests open them (WPF; each returns when its window has closed): the window is
    /// owned by the request, takes the size and state the request asks for, and the screen's result is returned.
    /// </summary>
    public partial class ModuleMain
    {
        /// <summary>
        /// The member selector (SelectCustomerPage): the number given is searched when it opens; a member confirmed
        /// there, or added from it, goes to the answer. Without the requester's own way to add a member, the
        /// add-member form opens over the selector.
        /// </summary>
        private void ShowSelector(CustomerSelectorAnswer answer, string number, Action<string> gotoAddCustomer, bool requestAttached, IWindowOwnerService owner, Size? size, WindowState? state)
        {
            var viewModel = new CustomerEditViewModel(answer) { TraceId = CustomerModuleArgs.TraceId, RequestCustomerAttached = requestAttached };
            var page = new SelectCustomerPage { DefalutCustomerNumber = number };
            page.GotoAddCustomer = gotoAddCustomer ?? (keyword =>
            {
                var added = ShowAddCustomer(keyword, new BaseWindowOwner(page));
                var previous = answer.Customer;
                if (added != null && answer.ChangeCustomer(added, out _))
                {
                    answer.OnCustomerChanged(previous, added);
                }
            });
            page.SetPageData(viewModel);
            Place(page, owner, size, state);
            page.ShowDialog();
        }

        /// <summary>
        /// The loss report (SelectCustomerPage over CustomerLoseViewModel): a member is found and its card reported
        /// lost, or the report taken back, from its row.
        /// </summary>
        private bool ShowLoseSelector(RequestCustomerArgs args)
        {
            var page = new SelectCustomerPage();
            page.SetPageData(new CustomerLoseViewModel().CustomerEditViewModel);
            Place(page, args, args.OpenWindowSize, args.OpenWindowState);
            page.ShowDialog();
            return true;
        }

        /// <summary>
        /// The member check (ValidateCustomerPage): true when the member passed it.
        /// </summary>
        private bool ShowValidatePage(Customer customer, int validateType, IWindowOwnerService owner)
        {
            var viewModel = new CustomerValidateViewModel(customer, validateType);
            NavigationWindowService.ShowDialogWindow(new ValidateCustomerPage { DataContext = viewModel }, owner);
            return viewModel.IsSuccessful;
        }

        /// <summary>
        /// The member's balance moved to another member's card (RechargeCardToCardPage): true when it went through.
        /// </summary>
        private bool ShowCardToCard(Customer customer, IWindowOwnerService owner)
        {
            RechargeViewController.Current.Customer = customer;
            return NavigationWindowService.ShowDialogWindow(new RechargeCardToCardPage { DataContext = new RechargeCardToCardViewModel() }, owner) == true;
        }

        /// <summary>
        /// A prepaid card linked to the member (CustomerPrepaidCardBindPage): true when it was linked.
        /// </summary>
        private bool ShowPrepaidCardBind(Customer customer, IWindowOwnerService owner)
        {
            var page = new CustomerPrepaidCardBindPage { DataContext = new CustomerPrepaidCardBindViewModel(customer) };
            Place(page, owner, null, null);
            return page.ShowDialog() == true;
        }

        /// <summary>
        /// A prepaid card looked up to recharge (PrepaidCardRechargePage): true when the page ended confirmed.
        /// </summary>
        private bool ShowPrepaidCardRecharge(IWindowOwnerService owner)
        {
            return NavigationWindowService.ShowDialogWindow(new PrepaidCardRechargePage { DataContext = new PrepaidCardRechargeViewModel() }, owner) == true;
        }

        /// <summary>
        /// The member's balance details (CustomerBalanceDetailsPage): the recharges to its balance.
        /// </summary>
        private bool ShowBalanceDetails(Customer customer, IWindowOwnerService owner)
        {
            var history = new CustomerHistoryViewModel(customer);
            CustomerHistoryViewModel.Current = history;
            history.CustomerRechargeHistoryViewModel = new CustomerRechargeHistoryViewModel { IsRecharge = true };
            history.CustomerRechargeHistoryViewModel.Search();
            var page = new CustomerBalanceDetailsPage { DataContext = history.CustomerRechargeHistoryViewModel };
            Place(page, owner, null, null);
            page.ShowDialog();
            return true;
        }

        /// <summary>
        /// The member's history (CustomerRechargeHistoryView over CustomerHistoryViewModel, made Current for its lists):
        /// its sales, or its recharges.
        /// </summary>
        private bool ShowHistory(Customer customer, bool isRecharge, IWindowOwnerService owner, Size? size, WindowState? state)
        {
            var history = new CustomerHistoryViewModel(customer);
            CustomerHistoryViewModel.Current = history;
            history.CustomerRechargeHistoryViewModel = new CustomerRechargeHistoryViewModel();
            history.HistoryTicketsViewModel = new CustomerTicketHistoryViewModel();
            history.GiftPackageHistoryViewModel = new GiftPackageHistoryViewModel();
            if (isRecharge)
            {
                history.CustomerRechargeHistoryViewModel.IsRecharge = true;
                history.CustomerRechargeHistoryViewModel.Search();
            }
            else
            {
                history.HistoryTicketsViewModel.IsTicket = true;
            }
            var view = new CustomerRechargeHistoryView { DataContext = history };
            Place(view, owner, size, state);
            view.ShowDialog();
            return true;
        }

        /// <summary>
        /// The member's details (CustomerDetailView1 over CustomerPanelDetailsViewModel, with the till's cart for the
        /// pass products and coupons taken from it), in a window of its own.
        /// </summary>
        private bool ShowDetail(Customer customer, IWindowOwnerService owner)
        {
            var answer = new CustomerSelectorAnswer(customer, null);
            var viewModel = new CustomerPanelDetailsViewModel(answer, CustomerModuleArgs.TraceId);
            viewModel.Init(customer, CurrentShoppingcart());
            var window = new WindowEx
            {
                Content = new CustomerDetailView1 { DataContext = viewModel, SelectorActionHander = answer },
                SizeToContent = SizeToContent.WidthAndHeight,
                Title = LocalizeExtensions.Localize("会员详情", "PeltaLin.CustomerModule"),
            };
            Place(window, owner, null, null);
            window.ShowDialog();
            return true;
        }

        /// <summary>
        /// The program's cart (the cart of the store's trade), null when the program has none.
        /// </summary>
        private static IShoppingcart CurrentShoppingcart()
        {
            try
            {
                return PosTouch._Model.ShoppingcartInstance.GetShoppingcartInstance(PosClientContext.IndustryVersion, PosClientContext.SecondIndustryVersion);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The recharge screen (RechargePage over RechargeViewModel; its pay pages open over its window): true when a
        /// recharge was paid there.
        /// </summary>
        private bool ShowRecharge(Customer customer, IWindowOwnerService owner)
        {
            var viewModel = new RechargeViewModel(customer);
            var page = new RechargePage(DataReportServicesFactory.DataReportService.SafeGetTickCount()) { DataContext = viewModel };
            page.Loaded += (s, e) => RechargeViewController.Current.NavigationWindowService = page.NavigationWindowService;
            NavigationWindowService.ShowDialogWindow(page, owner);
            return viewModel.IsRecharged;
        }

        /// <summary>
        /// The add-member form (AddCustomerForNumberWindow, the number or text searched filled in): the member the
        /// store added, null when none was.
        /// </summary>
        private Customer ShowAddCustomer(string keyword, IWindowOwnerService owner)
        {
            var viewModel = new AddCustomerViewModel(keyword);
            NavigationWindowService.ShowDialogWindow(new AddCustomerForNumberWindow(viewModel), owner);
            return viewModel.CurrentCustomer;
        }

        /// <summary>
        /// The member's privilege cards (CustomerPrivilegeCardWindow over CustomerPrivilegeCardViewModel): true when
        /// one was used on the sale (the window closes confirmed).
        /// </summary>
        private bool ShowPrivilegeCards(Customer customer, IWindowOwnerService owner, Size? size, WindowState? state)
        {
            var viewModel = new CustomerPrivilegeCardViewModel(customer);
            viewModel.Refresh();
            return NavigationWindowService.ShowDialogWindow(new CustomerPrivilegeCardWindow { DataContext = viewModel }, w => Place(w, owner, size, state)) == true;
        }

        /// <summary>
        /// The window over the request's owner, in the size and state asked for (its own when none is).
        /// </summary>
        private static void Place(Window window, IWindowOwnerService owner, Size? size, WindowState? state)
        {
            window.SetOwner(owner);
            if (size.HasValue)
            {
                window.Width = size.Value.Width;
                window.Height = size.Value.Height;
            }
            if (state.HasValue)
            {
                window.WindowState = state.Value;
            }
        }
    }
}
