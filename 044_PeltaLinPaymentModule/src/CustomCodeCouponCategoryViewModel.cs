/*
 * Presents one custom-code coupon category to the coupon selection screen and holds the coupons
 * listed under it. Choosing the category through SelectCommand hands its Uid back to the owning
 * CouponSelectViewModel, which can then flag the choice through the internal IsSelected setter.
 * SetCustomCodeCoupons takes a raw coupon set, sorts each coupon by its date window against the
 * current clock, and publishes the ordered result as a new read-only collection with a change
 * notification.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace PeltaLin.PaymentModule
{
    public class CustomCodeCouponCategoryViewModel : Bindable
    {
        private bool _isSelected = false;
        private PromotionCouponCustomCodeCategory _category = null;
        private CouponSelectViewModel _couponSelectViewModel = null;
        /// <summary>
        /// Starts as an empty read-only wrapper, so bindings see an empty list rather than null
        /// before SetCustomCodeCoupons runs.
        /// </summary>
        private ReadOnlyObservableCollection<CustomCodeCouponViewModel> _customCodeCoupons = new ReadOnlyObservableCollection<CustomCodeCouponViewModel>(new ObservableCollection<CustomCodeCouponViewModel>());

        public CustomCodeCouponCategoryViewModel(PromotionCouponCustomCodeCategory promotionCouponCustomCodeCategory, CouponSelectViewModel couponSelectViewModel)
        {
            _category = promotionCouponCustomCodeCategory;
            _couponSelectViewModel = couponSelectViewModel;

            this.SelectCommand = new RelayCommand(
                () =>
                {
                    // The category passes its Uid rather than itself, so the owner identifies the
                    // chosen category by id.
                    _couponSelectViewModel.SelectCustomCodeCouponCategory(this.Uid);
                }
                );
        }

        public long Uid
        {
            get
            {
                return _category.Uid;
            }
        }

        public string Name
        {
            get
            {
                return _category.Name;
            }
        }

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            // Internal, so only code in this assembly, such as the owning selection view model,
            // can mark the category as chosen.
            internal set
            {
                _isSelected = value;
                this.RaiseNotifyPropertyChanged("IsSelected");
            }
        }

        public ReadOnlyObservableCollection<CustomCodeCouponViewModel> CustomCodeCoupons
        {
            get
            {
                return _customCodeCoupons;
            }
            private set
            {
                // A null assignment is replaced with an empty collection, which keeps the property
                // non-null for bindings.
                if (value == null)
                {
                    value = new ReadOnlyObservableCollection<CustomCodeCouponViewModel>(new ObservableCollection<CustomCodeCouponViewModel>());
                }
                _customCodeCoupons = value;
                this.RaiseNotifyPropertyChanged("CustomCodeCoupons");
            }
        }

        public ICommand SelectCommand { get; private set; }
        

        public void SetCustomCodeCoupons(ObservableCollection<CustomCodeCouponViewModel> coupons)
        {
            if (coupons == null)
            {
                coupons = new ObservableCollection<CustomCodeCouponViewModel>();
            }

            //分类
            var validCoupons = new List<CustomCodeCouponViewModel>();
            var inValidCoupons = new List<CustomCodeCouponViewModel>();
            var comingSoonCoupons = new List<CustomCodeCouponViewModel>();
            var noDatecoupons = new List<CustomCodeCouponViewModel>();
            // The clock is read once before the loop, so every coupon is judged against the same
            // instant.
            var current = DateTime.Now;

            foreach (var c in coupons)
            {
                var p = c.Coupon;
                // With both dates set, a coupon is current when now falls inside the closed range,
                // upcoming when now is before the start, and past its end otherwise. For example,
                // a start on the 1st, an end on the 10th and now on the 5th puts the coupon in the
                // valid list.
                if(p.StartDate!=null && p.EndDate!=null)
                {
                    if (current >= p.StartDate && current <= p.EndDate)
                    {
                        validCoupons.Add(c);
                        continue;
                    }
                    if(current<p.StartDate)
                    {
                        comingSoonCoupons.Add(c);
                        continue;
                    }
                    inValidCoupons.Add(c);
                    continue;
                }
                // A start date alone means upcoming while the start lies ahead, and undated once
                // it has passed.
                if(p.StartDate!=null)
                {
                    if (current < p.StartDate)
                    {
                        comingSoonCoupons.Add(c);
                    }
                    else
                    {
                        noDatecoupons.Add(c);
                    }
                    continue;
                }
                // An end date alone means expired once the end has passed, and undated until then.
                if (p.EndDate != null)
                {
                    if (current > p.EndDate)
                    {
                        inValidCoupons.Add(c);
                    }
                    else
                    {
                        noDatecoupons.Add(c);
                    }
                    continue;
                }
                noDatecoupons.Add(c);
            }
            // The published order is current coupons with the latest start first, then upcoming
            // ones with the nearest start first, then undated ones in their input order. Coupons
            // past their end date are not part of it.
            var newCoupons = new List<CustomCodeCouponViewModel>();
            newCoupons.AddRange(validCoupons.OrderByDescending(o => o.Coupon.StartDate).ToList());
            newCoupons.AddRange(comingSoonCoupons.OrderBy(o => o.Coupon.StartDate).ToList());
            newCoupons.AddRange(noDatecoupons);

            // Assigning through the setter replaces the whole collection and raises the change
            // notification, so bound lists rebind instead of updating item by item.
            CustomCodeCoupons = new ReadOnlyObservableCollection<CustomCodeCouponViewModel>(new ObservableCollection<CustomCodeCouponViewModel>(newCoupons));
        }
    }
}
