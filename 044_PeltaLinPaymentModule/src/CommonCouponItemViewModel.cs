/*
 * Wraps one CommonCouponItem as a bindable row for the coupon payment view. It copies the coupon's
 * fields, keeps Quantity between MinConsume and MaxConsume, tracks selection and usability, and
 * removes itself by asking the parent view model to drop its coupon code. Both constructor
 * arguments must be non-null, since the parent's Controller and every coupon field are read at
 * once.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;

namespace PeltaLin.PaymentModule
{
    public class CommonCouponItemViewModel : Bindable
    {
        private CommonCouponPaymentViewModel paymentViewModel;
        private PaymentViewController controller;
        private int quantity;
        private bool _isSelected = false;
        private bool _canUse = false;
        private string _unavailableReason;
        public CommonCouponItemViewModel(CommonCouponItem commonCouponItem, CommonCouponPaymentViewModel paymentViewModel)
        {
            this.paymentViewModel = paymentViewModel;
            this.controller = paymentViewModel.Controller;
            this.CouponType = commonCouponItem.couponType;
            this.CouponName = commonCouponItem.couponName;
            this.CouponCode = commonCouponItem.couponCode;
            // MaxConsume and MinConsume must be set before Quantity, because its setter clamps to
            // them.
            this.MaxConsume = commonCouponItem.maxConsume;
            this.MinConsume = commonCouponItem.minConsume;
            this.Price = commonCouponItem.originalPrice;
            this.DealValue = commonCouponItem.dealValue;
            this.CouponsAmount = commonCouponItem.totalAmount;
            this.CouponItem = commonCouponItem;
            // Starts at minConsume when it is positive, else at 1, and is then clamped; with both
            // limits at 0, the 1 becomes 0.
            this.Quantity = commonCouponItem.minConsume > 0 ? commonCouponItem.minConsume : 1;
            // A null canUse counts as usable.
            this.CanUse = commonCouponItem.canUse ?? true;

            if(!CanUse)
            {
                this.IsSelected = false;
            }

            this.UnavailableReason = commonCouponItem.unavailableReason;

            RemoveCommand = new ActionCommand(Remove);
        }

        public CommonCouponItem CouponItem { get; set; }
        public CommonCouponPaymentViewModel PaymentViewModel => paymentViewModel;
        public string CouponName { get; set; }
        public string CouponCode { get; set; }
        public decimal Price { get; set; }
        public decimal DealValue { get; set; }
        public decimal CouponsAmount { get; set; }
        public int CouponType { get; set; }
        public int MaxConsume { get; set; }
        public int MinConsume { get; set; }
        public int Quantity
        {
            get
            {
                return quantity;
            }
            set
            {
                ModifyQuantity(value);
            }
        }
        public decimal TotalAmount { get; set; }
        public int LastUseQuantity { get; set; }
        public void ModifyQuantity(int qty)
        {
            // Max is applied before min, so min wins when the limits cross: with min 2 and max 5,
            // 7 gives 5 and 0 gives 2; with min 4 and max 3, any value gives 4.
            if(qty > MaxConsume)
            {
                qty = MaxConsume;
            }
            if(qty < MinConsume)
            {
                qty = MinConsume;
            }
            quantity = qty;
            // TotalAmount takes the coupon's total amount as given, and both notifications fire on
            // every call, changed or not.
            TotalAmount = this.CouponsAmount;
            RaiseNotifyPropertyChanged(nameof(Quantity));
            RaiseNotifyPropertyChanged(nameof(TotalAmount));
        }

        private void Remove()
        {
            // The parent removes by coupon code, not by this instance.
            paymentViewModel.RemoveCouponItem(CouponCode);
        }
        public IViewCommand RemoveCommand { get; private set; }
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                // Notifies on every set, even when the value is the same.
                _isSelected = value;
                RaiseNotifyPropertyChanged(nameof(IsSelected));
            }
        }
        
        public bool CanUse 
        {
            get => _canUse;
            private set
            {
                _canUse = value;
                RaiseNotifyPropertyChanged(nameof(CanUse));
            }
        }
        
        public string UnavailableReason
        {
            get => _unavailableReason;
            private set
            {
                _unavailableReason = value;
                RaiseNotifyPropertyChanged(nameof(UnavailableReason));
            }
        }
    }
}
