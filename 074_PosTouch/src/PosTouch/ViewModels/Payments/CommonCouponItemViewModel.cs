/*
 * Wraps one coupon item for a payment list, giving display text and a quantity kept between the
 * coupon's minimum and maximum consume counts by the add and subtract commands. Setting Quantity
 * announces both Quantity and TotalAmount, so the shown total follows each step. Removal is handed
 * to the owner through RemoveAction, keyed by the coupon code.
 */
using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit;
using PeltaLin.Core;
using PosTouch.Views;
using System;

namespace PosTouch.ViewModels.Payments
{
    public class CommonCouponItemViewModel : BaseWinFormViewModel<CommonCouponItemViewModel>
    {
        public Action<string> RemoveAction { get; set; }
        public CommonCouponItemViewModel(CommonCouponItem commonCouponItem)
        {
            this.CouponItem = commonCouponItem;
            // Starts at minConsume when it is positive, otherwise at 1; for example minConsume 3
            // gives 3, and minConsume 0 gives 1.
            this.Quantity = commonCouponItem.minConsume > 0 ? commonCouponItem.minConsume : 1;
        }

        public CommonCouponItem CouponItem { get; set; }

        public string CouponName
        {
            get
            {
                return CouponItem.couponName;
            }
        }

        public string CouponCode
        {
            get
            {
                return CouponItem.couponCode;
            }
        }

        public string Price
        {
            get
            {
                return "售价：".Localize() + AppConvert.ToMoney(CouponItem.originalPrice, false);
            }
        }

        public string TotalAmount
        {
            get
            {
                // Type 101 shows a fixed whole-order text instead of an amount; other types
                // multiply dealValue by Quantity, for example 5 × 3 = 15.
                if (CouponItem.couponType == 101)
                    return "套餐券整单抵扣".Localize();
                else
                    return AppConvert.ToMoney(CouponItem.dealValue * Quantity, false);
            }
        }

        public int MaxConsume
        {
            get
            {
                return CouponItem.maxConsume;
            }
        }

        private int quantity;
        public int Quantity
        {
            get { return quantity; }
            set
            {
                this.quantity = value;
                NotifyPropertyChanged(T => T.Quantity);
                // TotalAmount is derived from Quantity, so it must be announced here too or the
                // bound total would stay stale.
                NotifyPropertyChanged(T => T.TotalAmount);
            }
        }

        public IViewCommand AddNumberCommand
        {
            get
            {
                return new ActionCommand(delegate (object obj)
                { 
                    // If MaxConsume is at or below the current quantity, adding does nothing.
                    if (Quantity < MaxConsume)
                        Quantity += 1;
                });
            }
        }

        public IViewCommand SubtractNumberCommand
        {
            get
            {
                return new ActionCommand(delegate (object obj)
                {
                    // Keeps the quantity from dropping below minConsume or below 1.
                    if (Quantity > CouponItem.minConsume && Quantity > 1)
                        Quantity -= 1;
                });
            }
        }

        public IViewCommand RemoveCommand
        {
            get
            {
                return new ActionCommand(delegate (object obj)
                {
                    // Does nothing when no RemoveAction has been assigned.
                    RemoveAction?.Invoke(CouponCode);
                });
            }
        }
    }
}
