/*
 * Builds OperateMethodData entries that wrap a payment view model, a refund view model, or nothing
 * at all as a placeholder. The payment and refund wrappers subscribe to their view model's
 * PropertyChanged and re-raise IsSelected, so bindings on the wrapper follow the view model. Their
 * Select toggles the view model through its own commands. The factory methods throw
 * ArgumentNullException on a null view model.
 */
using System;

namespace PeltaLin.PaymentModule.Views
{
    public static class OperateMethodDataFactory
    {
        public static OperateMethodData CreatePaymentMethodData(PaymentViewModel paymentViewModel)
        {
            if (paymentViewModel == null) { throw new ArgumentNullException(nameof(paymentViewModel)); }
            return new InternalPaymentMethodData(paymentViewModel);
        }

        public static OperateMethodData CreateRefoundMethodData(RefundViewModel refundViewModel)
        {
            if (refundViewModel == null) { throw new ArgumentNullException(nameof(refundViewModel)); }
            return new InternalRefoundMethodData(refundViewModel);
        }

        public static OperateMethodData CreatePlaceholder()
        {
            return new InternalPlaceholder();
        }

        /// <summary>
        /// Has a null data source, is never selected, and ignores Select.
        /// </summary>
        private class InternalPlaceholder : OperateMethodData
        {
            public InternalPlaceholder() : base(null)
            {
            }

            public override bool IsSelected => false;

            protected override void Select()
            {
            }
        }

        private class InternalRefoundMethodData : OperateMethodData
        {
            private RefundViewModel _refundViewModel;
            
            public InternalRefoundMethodData(RefundViewModel refundViewModel) : base(refundViewModel)
            {
                if (refundViewModel != null)
                {
                    _refundViewModel = refundViewModel;
                    // The view model keeps a reference to this wrapper through the handler;
                    // nothing in this class removes it.
                    _refundViewModel.PropertyChanged -= RefundViewModelPropertyChanged;
                    _refundViewModel.PropertyChanged += RefundViewModelPropertyChanged;
                }
            }

            public override bool IsSelected => _refundViewModel != null && _refundViewModel.IsSelected;
            
            /// <summary>
            /// Toggles the selection: it selects when unselected and unselects when selected.
            /// </summary>
            protected override void Select()
            {
                if (_refundViewModel == null) { return; }

                if (!_refundViewModel.IsSelected)
                {
                    _refundViewModel.SelectCommand.Execute(null);
                }
                else
                {
                    _refundViewModel.UnselectCommand.Execute(null);
                }
            }

            private void RefundViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
            {
                // Matches because nameof(IsSelected) is "IsSelected", the same property name the
                // view model raises.
                if (e.PropertyName == nameof(IsSelected))
                {
                    RaiseNotifyPropertyChanged(nameof(IsSelected));
                }
            }
        }

        private class InternalPaymentMethodData : OperateMethodData
        {
            private PaymentViewModel _paymentViewModel;

            /// <summary>
            /// Leaves _paymentViewModel null, so IsSelected stays false and Select returns at once.
            /// </summary>
            public InternalPaymentMethodData() : base(null)
            {
            }

            public InternalPaymentMethodData(PaymentViewModel paymentViewModel) : base(paymentViewModel)
            {
                if (paymentViewModel != null)
                {
                    _paymentViewModel = paymentViewModel;
                    _paymentViewModel.PropertyChanged -= PaymentViewModelPropertyChanged;
                    _paymentViewModel.PropertyChanged += PaymentViewModelPropertyChanged;
                }
            }

            public override bool IsSelected => _paymentViewModel != null && _paymentViewModel.IsSelected;

            protected override void Select()
            {
                if (_paymentViewModel == null) { return; }

                // In ShowDialog mode, clicking an already selected payment runs ReviewCommand
                // instead of unselecting it; in every other mode the click toggles.
                if (_paymentViewModel.SelectionMode == PaymentSelectionMode.ShowDialog)
                {
                    if (!_paymentViewModel.IsSelected)
                    {
                        _paymentViewModel.SelectCommand.Execute(null);
                    }
                    else
                    {
                        _paymentViewModel.ReviewCommand.Execute(null);
                    }
                }
                else
                {
                    if (!_paymentViewModel.IsSelected)
                    {
                        _paymentViewModel.SelectCommand.Execute(null);
                    }
                    else
                    {
                        _paymentViewModel.UnselectCommand.Execute(null);
                    }
                }
            }
            
            private void PaymentViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
            {
                if (e.PropertyName == nameof(IsSelected))
                {
                    RaiseNotifyPropertyChanged(nameof(IsSelected));
                }
            }
        }
    }
}
