/*
 * Runs the module's list window on SearchOrderListViewModel, which searches in either order or
 * request mode. Searches and page loads run off the UI thread; the loading overlay is shown while
 * they run and hidden through the dispatcher when they finish, and it also blocks scroll paging
 * while visible. Batch back to stock goes to the shared ViewController, then both lists are
 * reloaded.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PeltaLin.BeverageDepositModule.ViewModels;
using PeltaLin.Core;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.BeverageDepositModule.Views
{
    /// <summary>
    /// The module's main window: today's pickups on the left (TodayTakeOutCardView), the deposit
    /// orders (or the deposit requests) found by a keyword on the right, a page more as the list
    /// is scrolled to its end; new deposit (or request) and batch back to stock above. Held in no
    /// part; written from its caller (the view controller).
    /// </summary>
    public partial class OrderListPage : WindowPage
    {
        private readonly ViewController viewController;

        public OrderListPage(ViewController viewController)
        {
            InitializeComponent();
            this.viewController = viewController;
            // The list and the today card use the same controller the page was given.
            ViewModel = new SearchOrderListViewModel(viewController);
            DataContext = ViewModel;
            todayTakeOut.ViewController = viewController;
        }

        public SearchOrderListViewModel ViewModel { get; private set; }

        protected override void OnLoaded()
        {
            // Searches the current mode once when the window opens.
            Search();
            txtKeyword.Focus();
            base.OnLoaded();
        }

        private void Search()
        {
            string error;
            // In request mode the date range is checked first; an invalid range is alerted and
            // nothing is searched.
            if (ViewModel.IsRequestOrderMode && !ViewModel.TryValidateRequestSearchDateRange(out error))
            {
                var messageController = InstanceFactory.Current.GetInstance<IMessageController>();
                messageController.SetOwner(this);
                messageController.Alert(error);
                return;
            }
            // Read on the UI thread before the task starts, since the task cannot touch the text
            // box.
            var keyword = txtKeyword.Text?.Trim();
            loading.Visibility = Visibility.Visible;
            // ContinueWith runs whether the search succeeds or throws, so the overlay is always
            // hidden.
            Task.Factory.StartNew(() => ViewModel.SearchCurrentMode(keyword)).ContinueWith(t =>
            {
                Extensions.BeginInvoke(Dispatcher, () => loading.Visibility = Visibility.Hidden);
            });
        }

        private void SearchClick(object sender, RoutedEventArgs e)
        {
            Search();
        }

        private void KeywordKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                Search();
            }
        }

        private void BatchBackClick(object sender, RoutedEventArgs e)
        {
            viewController.OnBatchBackToInventory();
            // Runs on the UI thread after the batch action returns, reloading both modes.
            ViewModel.RefreshAllModes();
        }

        private void DepositScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Only a downward scroll with no load in progress may fetch, so a visible overlay
            // prevents fetching the same page twice.
            if (e.VerticalChange <= 0 || loading.IsVisible)
            {
                return;
            }
            // Within one unit of the end counts as the end. For example, offset 900 with viewport
            // 100 and extent 1001 gives 1000 ≥ 1000.
            if (depositScroll.VerticalOffset + depositScroll.ViewportHeight >= depositScroll.ExtentHeight - 1)
            {
                loading.Visibility = Visibility.Visible;
                Task.Factory.StartNew(() => ViewModel.SearchNextPage()).ContinueWith(t =>
                {
                    Extensions.BeginInvoke(Dispatcher, () => loading.Visibility = Visibility.Hidden);
                });
            }
        }

        private void BackClick(object sender, RoutedEventArgs e)
        {
            CloseWindow();
        }
    }
}
