/*
 * Page where a mobile payment code is typed in by hand instead of scanned. SetPageData must run
 * before use; it stores the scan-code payment view model and its PaymentPageViewModel and sets
 * DataContext. Enter or keyboard confirm passes the text to SearchScanCode. On success the page
 * navigates back, clears the text and starts payment. On failure keyboard focus returns to the
 * text box for another try.
 */
using PeltaLin.Core;
using PeltaLin.Core.Platform;
using PeltaLin.Domain;
using PeltaLin.UIKit.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;

namespace PeltaLin.PaymentModule.Views.SimplePayment
{
    /// <summary>
    /// InputMobilePaymentCodePage.xaml 的互動邏輯
    /// </summary>
    public partial class InputMobilePaymentCodePage : PageEx
    {
        ThirdPayPosScanCodePaymentViewModel _thirdPayPosScanCodePaymentViewModel;
        PaymentPageViewModel _paymentPageViewModel;
        
        public InputMobilePaymentCodePage()
        {
            InitializeComponent();

            KeyboardCtrl.ConfirmCommand = new ActionCommand(() =>
            {
                ManualInputPaymentCodeTextBoxPressEnter(null, null);
            });
        }

        public void SetPageData(ThirdPayPosScanCodePaymentViewModel thirdPayPosScanCodePaymentViewModel)
        {
            // Both the view model and its PaymentPageViewModel are required, because the Enter
            // handler starts payment through the latter.
            if (thirdPayPosScanCodePaymentViewModel == null)
                throw new ArgumentNullException();

            if (thirdPayPosScanCodePaymentViewModel.PaymentPageViewModel == null)
                throw new ArgumentNullException();

            _paymentPageViewModel = thirdPayPosScanCodePaymentViewModel.PaymentPageViewModel;
            _thirdPayPosScanCodePaymentViewModel = thirdPayPosScanCodePaymentViewModel;
            DataContext = _thirdPayPosScanCodePaymentViewModel;
        }

        /// <summary>
        /// The text is cleared after navigating back, so a later visit to this page starts with an
        /// empty box.
        /// </summary>
        private void BackClick(object sender, RoutedEventArgs e)
        {
            NavigationService.GoBack();
            ManualInputPaymentCodeTextBox.Text = "";
        }

        /// <summary>
        /// The keyboard's confirm command calls this with null arguments, which are not used.
        /// </summary>
        private void ManualInputPaymentCodeTextBoxPressEnter(object sender, EventArgs e)
        {
            if (SetScanCode(ManualInputPaymentCodeTextBox.Text) == true)
            {
                NavigationService.GoBack();
                ManualInputPaymentCodeTextBox.Text = "";
                _paymentPageViewModel.PaymentsProcessViewModel.StartPayAsync();
            }
            else
            {
                Keyboard.Focus(ManualInputPaymentCodeTextBox);
            }
        }

        private bool SetScanCode(string scanCode)
        {
            // Returns false before SetPageData has run, so Enter then only refocuses the text box.
            return _thirdPayPosScanCodePaymentViewModel is object && _thirdPayPosScanCodePaymentViewModel.SearchScanCode(scanCode);
        }
    }
}
