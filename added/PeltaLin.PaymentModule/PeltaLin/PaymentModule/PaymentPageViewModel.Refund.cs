namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// The refund components of the page (written from their callers: RefundProcess, DefaultRefundProcess,
    /// SelectRefundMethodViewModel and the refund method list of the payment method views): the refund
    /// methods of the order, the ones the cashier chose, and the refund process that runs.
    /// </summary>
    public partial class PaymentPageViewModel
    {
        private RefundMethodsViewModel _refundMethodsViewModel;
        private SelectRefundMethodViewModel _selectRefundMethodViewModel;
        private IRefundProcess _currentRefundProcess;
        private IRefundProcess _refundProcess;

        /// <summary>The refund methods the paid order can be refunded with.</summary>
        public RefundMethodsViewModel RefundMethodsViewModel => _refundMethodsViewModel ?? (_refundMethodsViewModel = new RefundMethodsViewModel(this, RefundContext));

        /// <summary>The refund methods the cashier chose.</summary>
        public SelectRefundMethodViewModel SelectRefundMethodViewModel => _selectRefundMethodViewModel ?? (_selectRefundMethodViewModel = new SelectRefundMethodViewModel(this, RefundContext));

        /// <summary>The process the page refunds with (nothing in the parts picks AppointmentRefundProcess).</summary>
        internal IRefundProcess RefundProcess => _refundProcess ?? (_refundProcess = new DefaultRefundProcess(this, RefundContext));

        /// <summary>
        /// A refund page opens with the paid order's payments chosen as its refund methods (SelectRefundMethodsBy:
        /// each paid method, cash where the order's method is not offered, up to the refund amount).
        /// </summary>
        partial void OnPaymentPageLoaded()
        {
            if (IsRefundMode && RefundContext != null)
            {
                SelectRefundMethodViewModel.SelectRefundMethodsBy(RefundContext.GetOrderPayments());
            }
        }

        /// <summary>The refund process that was started last (set when it starts).</summary>
        public IRefundProcess CurrentRefundProcess
        {
            get { return _currentRefundProcess; }
            internal set
            {
                _currentRefundProcess = value;
                RaiseNotifyPropertyChanged(nameof(CurrentRefundProcess));
            }
        }
    }
}
