/*
 * Base user control for payment method views. It turns the assigned Payments sequence into a
 * read-only bindable collection of PaymentMethodData and answers routed payment-module events.
 * Setting Payments clears the single backing collection, wraps each non-null payment through the
 * factory, and then passes the collection to UpdatePaymentMethodsSourceCore for subclasses. The
 * four event handlers act only when DataContext is a PaymentPageViewModel and write their results
 * back into the event args.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using PeltaLin.Domain.Objects;

namespace PeltaLin.PaymentModule.Views {
    /// <summary>
    /// PaymentMethodViewのBase
    /// </summary>
    public class PaymentMethodsViewBase: UserControl {

        /// <summary>
        /// The callback runs on every change of Payments and rebuilds the item list from the new
        /// value.
        /// </summary>
        internal static readonly DependencyProperty PaymentsProperty = DependencyProperty.Register("Payments", typeof(IEnumerable<PaymentViewModel>), typeof(PaymentMethodsViewBase), new PropertyMetadata(null, PaymentsPropertyChangedCallback));

        /// <summary>
        /// This collection is never replaced; only its contents change, so existing bindings keep
        /// working.
        /// </summary>
        private ObservableCollection<PaymentMethodData> _paymentMethodsSource = new ObservableCollection<PaymentMethodData>();
        private static readonly DependencyProperty PaymentMethodsSourceProperty = DependencyProperty.Register("PaymentMethodsSource", typeof(ReadOnlyObservableCollection<PaymentMethodData>), typeof(PaymentMethodsViewBase), new PropertyMetadata(null));

        internal PaymentMethodsViewBase() {
            // The read-only wrapper is published once and reflects each later Clear and Add on the
            // backing collection.
            this.PaymentMethodsSource = new ReadOnlyObservableCollection<PaymentMethodData>(this._paymentMethodsSource);

            // These handlers use the default AddHandler behaviour, so they run only for routed
            // events that have not already been marked handled.
            this.AddHandler(PaymentModuleProxy.StartPayEvent, new StartPayEventHandler(StartPayEventHandler));
            this.AddHandler(PaymentModuleProxy.ChangeOrderAmountEvent, new ChangeOrderAmountEventHandler(ChangeOrderAmountHandler));
            this.AddHandler(PaymentModuleProxy.SetPaymentModuleConfigEvent, new PaymentModuleConfigEventHandler(this.SetPaymentModuleConfigEventHandler));
            this.AddHandler(PaymentModuleProxy.GetPaymentModuleConfigEvent, new PaymentModuleConfigEventHandler(this.GetPaymentModuleConfigEventHandler));
        }

        internal IEnumerable<PaymentViewModel> Payments {
            get { return this.GetValue(PaymentsProperty) as IEnumerable<PaymentViewModel>; }
            set { this.SetValue(PaymentsProperty,value); }
        }

        private static void PaymentsPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var view = d as PaymentMethodsViewBase;
            view?.UpdatePaymentMethodsSource(e.NewValue as IEnumerable<PaymentViewModel>);
        }

        private void UpdatePaymentMethodsSource(IEnumerable<PaymentViewModel> payments) {
            // Clearing comes first, so a null or empty Payments leaves an empty list and skips the
            // subclass hook.
            this._paymentMethodsSource.Clear();
            if (payments == null) {
                return;
            }
            if (payments.Any() == false) {
                return;
            }
            foreach (var p in payments) {
                // Null entries are skipped; for example, three payments with one null yield two
                // items.
                if (p != null) {
                    this._paymentMethodsSource.Add(PaymentMethodDataFactory.CreatePaymentMethodData(p));
                }
            }
            // Overrides receive the mutable backing collection, so any changes they make show
            // through PaymentMethodsSource.
            this.UpdatePaymentMethodsSourceCore(this._paymentMethodsSource);
        }

        /// <summary>
        /// The base hook does nothing.
        /// </summary>
        protected virtual void UpdatePaymentMethodsSourceCore(ObservableCollection<PaymentMethodData> paymentMethodsSource) {

        }

        internal ReadOnlyObservableCollection<PaymentMethodData> PaymentMethodsSource {
            get { return this.GetValue(PaymentMethodsSourceProperty) as ReadOnlyObservableCollection<PaymentMethodData>; }
            private set { this.SetValue(PaymentMethodsSourceProperty,value); }
        }


        public void StartPayEventHandler(object sender,StartPayEventArgs e) {
            if (this.DataContext is PaymentPageViewModel vmPayment) {
                // Success and Context are read as soon as Execute returns.
                vmPayment.StoreOrderPaymentProcess.StartPayCommand.Execute(null);
                e.Success = vmPayment.HasPaidSuccessfully;
                e.Context = vmPayment.Context;
            }
        }

        public void ChangeOrderAmountHandler(object sender,ChangeOrderAmountEventArgs e) {
            if (this.DataContext is PaymentPageViewModel vmPayment) {
                e.Success = vmPayment.OrderAmountViewModel.ChangeOrderAmount(e.NewOrderAmount);
                // ErrorInfo is copied whether or not the change succeeded.
                e.ErrorInfo = vmPayment.OrderAmountViewModel.ErrorInfo;
            }
        }

        public void GetPaymentModuleConfigEventHandler(object sender,PaymentModuleConfigEventArgs e) {
            if (!(this.DataContext is PaymentPageViewModel vmPayment)) {
                // A null config tells the raiser that no payment page view model is attached.
                e.PaymentModuleConfig = null;
                return;
            }
            e.PaymentModuleConfig = new PaymentModuleConfig() {
                PrintTicketEnable = vmPayment.StoreOrderPaymentProcess.ManualPrintTicketOnPayCompletedEnable
            };
        }

        public void SetPaymentModuleConfigEventHandler(object sender,PaymentModuleConfigEventArgs e) {
            if (!(this.DataContext is PaymentPageViewModel vmPayment)) {
                return;
            }
            if (e.PaymentModuleConfig == null) {
                return;
            }
            // Only a PrintTicketEnable that has a value is applied; a null config or an unset flag
            // leaves the setting unchanged.
            if (e.PaymentModuleConfig.PrintTicketEnable.HasValue) {
                vmPayment.StoreOrderPaymentProcess.SetPrintTicketOnPayCompleted(e.PaymentModuleConfig.PrintTicketEnable.Value);
            }
        }
    }
}
