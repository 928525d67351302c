/*
 * Stands for one scanned code that yields several third-party promotion coupons and lets the user
 * choose how many to use. Quantity starts at the full count. Each change selects the first
 * Quantity detail rows, clears the rest and asks the owning selection view model to refresh its
 * count. GetCouponCosts turns the first Quantity coupons into cost entries that share the scan
 * code and the full coupon list.
 */
using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.PaymentModule.ViewModel.OrderOperate.Coupon
{
    public class ThridCouponItemViewModel : CouponItemViewModel
    {
        private IEnumerable<PromotionCoupon> _thridCoupons;
        private int _maxQuantity;
        private int _quantity;
        private IEnumerable<ThridCouponDetailViewModel> _details;

        public ThridCouponItemViewModel(
            PromotionCoupon coupon,
            IEnumerable<PromotionCoupon> thridCoupons,
            CouponSelectViewModel couponSelectViewModel)
            : base(coupon, couponSelectViewModel)
        {
            // The sequence is enumerated again by BuildDetails and ElementAt, so it must yield the
            // same items each time.
            _maxQuantity = thridCoupons.Count();
            // Writing the field skips the setter, since details are not built yet; the call below
            // applies the selection once they exist.
            _quantity = MaxQuantity;
            _thridCoupons = thridCoupons;
            _details = BuildDetails(thridCoupons);
            // This already calls the base class's selection view model during construction.
            OnQuantityChanged();
        }

        public int MaxQuantity
        {
            get { return _maxQuantity; }
        }

        public int Quantity
        {
            get { return _quantity; }
            set 
            { 
                // No range check is made. A value above MaxQuantity selects every row, and a
                // negative one selects none.
                _quantity = value;
                OnQuantityChanged();
                this.RaiseNotifyPropertyChanged("Quantity");
            }
        }

        public IEnumerable<ThridCouponDetailViewModel> Details
        {
            get { return _details; }
            set { _details = value; this.RaiseNotifyPropertyChanged("Details"); }
        }

        private void OnQuantityChanged()
        {
            if (Details == null)
                return;

            var index = 0;
            foreach (var item in Details)
            {
                if (index < Quantity)
                {
                    item.SetSelected(true);
                }
                else
                {
                    item.SetSelected(false);
                }
                index++;
            }
            // Runs after every change, including the first one in the constructor.
            _couponSelectViewModel.RefreshSelectedCouponCountInfo();
        }

        private IEnumerable<ThridCouponDetailViewModel> BuildDetails(IEnumerable<PromotionCoupon> thridCoupons)
        {
            var details = new List<ThridCouponDetailViewModel>();
            foreach (var item in thridCoupons)
            {
                details.Add(new ThridCouponDetailViewModel(item));
            }
            return details;
        }

        public override IEnumerable<CouponCost> GetCouponCosts()
        {
            var costs = new List<CouponCost>();
            // Takes coupons in sequence order. For example, with 3 coupons and Quantity 2, entries
            // are made for coupons 0 and 1, each listing all 3 in OneCodeMultiCoupons. A Quantity
            // above the count makes ElementAt throw ArgumentOutOfRangeException.
            for (int i = 0; i < Quantity; i++)
            {
                var coupon = _thridCoupons.ElementAt(i);
                var cost = new CouponCost
                {
                    PromotionCoupon = coupon,
                    ScanCode = InputCode,
                    OneCodeMultiCoupons = _thridCoupons
                };
                costs.Add(cost);
            }
            return costs;
        }
    }
}
