/*
 * Credit-account payment page that binds the selected credit consumer and recomputes the confirm
 * button and the password, code and shortfall panels after every password or text edit. UpdateUI
 * reads the view model stored by OnSetPageData, so that must run first. Confirm starts payment
 * only when none is in progress. A loading overlay, tracked by _loadingViewId, opens when paying
 * starts or resumes and closes once an operation completes with the payment no longer paying.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using PeltaLin.Core;
using PeltaLin.Infrastructure;

namespace PeltaLin.PaymentModule.Views
{
	/// <summary>
	/// Interaction logic for CreditPaymentSinglePaymentPage.xaml
	/// </summary>
	public partial class CreditPaymentSinglePaymentPage : SinglePaymentPageBase
	{
		CreditPaymentViewModel _creditPaymentViewModel;
		private string _loadingViewId;

		public CreditPaymentSinglePaymentPage()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Rejects a payment whose view model is not a credit view model, so UpdateUI can rely on
		/// the stored field.
		/// </summary>
		protected override void OnSetPageData(ISinglePayment singlePayment)
		{
			Title = "";
			var creditPaymentViewModel = singlePayment.PaymentViewModel as CreditPaymentViewModel;
			if (creditPaymentViewModel == null)
			{
				throw new ArgumentNullException(nameof(creditPaymentViewModel));
			}

			// The page binds to the selected consumer, while the payable-amount text binds to the
			// page view model that holds PayableAmount.
			DataContext = creditPaymentViewModel.SelectedCreditPaymentConsumer;
			PayableAmountTxt.DataContext = creditPaymentViewModel.PaymentPageViewModel;

			_creditPaymentViewModel = creditPaymentViewModel;

			this.UpdateUI();
		}

		private void ConfirmClick(object sender, RoutedEventArgs e)
		{
			// Keeps repeated clicks from starting a second payment while one is in progress.
			if (!CurrentPayment.IsPaying)
			{
				CurrentPayment.PayAsync();
			}
		}

		private void PasswordChanged(object sender, RoutedEventArgs e)
		{
			this.UpdateUI();
		}
		/// <summary>
		/// 更新UI
		/// </summary>
		void UpdateUI()
		{
			// The button starts enabled and each failing check below turns it off; with no
			// selected consumer it stays enabled and the panels keep their previous visibility.
			this.ConfirmBtn.IsEnabled = true;

			if (_creditPaymentViewModel.SelectedCreditPaymentConsumer == null)
			{
				return;
			}

			var selectedCredit = _creditPaymentViewModel.SelectedCreditPaymentConsumer;
			if (selectedCredit.IsPasswordEnabled)
			{
				this.PwdPanel.Visibility = Visibility.Visible;
				if (string.IsNullOrEmpty(selectedCredit.Password))
				{
					this.ConfirmBtn.IsEnabled = false;
				}
			}
			else
			{
				this.PwdPanel.Visibility = Visibility.Collapsed;
			}

			//是否需要验证码
			if (selectedCredit.IsCodeEnabled)
			{
				this.CodePanel.Visibility = Visibility.Visible;
				if (string.IsNullOrEmpty(selectedCredit.Code))
				{
					this.ConfirmBtn.IsEnabled = false;
				}
			}
			else
			{
				this.CodePanel.Visibility = Visibility.Collapsed;
			}

			// Available credit is the limit minus the arrears from DebtInfo, or minus UsedAmount
			// when DebtInfo is null; for example, a limit of 1000 with arrears of 700 leaves 300.
			var usedAmount = selectedCredit.CreditAmount - (selectedCredit.DebtInfo?.subjectAmountInArrear ?? selectedCredit.UsedAmount);//可用额度
			// With 300 available and 350 payable the result is -50, so the shortfall branch runs;
			// an exact match (0) still allows payment.
			if (usedAmount - _creditPaymentViewModel.PaymentPageViewModel.PayableAmount < 0)//可用额度不足
			{
				// Only a main account shows ErrorTxt, while ErrorTxt1 appears for both main and
				// child accounts.
				if (!selectedCredit.IsChildren)//主账户显示错误红字提示
					this.ErrorTxt.Visibility = Visibility.Visible;

				this.ErrorTxt1.Visibility = Visibility.Visible;
				this.ConfirmBtn.IsEnabled = false;

				//隐藏密码和验证码
				this.PwdPanel.Visibility = Visibility.Collapsed;
				this.CodePanel.Visibility = Visibility.Collapsed;

				return;
			}
			else
			{
				this.ErrorTxt1.Visibility = Visibility.Collapsed;
				this.ErrorTxt.Visibility = Visibility.Collapsed;
			}
		}
		private void TextBoxEx_TextChanged(object sender, TextChangedEventArgs e)
		{
			this.UpdateUI();
		}

		private void btnSend_Click(object sender, RoutedEventArgs e)
		{
			// The label switches to a resend text once a code has been requested.
			btnSend.Content = "重新发送".Localize();
			this._creditPaymentViewModel.SendPhoneVerification();
		}

		protected override void OnPayStarted()
		{
			base.OnPayStarted();
			if (CurrentPayment != null && CurrentPayment.IsPaying)
			{
				this.Dispatcher.Invoke(new Action(() =>
				{
					// The overlay id is stored so that OnPayResumed and
					// OnPaymentOperationCompleted can close this exact overlay later.
					this._loadingViewId = LoadingView?.Show("支付中...");
					Keyboard.Focus(this);

				}));
			}
		}

		protected override void OnPayResumed()
		{
			// Any overlay still open is closed before a new one is shown, so resuming does not
			// stack two overlays.
			if (this._loadingViewId != null)
			{
				LoadingView?.Close(this._loadingViewId);
			}

			this._loadingViewId = LoadingView?.Show("支付中...");
		}

		protected override void OnPaymentOperationCompleted(PaymentOperation paymentOperation, bool isSuccess)
		{
			base.OnPaymentOperationCompleted(paymentOperation, isSuccess);

			// The overlay stays up while the payment is still paying, so an operation that
			// completes mid-payment does not hide it.
			if (CurrentPayment != null && !CurrentPayment.IsPaying && this._loadingViewId != null)
			{
				LoadingView?.Close(this._loadingViewId);
				this._loadingViewId = null;
			}
		}
	}
}
