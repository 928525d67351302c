/*
 * Adapts PaymentViewModel objects into bindable items for payment method views. PaymentMethodData
 * creates a SelectCommand bound to the abstract Select when it is constructed. The factory returns
 * one of three private subclasses. The payment item forwards select and unselect toggles to its
 * PaymentViewModel and relays that object's IsSelected changes. The refund item and the
 * placeholder report IsSelected as false and ignore Select.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;

namespace PeltaLin.PaymentModule.Views {
    /// <summary>
    /// PaymentMethod用ViewのModel
    /// </summary>
    public abstract class PaymentMethodData:Core.Bindable {

        private PaymentViewModel _dataSource = null;

        /// <summary>
        /// 選ばれているかどうか
        /// </summary>
        public abstract bool IsSelected { get; }

        /// <summary>
        /// 選択
        /// </summary>
        protected abstract void Select();

        /// <summary>
        /// The delegate passed here dispatches virtually, so the command runs the concrete
        /// subclass's Select override. The internal access keeps subclasses within this assembly.
        /// </summary>
        internal PaymentMethodData() {
            this.SelectCommand = new Core.ActionCommand(this.Select);
        }

        /// <summary>
        /// DataSource
        /// </summary>
        public PaymentViewModel DataSource {
            get { return this._dataSource; }
            // Only subclasses set this, once, in their constructors; the placeholder never sets it
            // and keeps null.
            protected set {
                this._dataSource = value;
                this.RaiseNotifyPropertyChanged("DataSource");
            }
        }

        /// <summary>
        /// Select
        /// </summary>
        public ICommand SelectCommand { get; private set; }

    }

    internal static class PaymentMethodDataFactory {

        /// <summary>
        /// A null argument throws here instead of producing an item without a DataSource.
        /// </summary>
        public static PaymentMethodData CreatePaymentMethodData(PaymentViewModel paymentViewModel) {
            if (paymentViewModel == null) {
                throw new ArgumentNullException("paymentViewModel");
            }
            return new InternalPaymentMethodData(paymentViewModel);
        }

        public static PaymentMethodData CreateRefoundMethodData(PaymentViewModel paymentViewModel) {
            if (paymentViewModel == null) {
                throw new ArgumentNullException("paymentViewModel");
            }
            return new InternalRefoundMethodData(paymentViewModel);
        }

        /// <summary>
        /// The placeholder has no DataSource, and its command does nothing when executed.
        /// </summary>
        public static PaymentMethodData CreatePlaceholder() {
            return new InternalPlaceholder();
        }

        private class InternalPlaceholder:PaymentMethodData {

            public InternalPlaceholder() {
                //do nothing
            }

            public override bool IsSelected {
                get { return false; }
            }

            protected override void Select() {
                //do nothing
            }
        }

        private class InternalRefoundMethodData:PaymentMethodData {

            public InternalRefoundMethodData(PaymentViewModel paymentViewModel) {
                if (paymentViewModel != null) {
                    this.DataSource = paymentViewModel;
                }
            }

            public override bool IsSelected {
                get { return false; }
            }

            protected override void Select() {
                //do nothing
            }
        }

        private class InternalPaymentMethodData:PaymentMethodData {

            public InternalPaymentMethodData() {

            }

            public InternalPaymentMethodData(PaymentViewModel paymentViewModel) {
                if (paymentViewModel != null) {
                    this.DataSource = paymentViewModel;
                    // Removing before adding means the handler is attached exactly once. Removing
                    // a handler that is not attached has no effect. The subscription keeps this
                    // item referenced by the PaymentViewModel.
                    this.DataSource.PropertyChanged -= this.PaymentViewModelPropertyChanged;
                    this.DataSource.PropertyChanged += this.PaymentViewModelPropertyChanged;
                }
            }

            public override bool IsSelected {
                // This is read live from DataSource rather than stored, so the relayed
                // notification always matches the current value.
                get { return this.DataSource != null && this.DataSource.IsSelected; }
            }

            /// <summary>
            /// Toggles through the wrapped commands. If DataSource.IsSelected is false,
            /// SelectCommand runs; if it is true, UnselectCommand runs. This item's IsSelected then
            /// updates through the PropertyChanged relay.
            /// </summary>
            protected override void Select() {
                if (this.DataSource == null) {
                    return;
                }
                if (this.DataSource.IsSelected == false) {
                    this.DataSource.SelectCommand.Execute(null);
                } else {
                    this.DataSource.UnselectCommand.Execute(null);
                }
            }

            private void PaymentViewModelPropertyChanged(object sender, PropertyChangedEventArgs e) {
                // All other property changes on the PaymentViewModel are ignored.
                if (e.PropertyName == "IsSelected") {
                    RaiseNotifyPropertyChanged("IsSelected");
                }
            }
        }
    }
}
