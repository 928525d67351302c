/*
 * Fills one content element according to the view model's Mode: 0 shows the cashier, 1 shows the
 * store, and 2 shows the current date and time refreshed by a one-second timer. The timer is
 * created the first time mode 2 is seen and stopped when mode 0 or 1 applies. Mode is read only
 * from the Loaded handler, so a later change shows only after the control loads again. Any other
 * Mode value leaves the content untouched.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.SystemModule.SystemInfo.ViewModels;
using System;
using System.Windows.Controls;
using System.Windows.Threading;


namespace PeltaLin.SystemModule.SystemInfo.Views.Control
{
    public partial class StoreInfoControl : UserControl
    {
        Store_Cashier_DateViewModel store_Cashier_DateViewModel;
        DispatcherTimer dispatcherTimer;
        public StoreInfoControl()
        {
            InitializeComponent();
            this.Loaded += StoreInfoControl_Loaded;
            DataContext = this.store_Cashier_DateViewModel = new Store_Cashier_DateViewModel();
        }

        private void StoreInfoControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            ShowInfo();
        }

        void ShowInfo()
        {
            if (store_Cashier_DateViewModel.Mode == 0)
            {
                if (dispatcherTimer != null)
                    dispatcherTimer.Stop();
                cb.Content = store_Cashier_DateViewModel.Cashier;
            }
            else if (store_Cashier_DateViewModel.Mode == 1)
            {
                if (dispatcherTimer != null)
                    dispatcherTimer.Stop();
                cb.Content = store_Cashier_DateViewModel.Store;
            }
            else if (store_Cashier_DateViewModel.Mode == 2)
            {
                // In mode 2 the content is not set here, so it stays as it was until the first
                // tick, one second after the start.
                if (dispatcherTimer == null)
                {
                    dispatcherTimer = new DispatcherTimer();
                    dispatcherTimer.Interval = new TimeSpan(0, 0, 0, 1);
                    dispatcherTimer.Tick += DispatcherTimer_Tick;
                    dispatcherTimer.Start();
                }
                else if (!dispatcherTimer.IsEnabled)
                {
                    dispatcherTimer.Start();
                }
            }
        }

        private void DispatcherTimer_Tick(object sender, EventArgs e)
        {
            cb.Content = DateTime.Now.ToString("MM月dd日 HH:mm".Localize());
        }
    }
}
