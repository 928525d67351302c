/*
 * Code-behind for the paged order address list. A query calls the view model's Query on a
 * background task while a loading view is shown. The isQuerying flag drops any request made while
 * a query is still running, and the continuation clears the flag and closes the loader on the UI
 * thread. Loading, the query button and Enter in a text box start from page one with a cursor
 * reset. A page jump, returning from the order dialog and deleting an address reload the current
 * page without a reset. isResettingPageNumber keeps the page change made by QueryFirstPage from
 * also running the jump command.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PeltaLin.ExpressServiceManageModule.ViewModels;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using System.Threading.Tasks;

namespace PeltaLin.ExpressServiceManageModule.Views
{
    /// <summary>
    /// OrderAddressList.xaml 的交互逻辑
    /// </summary>
    public partial class OrderAddressList : WindowPage
    {
        /// <summary>
        /// 查询中
        /// </summary>
        bool isQuerying = false;

        /// <summary>
        /// 正在重设页码
        /// </summary>
        bool isResettingPageNumber = false;

        public OrderAddressList()
        {
            // Ignores null or non-numeric page values. It also skips calls made while
            // QueryFirstPage is setting the page to 1, because QueryFirstPage queries page one
            // itself right after.
            this.PageJumpCommand = new ActionCommand(obj =>
            {
                if (obj == null)
                    return;

                int val;
                if (!int.TryParse(obj.ToString(), out val))
                    return;

                if (!isResettingPageNumber)
                    QueryPage(val, false);
            });

            InitializeComponent();
            this.Loaded += new RoutedEventHandler(OrderAddressList_Loaded);
        }

        public IViewCommand PageJumpCommand { get; private set; }

        void OrderAddressList_Loaded(object sender, RoutedEventArgs e)
        {
            QueryFirstPage();
        }

        /// <summary>
        /// Both date handlers open a day picker with the year range built by
        /// CreateBeforeAndAfterYear(10), and write a value back only when one was chosen.
        /// </summary>
        private void SelectDate1Click(object sender, MouseButtonEventArgs e)
        {
            var dtptb = sender as DateTimePickerTextBox;
            var val = SelectDateTimeService.SelectDay(dtptb.DateTime, DateTimeRange.Year.CreateBeforeAndAfterYear(10),
                DateTimeRange.Month.All, null, Window.GetWindow(this), "Theme.DateTimePickerWindow.SelectDayStyle1");

            if (val != null)
            {
                dtptb.DateTime = val;
            }
        }

        private void SelectDate2Click(object sender, MouseButtonEventArgs e)
        {
            var dtptb = sender as DateTimePickerTextBox;
            var val = SelectDateTimeService.SelectDay(dtptb.DateTime, DateTimeRange.Year.CreateBeforeAndAfterYear(10),
                DateTimeRange.Month.All, null, Window.GetWindow(this), "Theme.DateTimePickerWindow.SelectDayStyle1");

            if (val != null)
            {
                dtptb.DateTime = val;
            }
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            QueryFirstPage();
        }

        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="pageNumber">页码，小于等于 0 时不查询</param>
        /// <param name="resetCursor">是否重设查询游标</param>
        void QueryPage(int pageNumber, bool resetCursor)
        {
            // Page numbers of zero or less are ignored, and so is any call made while a query is
            // running, so repeated clicks cannot start overlapping queries.
            if (pageNumber <= 0)
                return;

            if (this.isQuerying)
                return;

            var vm = this.DataContext as OrderAddressListViewModel;
            if (vm == null)
                return;

            var taskId = LoadingView.Show(LocalizeExtensions.Localize("正在查询中..."));

            isQuerying = true;
            // The continuation runs whether Query completes or throws, so the loader is closed and
            // isQuerying is cleared in either case.
            Task.Factory.StartNew(() =>
            {
                vm.Query(pageNumber, resetCursor);
            }).ContinueWith((Task t) =>
            {
                this.Dispatcher.Invoke(() =>
                {
                    LoadingView.Close(taskId);
                    isQuerying = false;
                });
            });
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var grp = (sender as FrameworkElement)?.DataContext as OrderGroupViewModel;
            if (grp != null)
            {
                var orderAddresses = grp.Items.Select(o => o.OrderAddress).ToList();
                var window = new OrderView();
                window.DataContext = new OrderViewModel(grp.TicketSN, grp.UserId, orderAddresses);
                NavigationWindowService.ShowDialogWindow(window);

                // Reloads the current page, or page 1 when the control reports no page, so the
                // list shows the changes made in the order dialog.
                QueryPage(this.pageNumberControl.CurrentPageNumber > 0 ? this.pageNumberControl.CurrentPageNumber : 1, false);
            }
        }

        private void TextBoxEx_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                var txt = (UIElement)(sender as TextBoxEx);

                txt.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));

                txt.Focus();

                QueryFirstPage();
            }
        }
        private void btnDelAddress_Click(object sender, RoutedEventArgs e)
        {
            var bt = sender as Button;
            if (bt == null)
                return;

            var vm = bt.DataContext as OrderAddressItemViewModel;
            if (vm == null)
                return;

            var taskId = LoadingView.Show(LocalizeExtensions.Localize("正在删除中..."));

            // The reload runs in the continuation on the UI thread, after the delete finishes,
            // whether or not it succeeded.
            Task.Factory.StartNew(() =>
            {
                vm.DeleteAddress();
            }).ContinueWith((Task t) =>
            {
                this.Dispatcher.Invoke(() =>
                {
                    LoadingView.Close(taskId);

                    QueryPage(this.pageNumberControl.CurrentPageNumber > 0 ? this.pageNumberControl.CurrentPageNumber : 1, false);
                });
            });
        }

        private void PageSize_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skips changes made before the window loads, changes made during a query, and changes
            // where nothing was deselected, such as the first selection. A new page size triggers
            // a page-one query with a cursor reset only when the control is on page 1 or lower.
            if (!this.IsLoaded || this.isQuerying)
                return;

            if (e.RemovedItems.Count == 0)
                return;

            if (this.pageNumberControl.CurrentPageNumber <= 1)
                QueryPage(1, true);
        }

        /// <summary>
        /// 查询第一页
        /// </summary>
        void QueryFirstPage()
        {
            // 如果当前不是第一页，先把页码重设为 1
            if (this.pageNumberControl.CurrentPageNumber != 1)
            {
                // The finally block clears the flag even if setting the page throws, so later page
                // jumps are not blocked for good.
                try
                {
                    this.isResettingPageNumber = true;
                    this.pageNumberControl.CurrentPageNumber = 1;
                }
                finally
                {
                    this.isResettingPageNumber = false;
                }
            }

            QueryPage(1, true);
        }
    }
}
