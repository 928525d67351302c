/*
 * Shows an account header with a company name and a cashier label, both filled once on load. A
 * clock text is refreshed every second by a dispatcher timer that runs only while the control is
 * visible. A service-info view model serves as data context and is loaded on a background task.
 * The button forwards to that view model's recharge call.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.SystemModule.SystemInfo.ViewModels;
using System;
using System.Windows.Controls;
using System.Windows.Threading;

namespace PeltaLin.SystemModule.SystemInfo.Views
{
    public partial class AccountSystemInfo : UserControl
    {
        DispatcherTimer dispatcherTimer;
        PeltaLinServiceInfoViewModel peltaLinServiceInfoViewModel;
        public AccountSystemInfo()
        {
            InitializeComponent();
            DataContext = peltaLinServiceInfoViewModel = new PeltaLinServiceInfoViewModel();
            dispatcherTimer = new DispatcherTimer();
            dispatcherTimer.Tick += DispatcherTimer_Tick;
            dispatcherTimer.Interval = new TimeSpan(0, 0, 0, 1);

            this.Loaded += AccountSystemInfo_Loaded;
            this.IsVisibleChanged += AccountSystemInfo_IsVisibleChanged;
        }

        /// <summary>
        /// Stopping on hide keeps the clock from ticking offscreen, and the IsEnabled check avoids
        /// restarting a timer that is already running, since Loaded also starts it.
        /// </summary>
        private void AccountSystemInfo_IsVisibleChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            if (this.IsVisible)
            {
                if (!dispatcherTimer.IsEnabled)
                    dispatcherTimer.Start();
            }
            else
            {
                dispatcherTimer.Stop();
            }
        }

        private void AccountSystemInfo_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!dispatcherTimer.IsEnabled)
                dispatcherTimer.Start();

            Owner account = SecurityContext.Account;
            if (account != null)
            {
                txtCompany.Text = account.Company;
            }

            var cashier = SecurityContext.Cashier;
            if (cashier != null)
            {
                // A blank name, or a name equal to the job number, shows the localized prefix plus
                // the number. A name that already contains the number, such as "X 007" with number
                // "007", is shown as is. Otherwise the name and number are joined with a space.
                if (string.IsNullOrEmpty(cashier.Name) || cashier.Name == cashier.JobNumber)
                {
                    txtCashier.Text = "工号 ".Localize() + cashier.JobNumber;
                }
                else if (cashier.Name.Contains(cashier.JobNumber))
                {
                    txtCashier.Text = cashier.Name;
                }
                else
                {
                    txtCashier.Text = string.Format("{0} {1}", cashier.Name, cashier.JobNumber);
                }
            }
            // Load runs off the UI thread so Loaded returns without waiting for it.
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                peltaLinServiceInfoViewModel.Load();
            });
        }

        private void DispatcherTimer_Tick(object sender, EventArgs e)
        {
            txtDate.Text = DateTime.Now.ToString("MM月dd日 HH:mm:ss".Localize());
        }

        private void Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            peltaLinServiceInfoViewModel.PeltaLinServiceRecharge();
        }
    }
}
