/*
 * Hosts the deduction-discount view, the payable-amount view and the scan-code waiting page for
 * one payment. While either amount view is in edit mode, the waiting page's scan-code mode is
 * switched off, and it is switched back on when editing ends. SetPageData must be called with the
 * payment view model before use. It binds this page to the shared PaymentPageViewModel and hands
 * the same view model on to the waiting page.
 */
using System;
using PeltaLin.UIKit.Controls;
using PosCheckout;
using System.Windows;

namespace PeltaLin.PaymentModule.Views.SimplePayment
{
    public partial class ThirdPayPosScanCodePaymentPage : PageEx
    {
        /// <summary>
        /// Registered read-only, so only this class, which holds the key, can change IsEditMode;
        /// bindings can still read it, and it defaults to false.
        /// </summary>
        private static readonly DependencyPropertyKey IsEditModePropertyKey = DependencyProperty.RegisterReadOnly("IsEditMode", typeof(bool), typeof(ThirdPayPosScanCodePaymentPage), new PropertyMetadata(false));
        private static readonly DependencyProperty IsEditModeProperty = IsEditModePropertyKey.DependencyProperty;

        private PaymentPageViewModel _paymentPageViewModel;
        private ThirdPayPosScanCodePaymentViewModel _thirdPayPosScanCodePaymentViewModel;

        public ThirdPayPosScanCodePaymentPage()
        {
            InitializeComponent();
            // Amount editing needs the keyboard, so these callbacks pause the waiting page's focus
            // behavior for the length of each edit.
            this.DeductionDiscountView.TurnOffEditDeductionAmountModeCallback = () => { this.ThirdPayPosScanCodeWaittingPaymentPage.TurnOnScanCodeMode(); };
            this.DeductionDiscountView.TurnOnEditDeductionAmountModeCallback = () => { this.ThirdPayPosScanCodeWaittingPaymentPage.TurnOffScanCodeMode(); };
            this.PayableAmountView.TurnOffEditPayableAmountModeCallback = () => { this.ThirdPayPosScanCodeWaittingPaymentPage.TurnOnScanCodeMode(); };
            this.PayableAmountView.TurnOnEditPayableAmountModeCallback = () => { this.ThirdPayPosScanCodeWaittingPaymentPage.TurnOffScanCodeMode(); };
        }

        public bool IsEditMode
        {
            get { return (bool)GetValue(IsEditModeProperty); }
            private set { SetValue(IsEditModePropertyKey, value); }
        }

        /// <summary>
        /// The waiting page also throws if PaymentPageViewModel is null, so both objects must be
        /// present before this call.
        /// </summary>
        public void SetPageData(ThirdPayPosScanCodePaymentViewModel thirdPayPosScanCodePaymentViewModel)
        {
            if (thirdPayPosScanCodePaymentViewModel == null)
            {
                throw new ArgumentNullException();
            }

            _thirdPayPosScanCodePaymentViewModel = thirdPayPosScanCodePaymentViewModel;
            _paymentPageViewModel = thirdPayPosScanCodePaymentViewModel.PaymentPageViewModel;
            this.DataContext = _paymentPageViewModel;

            this.ThirdPayPosScanCodeWaittingPaymentPage.SetPageData(thirdPayPosScanCodePaymentViewModel);
        }

        /// <summary>
        /// Only switches the discount view into deduction; any change of scan-code mode comes
        /// through the callbacks wired in the constructor.
        /// </summary>
        private void DeductionClick(object sender, RoutedEventArgs e)
        {
            this.DeductionDiscountView.EnableDeductionDiscount();
        }
    }

}
