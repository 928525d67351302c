/*
 * Code-behind for a cashier authorization window with three routes: a cashier logs in with number
 * and password, the user opens the head-office site, or a my-store request is sent and then
 * polled. It keeps the view model from the DataContext, picks the starting tab from a stored
 * setting, and saves the tab the user chooses afterwards. In joint approval mode the cashier tab
 * is hidden and a direct request is sent as soon as the request panel appears. A half-second
 * DispatcherTimer updates the send button's label, stops once the request expires, and queries the
 * result in the background until it succeeds, which closes the window.
 */
using PeltaLin.CashierManagerModule.ViewModels;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.Converters;
using System;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using PeltaLin.UIKit;
using System.Threading.Tasks;
using PeltaLin.UIKit.Controls;
using PeltaLin.Core;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;

namespace PeltaLin.CashierManagerModule.Views
{
    /// <summary>
    /// CashierAuthorityView.xaml 的交互逻辑
    /// </summary>
    public partial class CashierAuthorityView : WindowPage
    {
        /// <summary>
        /// Filled lazily by the ViewModel property from DataContext, so the LoginCommand call in
        /// LoginClick relies on ViewModel having been read first.
        /// </summary>
        CashierAuthorityViewModel _viewModel = null;

        /// <summary>
        /// Counts background result queries in flight; a new query starts only while it is 0, so
        /// queries never overlap.
        /// </summary>
        int running = 0;
        /// <summary>
        /// Local time before which no new result query is sent; starts at DateTime.MinValue, so the
        /// first tick may query at once.
        /// </summary>
        DateTime nextQueryTime;
        DispatcherTimer authTimer;

        public CashierAuthorityView()
        {
            InitializeComponent();
            authTimer = new DispatcherTimer();
            // Ticks every 500 ms, but each result query also pushes nextQueryTime 2 s ahead, so
            // the server is asked at most every 2 s.
            authTimer.Interval = TimeSpan.FromMilliseconds(500);
            authTimer.Tick += AuthTimer_Tick;
            this.Loaded += new RoutedEventHandler(CashierAuthorityView_Loaded);
        }


        void CashierAuthorityView_Loaded(object sender, RoutedEventArgs e)
        {
            // Joint approval mode shows only the request tab, hides the send button and shows the
            // view model's waiting text instead.
            if (this.ViewModel.IsJointApprovalMode)
            {
                this.cashierAuthTab1.Visibility = Visibility.Collapsed;
                this.myStoreAuthTab.Header = "授权".Localize();
                this.btnSendAuth.Visibility = Visibility.Collapsed;
                this.sendAuthNotice.Text = this.ViewModel.JointApprovalWaitingMessage;
                this.tabControl.SelectedIndex = 1;
                this.ViewModel.MessageController.SetOwner(this);
            }
            else
            {
                var setting = InstanceFactory.Current.GetInstance<ISystemSettingRepository>().GetValue(SystemSettingKey.CashierAuthorityViewMode, "0");
                // Stored tab index: "0" opens the cashier tab and "1" the my-store tab; any other
                // value keeps the XAML default.
                switch (setting)
                {
                    case "0": this.tabControl.SelectedIndex = 0; break;
                    case "1": this.tabControl.SelectedIndex = 1; break;
                }

                this.ViewModel.MessageController.SetOwner(this);
            }
        }


        private void AuthTimer_Tick(object sender, EventArgs e)
        {
            // The timer stops as soon as the view is hidden, so no polling goes on behind a closed
            // or switched view.
            if (!this.IsVisible)
            {
                authTimer.Stop();
                return;
            }
            // status
            if (ViewModel.DirectSent && !ViewModel.Expired)
            {
                StringTimeSpanFormatConverter converter = new StringTimeSpanFormatConverter();
                // Shows how long ago the request was sent, measured from the UTC RequestDate and
                // formatted by the converter with the localized pattern.
                btnSendAuth.Content = converter.Convert(DateTime.UtcNow - ViewModel.RequestDate, typeof(string), "{0:local}前已发送请求".Localize(), System.Globalization.CultureInfo.CurrentUICulture);
            }
            else
            {
                if (ViewModel.Expired)
                {
                    // After expiry the user may send a new request.
                    btnSendAuth.IsEnabled = true;
                }
                btnSendAuth.Content = "发送授权请求".Localize();
            }
            // 已过期
            if (ViewModel.ExpiryDate < DateTime.UtcNow)
            {
                ViewModel.Expired = true;
                btnSendAuth.IsEnabled = true;
                btnSendAuth.Content = "发送授权请求".Localize();
                authTimer.Stop();
                return;
            }
            // result
            if (nextQueryTime < DateTime.Now && running == 0)
            {
                nextQueryTime = DateTime.Now.AddSeconds(2);
                Interlocked.Increment(ref running);
                Task.Factory.StartNew(() =>
                {
                    try
                    {
                        // Runs on a worker thread; only a true result stops the timer and closes
                        // the window, which must happen on the UI thread.
                        if (ViewModel.QueryAuthResult())
                        {
                            this.Dispatcher.Invoke(() =>
                            {
                                authTimer.Stop();
                                this.CloseWindow();
                            });
                            return;
                        }
                    }
                    finally
                    {
                        // Released in finally so a failed or throwing query does not block later
                        // queries.
                        Interlocked.Decrement(ref running);
                    }
                });
            }
        }

        public bool IsKeyboardEnabled
        {
            get
            {
                var settingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
                // Only the exact value "1" turns the keyboard on; a missing setting defaults to ""
                // and reads as false.
                return settingRepository.GetValue(SystemSettingKey.IsKeyboard, "") == "1";
            }
        }

        #region 总店授权

        private void GotoClick(object sender, MouseButtonEventArgs e)
        {
            ViewModel.OpenMainSiteForAuthSettingCommand.Execute(null);
        }

        protected override void OnLoaded()
        {
            // Gives the view model a handle on the hosting window while loaded; it is cleared on
            // unload.
            ViewModel.Owner = new BaseWindowOwner(this.CurrentWindow);
        }

        protected override void OnUnloaded()
        {
            ViewModel.Owner = null;
        }

        #endregion

        #region 收银员授权

        private void LoginClick(object sender, RoutedEventArgs e)
        {
            // The number is trimmed but the password is passed as typed; the window closes only if
            // the command set an AuthResult.
            ViewModel.CashierNumber = txtCashierNo.Text.Trim();
            ViewModel.Password = pwd.Password;
            _viewModel.LoginCommand.Execute(null);
            if (_viewModel.AuthResult != null)
                this.CloseWindow();
        }

        CashierAuthorityViewModel ViewModel
        {
            get
            {
                if (_viewModel == null)
                    _viewModel = this.DataContext as CashierAuthorityViewModel;
                return _viewModel;
            }
        }

        private void pwd_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                LoginClick(btnLogin, e);
                e.Handled = true;
            }
        }

        private void AccountTextBoxPressEnter(object sender, EventArgs e)
        {
            // Handles a scanned "number:password" code, e.g. "1001:abc" logs in as 1001 with
            // password abc.
            TextBoxEx txt = sender as TextBoxEx;
            string code = txt.Text;
            if (string.IsNullOrEmpty(code))
                return;
            var split = code.Split(new string[] { ":" }, StringSplitOptions.RemoveEmptyEntries);
            // Empty parts are dropped, so "1001", "1001:" and "1001:a:b" all fail this check and
            // just move focus to the password box.
            if (split.Length != 2)
            {
                pwd.Focus();
                return;
            }
            try
            {
                string num = split[0];
                string pwd = split[1];
                ViewModel.CashierNumber = num;
                ViewModel.Password = pwd;
                ViewModel.LoginCommand.Execute(null);
                if (ViewModel.AuthResult != null)
                    this.CloseWindow();
            }
            finally
            {
                // Clears the scanned text whether the login succeeded, failed or threw.
                txt.Text = string.Empty;
            }
        }

        #endregion

        #region 我的店铺授权

        private void StackPanel_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Showing the request panel creates or sends a request; hiding it stops the timer in
            // every case.
            if (panel.IsVisible)// 二维码界面
                InitAuthCode();
            else//账号界面
            {
                // Also asks the view model to stop an outstanding request unless it came through
                // the my-store app flow.
                if (!ViewModel.FormMyStoreAppAuth
                   && ViewModel.RequestDate != null)
                {
                    ViewModel.StopAuth();
                    authTimer.Stop();
                    return;
                }
            }
            authTimer.Stop();
        }

        private void InitAuthCode()
        {
            // Both buttons stay disabled until the request task finishes, so a second request
            // cannot start meanwhile.
            var id = this.LoadingView.Show("正在发送鉴权请求，请稍等...");

            this.btnSendAuth.IsEnabled = false;
            this.btnRefresh.IsEnabled = false;

            var task = this.ViewModel.IsJointApprovalMode ? this.ViewModel.DirectSend() : this.ViewModel.InitAuthCode();
            // The continuation runs off the UI thread, so every control change goes through
            // Dispatcher.Invoke.
            task.ContinueWith(t =>
            {
                // A fault, a cancellation and a false result are all treated as failure: buttons
                // are re-enabled and no polling runs.
                if (t.IsFaulted || t.IsCanceled || !t.Result)
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        // If the view was hidden meanwhile, nothing is changed.
                        if (!this.IsVisible)
                        {
                            return;
                        }
                        this.LoadingView.Close(id);
                        this.btnRefresh.IsEnabled = true;
                        this.btnSendAuth.IsEnabled = true;
                        this.authTimer.Stop();
                    });

                    return;
                }
                this.Dispatcher.Invoke(() =>
                {
                    if (!this.IsVisible)
                    {
                        return;
                    }
                    this.LoadingView.Close(id);
                    this.btnRefresh.IsEnabled = true;
                    // Once a request has been sent directly, sending again stays disabled; Stop
                    // then Start restarts the 500 ms interval.
                    this.btnSendAuth.IsEnabled = !this.ViewModel.DirectSent;
                    this.authTimer.Stop();
                    this.authTimer.Start();
                });
            });
        }

        private void SendAuthClick(object sender, RoutedEventArgs e)
        {
            this.btnSendAuth.IsEnabled = false;
            this.btnRefresh.IsEnabled = false;
            var id = this.LoadingView.Show("正在发送鉴权请求，请稍等...");
            // Like InitAuthCode but always sends directly; on failure the timer is left as it was.
            this.ViewModel.DirectSend().ContinueWith(t =>
            {
                if (t.IsFaulted || t.IsCanceled || !t.Result)
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        if (!this.IsVisible)
                        {
                            return;
                        }
                        this.LoadingView.Close(id);
                        this.btnRefresh.IsEnabled = true;
                        this.btnSendAuth.IsEnabled = true;
                    });

                    return;
                }
                this.Dispatcher.Invoke(() =>
                {
                    if (!this.IsVisible)
                    {
                        return;
                    }
                    this.LoadingView.Close(id);
                    this.btnRefresh.IsEnabled = true;
                    this.btnSendAuth.IsEnabled = !this.ViewModel.DirectSent;
                    this.authTimer.Stop();
                    this.authTimer.Start();
                });
            });
        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            InitAuthCode();
        }

        #endregion

        private void cashierInputPanel_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Runs on each visibility change, both when the panel is shown and when it is hidden.
            txtCashierNo.Focus();
        }

        private void tabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Saves the chosen tab only after the view is loaded and never in joint approval mode,
            // whose forced tab must not overwrite the stored choice.
            if (this.IsLoaded && !this.ViewModel.IsJointApprovalMode)
            {
                InstanceFactory.Current.GetInstance<ISystemSettingRepository>().Set(
                    SystemSettingKey.CashierAuthorityViewMode, tabControl.SelectedIndex.ToString(), "");
            }
        }
    }
}
