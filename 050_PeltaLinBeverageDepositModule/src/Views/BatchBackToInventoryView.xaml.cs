/*
 * Code-behind for the batch return list. Loading the page, the search button, the Enter key and a
 * successful batch return all rerun the first-page search. Scrolling the grid to its bottom
 * fetches the next page. Searches run on worker tasks behind a loading overlay that is hidden
 * through the Dispatcher. The overlay's visibility also acts as a busy flag, which stops the
 * scroll handler from starting a second fetch. The header check box sets IsCheck on every loaded
 * row, a date picker sets the expiration filter, and a separate button runs the batch confirm with
 * IsPreprint set only for that call.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using PeltaLin.BeverageDepositModule.ViewModels;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.BeverageDepositModule.Views
{
    /// <summary>
    /// BatchBackToInventoryView.xaml 的交互逻辑
    /// </summary>
    public partial class BatchBackToInventoryView : WindowPage
    {
        /// <summary>
        /// btnBatchBack_Click dereferences this controller, so it must be assigned before that
        /// button can be pressed.
        /// </summary>
        public ViewController ViewController { get; internal set; }

        public BatchBackToInventoryView()
        {
            InitializeComponent();
        }

        protected override void OnLoaded()
        {
            DoSearch();
            base.OnLoaded();
        }

        /// <summary>
        /// Found on the first vertical scroll by walking the grid's visual tree, then reused for
        /// every later scroll event.
        /// </summary>
        ScrollViewer scrollViewer;
        private void btnBatchBack_Click(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as BatchBackToInventoryViewModel;
            if (vm != null)
            {
                // The list is searched again only when the result is exactly true; false or null
                // leaves it unchanged.
                var result = ViewController.OnBatchBackPrice(vm);
                if (result == true)
                {
                    DoSearch();
                }
            }
        }

        private void btnData_MouseDown(object sender, MouseButtonEventArgs e)
        {
            var vm = this.DataContext as BatchBackToInventoryViewModel;
            if (vm != null)
            {
                // The picker opens at today's date with ten years on either side and all months; a
                // null result leaves ExpirationTime as it was.
                var expiration_time = SelectDateTimeService.SelectDay(DateTime.Now, DateTimeRange.Year.CreateBeforeAndAfterYear(10), DateTimeRange.Month.All, null, Window.GetWindow(this), "Theme.DateTimePickerWindow.SelectDayStyle1");
                if (expiration_time != null)
                {
                    vm.ExpirationTime = expiration_time.Value;
                }
            }
        }

        private void TitleBar_Back(object sender, RoutedEventArgs e)
        {
            CloseWindow();
        }

        private void DataGrid_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            var vm = this.DataContext as BatchBackToInventoryViewModel;
            // No paging while a search is still showing the overlay or once the view model reports
            // the last page.
            if (vm == null || loading.IsVisible || vm.IsLast)
                return;
            // Scroll events with no vertical movement, such as those raised when rows are added,
            // do not trigger paging.
            if (e.VerticalChange != 0)
            {
                scrollViewer = scrollViewer ?? GetScrollViewer(sender as DataGrid);
                // The bottom is reached when offset plus viewport equals extent; for example,
                // offset 600 plus viewport 400 equals extent 1000.
                if (scrollViewer.VerticalOffset + scrollViewer.ViewportHeight == scrollViewer.ExtentHeight)
                {
                    // PageIndex is advanced on the UI thread before the task starts, and the
                    // search reads that new value.
                    vm.PageIndex++;
                    loading.Visibility = Visibility.Visible;
                    Task.Factory.StartNew(() =>
                    {
                        vm.Search(vm.PageIndex, vm.PageSize);
                        this.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            loading.Visibility = Visibility.Hidden;
                        }));
                    });
                }
            }
        }

        /// <summary>
        /// Depth-first search that returns the first ScrollViewer found; the loop condition stops
        /// once one is found, and null is returned when none is found or the element is null.
        /// </summary>
        private ScrollViewer GetScrollViewer(UIElement element)
        {
            if (element == null)
                return null;
            ScrollViewer sv = null;
            for (int index = 0; index < VisualTreeHelper.GetChildrenCount(element) && sv == null; index++)
            {
                if (VisualTreeHelper.GetChild(element, index) is ScrollViewer)
                    sv = (ScrollViewer)VisualTreeHelper.GetChild(element, index);
                else
                    sv = GetScrollViewer(VisualTreeHelper.GetChild(element, index) as UIElement);
            }
            return sv;
        }

        private void DoSearch()
        {
            var vm = this.DataContext as BatchBackToInventoryViewModel;
            if (vm == null)
                return;
            loading.Visibility = Visibility.Visible;
            Task.Factory.StartNew(() =>
            {
                // Resetting to page 1 makes the next scroll fetch continue from page 2 of the new
                // results.
                vm.PageIndex = 1;
                vm.Search(1, vm.PageSize);
                this.Dispatcher.BeginInvoke((Action)(() =>
                {
                    loading.Visibility = Visibility.Hidden;
                }));
            });
        }

        private void btnData_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
                DoSearch();
        }

        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            DoSearch();
        }

        private void ckHeader_Unchecked(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as BatchBackToInventoryViewModel;
            // An empty or missing list leaves nothing to toggle; the unchecked handler below uses
            // the same guard.
            if (vm == null || vm.Items == null || vm.Items.Any() == false)
                return;
            foreach (var a in vm.Items)
            {
                a.IsCheck = false;
            }
        }

        private void ckHeader_Checked(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as BatchBackToInventoryViewModel;
            if (vm == null || vm.Items == null || vm.Items.Any() == false)
                return;
            foreach (var a in vm.Items)
            {
                a.IsCheck = true;
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as BatchBackToInventoryViewModel;
            if (vm != null)
            {
                // IsPreprint is true only for the duration of this confirm call and is then
                // cleared, so a later real confirm runs without it.
                vm.IsPreprint = true;

                string msg;
                vm.OnBatchTackToBackConfirm(out msg);
                vm.IsPreprint = false;
            }
        }
    }
}
