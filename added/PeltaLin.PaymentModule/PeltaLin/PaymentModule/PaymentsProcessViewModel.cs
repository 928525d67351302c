using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// What the simple payment pages see of the payment under way: whether it runs, the methods it
    /// pays with, starting it, leaving the transaction, and printing the ticket afterwards. Held in no
    /// part: written from its callers (SimplePaymentPage, ThirdPayPosScanCodeWaittingPaymentPage,
    /// PaymentCompletedPage); the work is the page's current payment process.
    /// </summary>
    public class PaymentsProcessViewModel : Bindable
    {
        private readonly ObservableCollection<PaymentViewModel> _payments = new ObservableCollection<PaymentViewModel>();
        private IPaymentProcess _subscribed;

        public PaymentsProcessViewModel(PaymentPageViewModel paymentPageViewModel)
        {
            PaymentPageViewModel = paymentPageViewModel ?? throw new ArgumentNullException(nameof(paymentPageViewModel));
            Payments = new ReadOnlyObservableCollection<PaymentViewModel>(_payments);
            PrintTicketOnPaymentCompletedCommand = new ActionCommand(() => PrintTicketOnPaymentCompleted());
        }

        public PaymentPageViewModel PaymentPageViewModel { get; }

        public PaymentViewController Controller => PaymentPageViewModel.Controller;

        private IPaymentProcess Process
        {
            get
            {
                var process = PaymentPageViewModel.CurrentPaymentProcess;
                if (!ReferenceEquals(process, _subscribed))
                {
                    if (_subscribed != null)
                    {
                        _subscribed.ProcessStarted -= ProcessStartedHandler;
                        _subscribed.ProcessCompleted -= ProcessCompletedHandler;
                    }
                    _subscribed = process;
                    if (process != null)
                    {
                        process.ProcessStarted += ProcessStartedHandler;
                        process.ProcessCompleted += ProcessCompletedHandler;
                    }
                }
                return process;
            }
        }

        /// <summary>The methods the payment pays with (those selected when it started).</summary>
        public ReadOnlyObservableCollection<PaymentViewModel> Payments { get; }

        public bool IsPaymentProcessing => Process?.IsProcessing == true;

        public event EventHandler PaymentProcessStarted;

        public event EventHandler<PaymentOperationCompletedEventArgs> PaymentProcessCompleted;

        public void StartPayAsync()
        {
            StartPayAsync(null);
        }

        /// <summary>Pays the order; <paramref name="onCompleted"/> gets whether it was paid.</summary>
        public void StartPayAsync(Action<bool> onCompleted)
        {
            var process = Process;
            if (process == null)
            {
                onCompleted?.Invoke(false);
                return;
            }
            _payments.Clear();
            foreach (var item in PaymentPageViewModel.SelectedPayments)
            {
                _payments.Add(item);
            }
            process.StartPay();
            onCompleted?.Invoke(process.IsPaymentOperationSuccessful && PaymentPageViewModel.HasPaidSuccessfully);
        }

        /// <summary>Leaves the transaction (what was paid is given back); <paramref name="onExited"/> gets whether it could.</summary>
        public void ExitTransactionAsync(Action<bool> onExited)
        {
            var process = Process;
            if (process == null || !process.CanExitTransaction)
            {
                onExited?.Invoke(process == null);
                return;
            }
            process.ExitTransactionAsync();
            onExited?.Invoke(process.IsPaymentOperationSuccessful || !process.PaymentMethods.Any(o => o.PayStatus == PayStatus.Paid));
        }

        /// <summary>The cashier prints the ticket by hand after paying (print mode "manual").</summary>
        public bool IsPrintTicketOnPaymentCompletedEnabled => Process?.ManualPrintTicketOnPayCompletedEnable == true;

        public ICommand PrintTicketOnPaymentCompletedCommand { get; }

        private void PrintTicketOnPaymentCompleted()
        {
            Process?.SetPrintTicketOnPayCompleted(true);
        }

        private void ProcessStartedHandler(object sender, EventArgs e)
        {
            RaiseNotifyPropertyChanged(nameof(IsPaymentProcessing));
            PaymentProcessStarted?.Invoke(this, e);
        }

        private void ProcessCompletedHandler(object sender, PaymentOperationCompletedEventArgs e)
        {
            RaiseNotifyPropertyChanged(nameof(IsPaymentProcessing));
            PaymentProcessCompleted?.Invoke(this, e);
        }
    }
}
