/*
 * Provides a manual "confirm payment received" action for one payment on the payment page. The
 * constructor records whether the payment implements IPaymentConfirmable with IsSupported. If so,
 * it watches the single payment's state properties to keep CanExecute current. Execute suspends
 * the payment under a loading dialog, then asks for cashier manager authorisation on the WPF
 * dispatcher. With permission it completes the payment manually and checks the resulting status;
 * without it, it resumes the payment. A static helper reads the delay before the confirmation page
 * runs.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.PaymentModule.Implementations;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// 支付页面 人为确认收款功能 ViewModel
    /// </summary>
    internal class ManuallyConfirmPaymentProcessViewModel : Bindable, IManuallyConfirmPaymentProcess
    {
        private bool _isSupported;

        private bool _canExecute;

        /// <summary>
        /// Null when the single payment is not an ISuspendablePayment; then Execute never gets past
        /// the suspend step and returns false.
        /// </summary>
        private ISuspendablePayment _suspendablePayment = null;

        private PaymentViewController _controller;

        private ISinglePayment _singlePayment;

        private IPayment _payment;

        public ManuallyConfirmPaymentProcessViewModel(ISinglePayment singlePayment, PaymentViewController controller)
        {
            if (singlePayment == null)
            {
                throw new ArgumentNullException(nameof(singlePayment));
            }

            if (controller == null)
            {
                throw new ArgumentNullException(nameof(controller));
            }

            _singlePayment = singlePayment;
            _controller = controller;
            // The payment comes from the single payment's view model, and a null payment is
            // refused with ArgumentException.
            _payment = _singlePayment.PaymentViewModel.Payment;

            if (_payment == null)
            {
                throw new ArgumentException();
            }

            if (_payment is IPaymentConfirmable paymentConfirmable && paymentConfirmable.IsSupported)
            {
                IsSupported = true;
            }

            _suspendablePayment = _singlePayment as ISuspendablePayment;

            RefreshCanExecuteState();

            if (IsSupported)
            {
                // Removing the handler before adding it keeps at most one subscription of this
                // delegate. Unsupported payments are never watched, so their CanExecute stays
                // false.
                _singlePayment.PropertyChanged -= SinglePaymentPropertyChangedHandler;
                _singlePayment.PropertyChanged += SinglePaymentPropertyChangedHandler;
            }
        }

        private void SinglePaymentPropertyChangedHandler(object sender, PropertyChangedEventArgs e)
        {
            if (!(sender is ISinglePayment))
            {
                return;
            }

            // Only changes to these state properties can alter CanExecute; any other property
            // change is ignored.
            if (new List<string>() { nameof(ISinglePayment.IsPaying), nameof(ISinglePayment.IsRefunding), nameof(ISinglePayment.IsCanceling), nameof(ISinglePayment.IsCompletingPaymentManually), nameof(ISinglePayment.IsRepaying), nameof(ISinglePayment.PayStatus) }.Contains(e.PropertyName))
            {
                RefreshCanExecuteState();
            }
        }

        public bool IsSupported
        {
            get { return _isSupported; }
            private set
            {
                _isSupported = value;

                RaiseNotifyPropertyChanged(nameof(IsSupported));
            }
        }

        public bool CanExecute
        {
            get { return _canExecute; }
            private set
            {
                _canExecute = value;

                RaiseNotifyPropertyChanged(nameof(CanExecute));
            }
        }

        public bool Execute(out string msg)
        {
            msg = "";

            if (!IsSupported)
            {
                msg = string.Format("{0}不支持人为确认收款".Localize(), _payment?.PaymentName ?? string.Empty);
                return false;
            }

            if (!CanExecute)
            {
                msg = string.Format("{0}支付状态为{1}，无法执行人为确认收款功能".Localize(), _payment?.PaymentName ?? string.Empty, _payment?.PayStatus.ToString() ?? string.Empty);
                return false;
            }

            // Starts as false, so without a supported suspendable payment the method returns false
            // with msg still empty. The dialog's nullable result must be exactly true to go on.
            bool? isResumed = false;
            if (_suspendablePayment != null && _suspendablePayment.IsSupported)
            {
                isResumed = LoadingWindow.GetBuilder()
                    .SetDescription("处理中,请勿关闭窗口...".Localize())
                    .SetTask(() => _suspendablePayment.SuspendPay())
                    .CreateWindow()
                    .ShowDialog();
            }

            if (isResumed == true)
            {
                if (CheckManualCompletionPermission())
                {
                    // The call's return value is not used. Success is decided from
                    // _payment.PayStatus read right after: Paid or Refunded returns true, and any
                    // other status fills msg.
                    _singlePayment.CompletePaymentManuallyAsync("a", false);

                    if (_payment.PayStatus == PayStatus.Paid || _payment.PayStatus == PayStatus.Refunded)
                    {
                        return true;
                    }
                    else
                    {
                        msg = string.Format("{0}支付状态为{1}，无法执行人为确认收款功能".Localize(), _payment?.PaymentName ?? string.Empty, _payment?.PayStatus.ToString() ?? string.Empty);
                    }
                }
                else
                {
                    // When permission is denied, the suspended payment is resumed and the method
                    // returns false with an empty msg.
                    if (_suspendablePayment != null && _suspendablePayment.IsSupported)
                    {
                        LoadingWindow.GetBuilder()
                            .SetDescription("处理中,请勿关闭窗口...".Localize())
                            .SetTask(() => _suspendablePayment.ResumePay())
                            .CreateWindow()
                            .ShowDialog();
                    }
                }
            }

            return false;
        }

        private bool CheckManualCompletionPermission()
        {
            bool result = false;

            // Runs synchronously on the application dispatcher; event handlers report the outcome
            // through arg.IsSuccessed, which stays at its default if no handler sets it.
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                var arg = new RequestCashierManagerEventArgs();
                arg.CashierAuthVerify = new CashierAuthVerify(CashierAuthKey.StarterManuallyConfirmPayment, false, 1L);

                new RequestCashierManagerEvent().RaiseEvent(arg);

                result = arg.IsSuccessed;
            });

            return result;
        }

        private void RefreshCanExecuteState()
        {
            if (_singlePayment == null)
            {
                throw new InvalidOperationException();
            }

            // Example: a payment that is paying and not refunding, canceling or completing
            // manually gives true. Once manual completion starts, IsCompletingPaymentManually
            // turns it false.
            if (IsSupported && _singlePayment.IsPaying && !_singlePayment.IsRefunding && !_singlePayment.IsCanceling && !_singlePayment.IsCompletingPaymentManually)
            {
                CanExecute = true;
            }
            else
            {
                CanExecute = false;
            }
        }

        /// <summary>
        /// 进入人为确认页面延时多少秒执行
        /// </summary>
        /// <returns></returns>
        public static TimeSpan GetDelayExecutionTimeForManuallyConfirmPayment()
        {
            var userConfigRepository = ObjectsContainer.GetObject<PeltaLin.Domain.Repositories.IUserConfigRepository>();
            // Example: "15" gives 15 seconds, while an empty, non-numeric, "0" or "-3" value falls
            // back to the 20-second default.
            string config = userConfigRepository.GetValue(UserConfigKeys.ShowManuallyConfirmPaymentDelaySeconds);

            if (!string.IsNullOrEmpty(config))
            {
                if (int.TryParse(config, out int c))
                {
                    if (c > 0)
                    {
                        return TimeSpan.FromSeconds(c);
                    }
                }
            }


            return TimeSpan.FromSeconds(20);
        }
    }
}
