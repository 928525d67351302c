using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using PeltaLin.Domain.Objects;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// Base of the payment method panels (PaymentMethodsView, PaymentMethodsView1..5, the keyboard panels):
    /// turns the page's payment methods (or, on a refund page, its refund methods) into the buttons the
    /// panel lays out, and tells the panel when they were rebuilt. The payment-only predecessor is
    /// PaymentMethodsViewBase; this one serves both payment and refund. Written from its subclasses. As its
    /// predecessor, it starts the page's payment for the caller's PaymentModuleProxy.StartPay (the routed
    /// StartPayEvent), and the page's refund for StartRefund (StartRefundEvent).
    /// </summary>
    public class OperateMethodsViewBase : UserControl
    {
        public static readonly DependencyProperty PaymentsProperty = DependencyProperty.Register(
            nameof(Payments), typeof(IEnumerable<PaymentViewModel>), typeof(OperateMethodsViewBase),
            new PropertyMetadata(null, MethodsPropertyChangedCallback));

        public static readonly DependencyProperty RefundMethodsProperty = DependencyProperty.Register(
            nameof(RefundMethods), typeof(IEnumerable<RefundViewModel>), typeof(OperateMethodsViewBase),
            new PropertyMetadata(null, MethodsPropertyChangedCallback));

        private readonly ObservableCollection<OperateMethodData> _operateMethodDatas = new ObservableCollection<OperateMethodData>();

        public OperateMethodsViewBase()
        {
            Loaded += (s, e) => OnLoaded();
            AddHandler(PaymentModuleProxy.StartPayEvent, new StartPayEventHandler(StartPayEventHandler));
            AddHandler(PaymentModuleProxy.StartRefundEvent, new StartRefundEventHandler(StartRefundEventHandler));
        }

        public void StartPayEventHandler(object sender, StartPayEventArgs e)
        {
            if (DataContext is PaymentPageViewModel vmPayment)
            {
                vmPayment.StoreOrderPaymentProcess.StartPayCommand.Execute(null);
                e.Success = vmPayment.HasPaidSuccessfully;
                e.Context = vmPayment.Context;
            }
        }

        public void StartRefundEventHandler(object sender, StartRefundEventArgs e)
        {
            if (DataContext is PaymentPageViewModel vmPayment)
            {
                vmPayment.StartRefundCommand.Execute(null);
                e.Success = vmPayment.IsRefundSuccessful;
                e.Context = vmPayment.RefundContext;
            }
        }

        public IEnumerable<PaymentViewModel> Payments
        {
            get { return (IEnumerable<PaymentViewModel>)GetValue(PaymentsProperty); }
            set { SetValue(PaymentsProperty, value); }
        }

        public IEnumerable<RefundViewModel> RefundMethods
        {
            get { return (IEnumerable<RefundViewModel>)GetValue(RefundMethodsProperty); }
            set { SetValue(RefundMethodsProperty, value); }
        }

        /// <summary>One entry per payment method, then one per refund method; null items are skipped.</summary>
        public ObservableCollection<OperateMethodData> OperateMethodDatas => _operateMethodDatas;

        private static void MethodsPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as OperateMethodsViewBase)?.UpdateOperateMethodDatas();
        }

        private void UpdateOperateMethodDatas()
        {
            SuspendLayout();
            _operateMethodDatas.Clear();
            if (Payments != null)
            {
                foreach (var payment in Payments)
                {
                    if (payment != null)
                    {
                        _operateMethodDatas.Add(OperateMethodDataFactory.CreatePaymentMethodData(payment));
                    }
                }
            }
            if (RefundMethods != null)
            {
                foreach (var refund in RefundMethods)
                {
                    if (refund != null)
                    {
                        _operateMethodDatas.Add(OperateMethodDataFactory.CreateRefoundMethodData(refund));
                    }
                }
            }
            OnOperateMethodDatasUpdated(_operateMethodDatas);
            ResumeLayout();
        }

        /// <summary>Panels stop laying out their buttons while the entries are rebuilt ...</summary>
        protected virtual void SuspendLayout()
        {
        }

        /// <summary>... and lay them out again once the rebuilt entries are in.</summary>
        protected virtual void ResumeLayout()
        {
        }

        /// <summary>Panels lay the rebuilt entries out here (pages, placeholders, the "more" button).</summary>
        protected virtual void OnOperateMethodDatasUpdated(ObservableCollection<OperateMethodData> operateMethodDatas)
        {
        }

        protected virtual void OnLoaded()
        {
        }
    }
}
