/*
 * Host window for a payment process. SetData binds the process and navigates to a single-payment
 * page when there is one method, and to a multi-payment page for several. On Loaded the order
 * number is registered as paying, and it is unregistered when the window closes.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Application = System.Windows.Application;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// 支付窗口
    /// </summary>
    public partial class PaymentProcessWindow
    {
        IPaymentProcess _paymentsProcess;

        public PaymentProcessWindow()
        {
            InitializeComponent();

            // Shifts the loading overlay up by the title bar height.
            LoadingView.VerticalOffset = -TitleBarHeight;
            // TryFindResource yields null if the style is missing, and then the default style is
            // null.
            LoadingView.DefaultLoadingControlStyle = Application.Current.TryFindResource("Theme.LoadingControl.Style5") as Style;

            this.Loaded += PaymentProcessWindowLoadedHandler;
        }

        public void SetData(IPaymentProcess paymentsProcess)
        {
            _paymentsProcess = paymentsProcess;
            DataContext = _paymentsProcess;

            // With a null process the data context is cleared and no page is shown.
            if (_paymentsProcess == null)
            {
                return;
            }

            GotoWaittingPaymentPage();
        }

        private void PaymentProcessWindowLoadedHandler(object sender, RoutedEventArgs e)
        {
            // Registration happens only if SetData was called before the window loaded.
            if(_paymentsProcess != null)
            {
                ViewModel.PayingOrders.RegisterPayingOrder(_paymentsProcess.OrderSn);
            }
        }

        protected override void OnClosed()
        {
            base.OnClosed();
            
            if(_paymentsProcess != null)
            {
                ViewModel.PayingOrders.UnregisterPayingOrder(_paymentsProcess.OrderSn);
                // Cleared so the order cannot be unregistered a second time.
                _paymentsProcess = null;
            }
        }

        private void GotoWaittingPaymentPage()
        {
            var paymentMethods = _paymentsProcess.PaymentMethods;
            if (paymentMethods == null || !paymentMethods.Any())
            {
                return;
            }

            if (paymentMethods.Count() == 1)
            {
                // A single record payment gets a borderless, transparent window that is left out
                // of the taskbar.
                if (paymentMethods.First().PaymentViewModel.IsRecordPayment)
                {
                    this.WindowStyle = WindowStyle.None;
                    this.AllowsTransparency = true;
                    this.Background = Brushes.Transparent;
                    this.ShowInTaskbar = false;
                }

                var pageCtl = new SinglePaymentPage();
                pageCtl.SetPageData(_paymentsProcess);
                this.Navigate(pageCtl);
            }
            else
            {
                var pageCtl = new MultiPaymentPage();
                pageCtl.SetPageData(_paymentsProcess);
                this.Navigate(pageCtl);
            }
        }
    }
}
