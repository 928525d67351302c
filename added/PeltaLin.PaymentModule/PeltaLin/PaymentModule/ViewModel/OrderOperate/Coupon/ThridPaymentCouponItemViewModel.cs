using System.Windows.Input;
using PeltaLin.Core;
using PeltaLin.UIKit.Commands;

namespace PeltaLin.PaymentModule.ViewModel.OrderOperate.Coupon
{
    /// <summary>
    /// One row of a third-party payment coupon in the coupon lists (held in no part; written from its
    /// callers CouponItemTemplateSelector and AggregateConsumptionCouponListView, which only run its
    /// SelectCommand). Selecting toggles the row's selection.
    /// </summary>
    public class ThridPaymentCouponItemViewModel : Bindable
    {
        private bool _isSelected;

        public ThridPaymentCouponItemViewModel()
        {
            SelectCommand = new RelayCommand(Select);
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set { _isSelected = value; RaiseNotifyPropertyChanged(nameof(IsSelected)); }
        }

        public ICommand SelectCommand { get; private set; }

        public void Select()
        {
            IsSelected = !IsSelected;
        }
    }
}
