/*
 * Wraps one coupon code of a queried coupon order as a selectable row in the sale history list.
 * StateInfo and Enable work out the display text and whether the row can be refunded from the
 * code's use time, the code state and the order state. Changing IsSelected calls back into the
 * parent view model, which recounts the selected rows and their total price.
 */
using System;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.PromotionCouponModule.PromotionCouponSellHistory.ViewModels
{
    public class PromotionCouponItem: Bindable
    {
        /// <summary>
        /// The parent must not be null, because the IsSelected setter calls Refresh on it.
        /// </summary>
        public PromotionCouponItem(PromotionCouponSellHistoryViewModel parentViewModel
            , CouponOrder order
            , CouponCodeInfo couponCodeInfo)
        {
            this.CouponOrder = order;
            this.CouponCodeInfo = couponCodeInfo;
            this.ParentViewModel = parentViewModel;
        }

        public PromotionCouponSellHistoryViewModel ParentViewModel
        {
            get;
            set;
        }

        public CouponOrder CouponOrder
        {
            get;
            set;
        }

        public CouponCodeInfo CouponCodeInfo
        {
            get;
            set;
        }

        public string StateInfo
        {
            get
            {
                if (this.CouponCodeInfo == null)
                {
                    return "";
                }

                // A use time later than DateTime.MinValue counts as used. The row shows the date
                // as yyyy.MM.dd, then a line break, then the time as HH:mm.
                if (this.CouponCodeInfo.useDateTime.HasValue && this.CouponCodeInfo.useDateTime.Value > DateTime.MinValue)
                {
                    return this.CouponCodeInfo.useDateTime.Value.ToString("yyyy.MM.dd") + Environment.NewLine + this.CouponCodeInfo.useDateTime.Value.ToString("HH:mm");
                }
                else
                {
                    // When there is no real use time, code states 0 and 2 show as refunded and any
                    // other state shows as unused.
                    if (this.CouponCodeInfo.couponCodeState == 0 || this.CouponCodeInfo.couponCodeState == 2)
                    {
                        return "已退款".Localize();
                    }
                    else
                    {
                        return "未使用".Localize();
                    }
                }
            }
        }

        public bool Enable
        {
            get
            {
                if (this.CouponOrder == null || this.CouponCodeInfo == null)
                {
                    return false;
                }
                else
                {
                    // A row can be refunded only when the order state is 4, the code state is 1
                    // and the use time is null or DateTime.MinValue. If either object is null, the
                    // row is disabled.
                    if (this.CouponOrder.couponOrderState == 4
                        && this.CouponCodeInfo.couponCodeState == 1
                        && (this.CouponCodeInfo.useDateTime == null || this.CouponCodeInfo.useDateTime == DateTime.MinValue))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
        }

        private bool isSelected;
        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                // Every assignment notifies the view and makes the parent recompute its totals,
                // even when the value does not change.
                isSelected = value;
                this.RaiseNotifyPropertyChanged("IsSelected");

                this.ParentViewModel.Refresh();
            }
        }
    }
}
