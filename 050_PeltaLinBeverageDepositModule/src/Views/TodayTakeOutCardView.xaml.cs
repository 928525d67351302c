/*
 * Shows today's take-out list and refreshes it each time the card becomes visible. The
 * TodayTakeOutListViewModel is created lazily on the first visible change using ViewController,
 * which therefore has to be set before the card is first shown. Clicking an entry queries its
 * deposit orders on a background task and hands them to the entry on the UI thread. A loading
 * overlay covers the card while either operation runs.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using PeltaLin.BeverageDepositModule.ViewModels;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.BeverageDepositModule.Views
{
    /// <summary>
    /// TodayTakeOutCardView.xaml 的交互逻辑
    /// </summary>
    public partial class TodayTakeOutCardView : UserControl
    {
        public TodayTakeOutCardView()
        {
            InitializeComponent();
            this.IsVisibleChanged += TodayTakeOutListView_IsVisibleChanged;
        }

        //当关闭再打开时候调用
        private void TodayTakeOutListView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!IsVisible)
            {
                return;
            }
            // The view model is kept on panel after the first showing, so later showings only
            // reload it.
            var model = panel.DataContext as TodayTakeOutListViewModel;
            if (model == null)
            {
                panel.DataContext = model = new TodayTakeOutListViewModel(ViewController);
            }
            loading.Visibility = Visibility.Visible;
            loading.Description = "正在获取今日最新的取酒单...".Localize();
            // ContinueWith runs whether Reload succeeds or fails, so the overlay is hidden in both
            // cases; it goes back through the dispatcher because the continuation may run off the
            // UI thread.
            model.Reload().ContinueWith(t =>
            {
                Extensions.BeginInvoke(this.Dispatcher, () =>
                {
                    loading.Visibility = Visibility.Hidden;
                });
            });
        }
        public BeverageDepositModule.ViewModels.ViewController ViewController { get; internal set; }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;
            if (button == null)
            {
                return;
            }
            var ttData = button.DataContext as TodayTakeOutItem;
            if (ttData == null)
            {
                return;
            }
            loading.Visibility = Visibility.Visible;
            loading.Description = "正在获取酒水寄存单...".Localize();
            // The query runs off the UI thread, and every access to controls goes through the
            // dispatcher.
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                try
                {
                    string msg;
                    IEnumerable<BeverageDepositOrder> orders;
                    if (!ttData.QueryOrderDetails(out msg, out orders))
                    {
                        Extensions.Invoke(this.Dispatcher, () =>
                        {
                            // On failure an alert appears only when a message was returned.
                            if (!string.IsNullOrEmpty(msg))
                            {
                                IMessageController messageController = InstanceFactory.Current.GetInstance<IMessageController>();
                                messageController.SetOwner(this);
                                messageController.Alert(msg, null, null);
                            }
                        });
                        return;
                    }
                    Extensions.Invoke(this.Dispatcher, () =>
                    {
                        ttData.OnCheck(orders);
                    });
                }
                finally
                {
                    // The finally block hides the overlay on every path, including the early
                    // return after a failed query.
                    Extensions.BeginInvoke(this.Dispatcher, () =>
                    {
                        loading.Visibility = Visibility.Hidden;
                    });
                }
            });
        }

    }
}
