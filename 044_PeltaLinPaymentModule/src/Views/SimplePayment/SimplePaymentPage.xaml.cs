/*
 * Compact payment window whose bottom bar holds check boxes for cash, stored value card and
 * third-party scan code payments, plus a fourth check box. SetPageData must run first: it takes
 * each payment type from VisiblePayments, binds it to its check box and subscribes to
 * PaymentProcessCompleted. OnLoaded installs a controller, notifies the view model, lays out the
 * bar and selects a default payment. Every switch of payment, and opening the full PaymentPage,
 * first exits the current transaction through CancelCurrentPaymentAsync. The window closes after a
 * successful pay, manual completion or forced quit. A close request made during processing waits
 * until cancellation succeeds.
 */
using PosCheckout;
using PeltaLin.Core;
using PeltaLin.Core.Platform;
using PeltaLin.Domain;
using PeltaLin.Domain.Services.Implementations;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Behaviors;
using PeltaLin.UIKit.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Imaging;

namespace PeltaLin.PaymentModule.Views.SimplePayment
{
    public partial class SimplePaymentPage : WindowPage
    {
        /// <summary>
        /// Created on first use by ShowSettingsClick and set back to null by its close callback.
        /// </summary>
        private PaymentSettingsView _paymentSettingsView;
        private PaymentsProcessViewModel _paymentProcessViewModel;
        PaymentPageViewModel _paymentPageViewModel;

        /// <summary>
        /// Key that ConfigureRegions pairs with the PaymentPageRegion frame.
        /// </summary>
        public const string REGION_PAYMENTPAGEREGION = "PeltaLin.PaymentModule.Views.SimplePaymentPage.PaymentPageRegion";

        private CashPaymentViewModel _cashPaymentViewModel;

        private ThirdPayPosScanCodePaymentViewModel _thirdPayPosScanCodePaymentViewModel;

        private StoredValueCardPaymentViewModel _storedValueCardPaymentViewModel;

        public DataReportCostCounter DataReportCostCounter { get; set; }

        /// <summary>
        /// Read-only dependency property that can only be set inside the class. It is true while a
        /// cancellation started by OnWindowClosing is pending.
        /// </summary>
        private static readonly DependencyPropertyKey IsPaymentCancelingPropertyKey = DependencyProperty.RegisterReadOnly("IsPaymentCanceling", typeof(bool), typeof(SimplePaymentPage), new PropertyMetadata(false));
        private static readonly DependencyProperty IsPaymentCancelingProperty = IsPaymentCancelingPropertyKey.DependencyProperty;
        public bool IsPaymentCanceling
        {
            get { return (bool)GetValue(IsPaymentCancelingProperty); }
            private set { SetValue(IsPaymentCancelingPropertyKey, value); }
        }

        public SimplePaymentPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Must be called before the page loads, since OnLoaded and OnUnloaded use these fields
        /// without null checks. A payment type absent from VisiblePayments leaves its field null,
        /// and its button is later removed from the bar.
        /// </summary>
        public void SetPageData(PaymentPageViewModel paymentPageViewModel)
        {
            _paymentPageViewModel = paymentPageViewModel;
            _paymentPageViewModel.ChangePaymentMode(true);

            _paymentPageViewModel.AllowEnableMultiPaymentMode = false;

            _cashPaymentViewModel = _paymentPageViewModel.VisiblePayments.OfType<CashPaymentViewModel>().FirstOrDefault();
            _storedValueCardPaymentViewModel = _paymentPageViewModel.VisiblePayments.OfType<StoredValueCardPaymentViewModel>().FirstOrDefault();
            _thirdPayPosScanCodePaymentViewModel = _paymentPageViewModel.VisiblePayments.OfType<ThirdPayPosScanCodePaymentViewModel>().FirstOrDefault();
            _paymentProcessViewModel = _paymentPageViewModel.PaymentsProcessViewModel;

            DataContext = _paymentPageViewModel;
            PageCkb1.DataContext = _cashPaymentViewModel;
            PageCkb2.DataContext = _storedValueCardPaymentViewModel;
            PageCkb3.DataContext = _thirdPayPosScanCodePaymentViewModel;
            
            // Removed again in OnUnloaded, or earlier after a successful completion.
            _paymentProcessViewModel.PaymentProcessCompleted += PaymentProcessViewModelPaymentCompleted;
        }

        protected override void OnLoaded()
        {
            DataReportCostCounter?.Stop();

            _paymentPageViewModel.Controller = PaymentViewControllerFactory.CreateSimple(NavigationWindowService);
            _paymentPageViewModel.PaymentPageLoaded();

            UpdatePageRadioButtonStyle();
            LoadingDefaultPaymentPage();
        }

        protected override void OnUnloaded()
        {
            base.OnUnloaded();
            _paymentProcessViewModel.PaymentProcessCompleted -= PaymentProcessViewModelPaymentCompleted;
        }

        protected override Dictionary<string, Frame> ConfigureRegions()
        {
            return new Dictionary<string, Frame> { { REGION_PAYMENTPAGEREGION, PaymentPageRegion } };
        }

        /// <summary>
        /// Refuses to close while a cancellation is already pending. If a payment is processing,
        /// this close is refused, the transaction is exited, and the window closes from the
        /// callback only when that succeeds. On failure the flag is cleared and the window stays
        /// open. With no payment processing, closing goes ahead.
        /// </summary>
        protected override void OnWindowClosing(ref bool cancel)
        {
            if (IsPaymentCanceling)
            {
                cancel = true;
                return;
            }

            if (_paymentPageViewModel.PaymentsProcessViewModel.IsPaymentProcessing)
            {
                IsPaymentCanceling = true;

                CancelCurrentPaymentAsync(success =>
                {
                    IsPaymentCanceling = false;

                    if (success == true)
                    {
                        CloseWindow();
                    }
                });

                cancel = true;
            }
        }

        private void PaymentProcessViewModelPaymentCompleted(object sender, PaymentOperationCompletedEventArgs e)
        {
            // Other operations are ignored. Unsubscribing after success keeps any later completion
            // from closing the window a second time.
            if (e.CurrentPaymentOperation == PaymentOperation.Pay
                || e.CurrentPaymentOperation == PaymentOperation.CompletePaymentManually
                || e.CurrentPaymentOperation == PaymentOperation.ForcedQuit)
            {
                if (e.IsSuccess)
                {
                    CloseWindow();

                    if (_paymentProcessViewModel is object)
                    {
                        _paymentProcessViewModel.PaymentProcessCompleted -= PaymentProcessViewModelPaymentCompleted;
                    }
                }
            }
        }

        private void PageRadioButtonChecked(object sender, RoutedEventArgs e)
        {
            UpdatePageRadioButtonStyle();
        }

        /// <summary>
        /// The sender is disabled while the current transaction is exited, so repeated clicks
        /// cannot start overlapping cancellations. It is enabled again in the callback whatever the
        /// outcome, and cash is selected only when the exit succeeded.
        /// </summary>
        private void SelectCashPaymentClick(object sender, RoutedEventArgs e)
        {
            var uiElement = sender as UIElement;
            if (uiElement is object)
            {
                uiElement.IsEnabled = false;
            }

            CancelCurrentPaymentAsync(success =>
            {
                if (success == true)
                {
                    _cashPaymentViewModel.SelectCommand.Execute(null);
                }

                uiElement.IsEnabled = true;
            });
        }

        /// <summary>
        /// Same sequence as the cash button, but selects the stored value card payment.
        /// </summary>
        private void SelectCustomerPaymentClick(object sender, RoutedEventArgs e)
        {
            var uiElement = sender as UIElement;
            if (uiElement is object)
            {
                uiElement.IsEnabled = false;
            }

            CancelCurrentPaymentAsync(success =>
            {
                if (success == true)
                {
                    _storedValueCardPaymentViewModel.SelectCommand.Execute(null);
                }

                uiElement.IsEnabled = true;
            });
        }

        /// <summary>
        /// Same sequence as the cash button, but selects the third-party scan code payment.
        /// </summary>
        private void SelectThirdPayPosScanCodePaymentClick(object sender, RoutedEventArgs e)
        {
            var uiElement = sender as UIElement;
            if (uiElement is object)
            {
                uiElement.IsEnabled = false;
            }

            CancelCurrentPaymentAsync(success =>
            {
                if (success == true)
                {
                    _thirdPayPosScanCodePaymentViewModel.SelectCommand.Execute(null);
                }

                uiElement.IsEnabled = true;
            });
        }

        /// <summary>
        /// Opens the full payment window only after the current transaction has been exited
        /// successfully.
        /// </summary>
        private void OpenPaymentWindowClick(object sender, RoutedEventArgs e)
        {
            var uiElement = sender as UIElement;
            if (uiElement is object)
            {
                uiElement.IsEnabled = false;
            }

            CancelCurrentPaymentAsync(success =>
            {
                if (success == true)
                {
                    OpenPaymentWindow();
                }

                uiElement.IsEnabled = true;
            });
        }
        
        /// <summary>
        /// Priority order: a payment that is already selected, then cash, then stored value card,
        /// then scan code. If none exists, nothing is selected.
        /// </summary>
        private void LoadingDefaultPaymentPage()
        {
            if (_paymentPageViewModel.SelectedPayments.Any() == true)
            {
                _paymentPageViewModel.SelectedPayments.First().SelectPayment();
            }
            else if (_cashPaymentViewModel is object)
            {
                _cashPaymentViewModel.SelectPayment();
            }
            else if (_storedValueCardPaymentViewModel is object)
            {
                _storedValueCardPaymentViewModel.SelectPayment();
            }
            else if (_thirdPayPosScanCodePaymentViewModel is object)
            {
                _thirdPayPosScanCodePaymentViewModel.SelectPayment();
            }
        }

        /// <summary>
        /// With no process view model there is nothing to exit, so success is reported at once and
        /// callers go ahead.
        /// </summary>
        private void CancelCurrentPaymentAsync(Action<bool> onPaymentCanceled)
        {
            if (_paymentPageViewModel.PaymentsProcessViewModel is object)
            {
                _paymentPageViewModel.PaymentsProcessViewModel.ExitTransactionAsync(onPaymentCanceled);
            }
            else
            {
                onPaymentCanceled?.Invoke(true);
            }
        }

        /// <summary>
        /// This window is closed and its selections are cleared before the same view model is
        /// handed to a new PaymentPage shown as a dialog.
        /// </summary>
        private void OpenPaymentWindow()
        {
            CloseWindow();

            _paymentPageViewModel.ClearSelectedPayments();
            var paymentPage = new PaymentPage();
            paymentPage.SetPageData(_paymentPageViewModel);
            NavigationWindowService.ShowDialogWindow(paymentPage);
        }

        private void UpdatePageRadioButtonStyle()
        {
            // Returns early if any check box field is still null.
            if (PageCkb1 == null || PageCkb2 == null || PageCkb3 == null || PageCkb4 == null)
                return;

            // total counts the payment buttons that stay. Each button with no matching view model
            // is removed from BottomBar.
            int total = 3;
            if (_cashPaymentViewModel == null)
            {
                BottomBar.Children.Remove(PageCkb1);
                total--;
            }

            if (_storedValueCardPaymentViewModel == null)
            {
                BottomBar.Children.Remove(PageCkb2);
                total--;
            }

            if (_thirdPayPosScanCodePaymentViewModel == null)
            {
                BottomBar.Children.Remove(PageCkb3);
                total--;
            }

            if (total == 0)
                return;

            // One extra column holds the fourth check box. For example, with cash missing, total
            // is 2, there are 3 columns, and BottomShadow3 is used with a -200 left margin.
            BottomBar.Columns = total + 1;
            if (total == 3)
            {
                BottomShadow.Margin = new Thickness(-300, 0, 0, 0);
                BottomShadow.Source = new BitmapImage(new Uri("pack://application:,,,/PeltaLin.Resources;component/Images/BottomShadow4.png", UriKind.Absolute));
                
            }
            else if(total == 2)
            {
                BottomShadow.Margin = new Thickness(-200, 0, 0, 0);
                BottomShadow.Source = new BitmapImage(new Uri("pack://application:,,,/PeltaLin.Resources;component/Images/BottomShadow3.png", UriKind.Absolute));
            }
            else if (total == 1)
            {
                BottomShadow.Margin = new Thickness(-300, 0, 0, 0);
                BottomShadow.Source = new BitmapImage(new Uri("pack://application:,,,/PeltaLin.Resources;component/Images/BottomShadow2.png", UriKind.Absolute));
            }


            // Moves the shadow under the checked box by multiplying its position among the
            // remaining check boxes by its width. For the second box at 150 wide, X becomes 150.
            // If several boxes are checked, the last one wins.
            var index = 0;
            foreach (CheckBox x in BottomBar.Children.OfType<CheckBox>())
            {
                if (x.IsChecked == true)
                {
                    BottomShadowImageTransform.X = x.ActualWidth * index;
                }

                index++;
            }
        }

        /// <summary>
        /// The settings view is created on first click and put in the placeholder. Its close
        /// callback hides it, empties the placeholder and drops the reference, so the next click
        /// builds a new one.
        /// </summary>
        void ShowSettingsClick(object sender, RoutedEventArgs e)
        {
            if (_paymentSettingsView == null)
            {
                _paymentSettingsView = new PaymentSettingsView();
                _paymentSettingsView.CloseCallback = () =>
                {
                    _paymentSettingsView.Hide();
                    PaymentSettingsPlaceholder.Content = null;
                    _paymentSettingsView = null;
                };

                PaymentSettingsPlaceholder.Content = _paymentSettingsView;
            }

            _paymentSettingsView?.Show();
        }
    }
}
