/*
 * Holds one coupon row in a coupon selection list, built either from a CouponDto or directly from
 * a domain PromotionCoupon. Selection goes through Select or UseCoupon. An item that has a DTO but
 * no PromotionCoupon asks the owning CouponSelectViewModel to search its code, while an item that
 * holds a PromotionCoupon just sets or toggles IsSelected. Each change to IsSelected calls back
 * into the owner to refresh the selected count and, on deselection, to remove custom-code coupons.
 * After a selection attempt the owner refreshes the enable state of its items, and GetCouponCosts
 * turns the item into a single CouponCost.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Core;
using PeltaLin.UIKit;
using System.Windows.Input;
using PeltaLin.UIKit.Commands;
using System;
using System.Collections.Generic;

namespace PeltaLin.PaymentModule
{
    public class CouponItemViewModel : Bindable
    {
        private PeltaLin.Domain.Objects.PromotionCoupon _promotionCoupon;
        private string _name;
        private string _code;
        private DateTime? _beginTime;
        private DateTime? _endTime;
        private bool _isSelected = false;
        private bool enableUseNow = true;
        private bool enableUseInOrder = true;

        /// <summary>
        /// Owning list view model; the IsSelected setter and both selection methods call it, so it
        /// must not be null.
        /// </summary>
        protected CouponSelectViewModel _couponSelectViewModel;

        public CouponItemViewModel(CouponDto coupon, CouponSelectViewModel couponSelectViewModel)
        {
            Coupon = coupon;
            PromotionCouponUid = coupon.CouponUId;
            Name = Coupon.Name;
            Code = Coupon.Code;
            this.BeginTime = Coupon.BeginTime;
            this.EndTime = Coupon.EndTime;
            _couponSelectViewModel = couponSelectViewModel;
            
            SelectCommand = new RelayCommand(Select);
        }

        public CouponItemViewModel(PeltaLin.Domain.Objects.PromotionCoupon coupon, CouponSelectViewModel couponSelectViewModel)
        {
            // Writes the field directly because the PromotionCoupon setter ignores non-null values
            // when Coupon is null, as it is for this constructor.
            _promotionCoupon = coupon;
            PromotionCouponUid = coupon.Uid;
            Name = PromotionCoupon.Name;
            Code = PromotionCoupon.Code;
            this.BeginTime = PromotionCoupon.StartDate;
            this.EndTime = PromotionCoupon.EndDate;
            _couponSelectViewModel = couponSelectViewModel;

            SelectCommand = new RelayCommand(Select);
        }

        public Int64 PromotionCouponUid { get; set; }
        public String InputCode { get; set; }
        public Boolean IsCustomCode
        {
            get
            {
                // True only when a PromotionCoupon exists, enableCustomCode is 1, customCode is
                // non-empty and equals InputCode by ordinal comparison; for example, customCode
                // "ABC" with InputCode "abc" gives false.
                if(PromotionCoupon == null || PromotionCoupon.enableCustomCode != 1 || string.IsNullOrEmpty(PromotionCoupon.customCode) || PromotionCoupon.customCode != InputCode)
                {
                    return false;
                }
                return true;
            }
        }
        public CouponDto Coupon { get; }

        public PeltaLin.Domain.Objects.PromotionCoupon PromotionCoupon
        {
            get => _promotionCoupon;
            set
            {
                // Accepts a coupon only if it matches the DTO's CouponCode by both uid and code,
                // and accepts null only when a DTO exists; any other assignment leaves the current
                // value unchanged.
                if (Coupon != null && value != null && Coupon.CouponCode != null && Coupon.CouponCode.promotionCouponUid == value.Uid && Coupon.CouponCode.code == value.Code)
                {
                    _promotionCoupon = value;
                }
                else if (Coupon != null && value == null)
                {
                    _promotionCoupon = value;
                }
            }
        }

        

        public string Name { get => _name; set { _name = value; RaiseNotifyPropertyChanged(nameof(Name)); } }

        public string Code { get => _code; set { _code = value; RaiseNotifyPropertyChanged(nameof(Code)); } }

        public DateTime? BeginTime { get => _beginTime; set { _beginTime = value; RaiseNotifyPropertyChanged(nameof(BeginTime)); } }

        public DateTime? EndTime { get => _endTime; set { _endTime = value; RaiseNotifyPropertyChanged(nameof(EndTime)); } }

        public Boolean EnableUseNow { get => enableUseNow; set { enableUseNow = value; RaiseNotifyPropertyChanged(nameof(EnableUseNow)); } }

        public Boolean EnableUseInOrder { get => enableUseInOrder; set { enableUseInOrder = value; RaiseNotifyPropertyChanged(nameof(EnableUseInOrder)); } }
        /// <summary>
        /// Plain property that raises no change notification.
        /// </summary>
        public Boolean InOptimalScheme { get; set; }

        public bool IsSelected
        {
            get => _isSelected;
            internal set
            {
                // The field is set before the callbacks so the owner reads the new state; the
                // callbacks run even when the value does not change.
                _isSelected = value;

                if (!IsSelected)
                {
                    _couponSelectViewModel.RemoveCustomCodeCoupon(this);
                }

                _couponSelectViewModel.RefreshSelectedCouponCountInfo();
                RaiseNotifyPropertyChanged(nameof(IsSelected));
            }
        }

        public ICommand SelectCommand { get; private set; }

        public void UseCoupon()
        {
            // Unlike Select, an item that already has a PromotionCoupon is always selected here
            // rather than toggled, and the search runs in non-batch mode.
            if (PromotionCoupon == null && Coupon != null)
            {
                if (_couponSelectViewModel.SearchCoupon(Coupon.Code, false))
                {
                    IsSelected = true;
                }
                else if (IsSelected && PromotionCoupon == null)
                {
                    IsSelected = false;
                }
            }
            else
            {
                IsSelected = true;
            }

            _couponSelectViewModel.RefreshCouponItemsEnableNow();

            // Raised again so bindings update even when no branch assigned IsSelected, such as a
            // failed search on an unselected item.
            RaiseNotifyPropertyChanged(nameof(IsSelected));
        }

        /// <summary>
        /// Selects or deselects the coupon.
        /// </summary>
        /// <param name="isBatchSelect">Is in batch select mode.</param>
        public void Select(bool isBatchSelect)
        {
            if (PromotionCoupon == null && Coupon != null)
            {
                if (_couponSelectViewModel.SearchCoupon(Coupon.Code, isBatchSelect))
                {
                    IsSelected = true;
                }
                else if (IsSelected && PromotionCoupon == null)
                {
                    IsSelected = false;
                }
            }
            else
            {
                // Items holding a PromotionCoupon flip their selection on each call.
                IsSelected = !IsSelected;
            }

            _couponSelectViewModel.RefreshCouponItemsEnableNow();

            RaiseNotifyPropertyChanged(nameof(IsSelected));
        }

        /// <summary>
        /// Target of SelectCommand, so command invocations always run in non-batch mode.
        /// </summary>
        public void Select()
        {
            Select(false);
        }

        /// <summary>
        /// Always yields exactly one cost. ScanCode uses InputCode when it is set and falls back to
        /// Code, and CouponCode is null for items built from a PromotionCoupon.
        /// </summary>
        public virtual IEnumerable<CouponCost> GetCouponCosts()
        {
            return new CouponCost[1] {
                new CouponCost() {
                    CouponCode = Coupon?.CouponCode,
                    PromotionCoupon = PromotionCoupon,
                    ScanCode = InputCode ?? Code
                }
            };
        }
    }
}
