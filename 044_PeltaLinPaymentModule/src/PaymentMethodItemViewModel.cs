/*
 * Wraps a PaymentViewModel as a selectable list item. Assigning IsSelected stores the flag, calls
 * OnSelected or OnUnselected with this item, and then raises the IsSelected change notification.
 */
using System;

namespace PeltaLin.PaymentModule {
    public class PaymentMethodItemViewModel : Core.Bindable {
        public PaymentMethodItemViewModel(PaymentViewModel paymentViewModel) {
            if (paymentViewModel == null) {
                throw new ArgumentNullException();
            }
            this.PaymentViewModel = paymentViewModel;
        }

        private bool _isSelected;
        public PaymentViewModel PaymentViewModel { get; }

        public bool IsSelected {
            get { return this._isSelected; }
            // The callbacks run on every assignment, even when the value is unchanged. They run
            // before the notification, and by then the field already holds the new value.
            set {
                this._isSelected = value;
                if (this._isSelected) {
                    this.OnSelected?.Invoke(this);
                } else {
                    this.OnUnselected?.Invoke(this);
                }
                this.RaiseNotifyPropertyChanged(nameof(this.IsSelected));
            }
        }
        public Action<PaymentMethodItemViewModel> OnSelected { get; set; }

        public Action<PaymentMethodItemViewModel> OnUnselected { get; set; }
    }
}
