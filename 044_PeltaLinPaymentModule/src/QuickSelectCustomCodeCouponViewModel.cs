/*
 * Offers a quick row of custom-code coupons on the payment page, driven by a rule read from the
 * coupon repository. InitData decides whether the entry shows, keeps the rule and fills the list.
 * Select rebuilds the list, finds the coupon by its custom code, and either selects it at once or
 * opens a dialog, depending on the rule's useType. Both paths finish through the page's
 * CouponSelectViewModel, which also supplies the coupon view models listed here.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// 优惠券快捷选择窗口ViewModel
    /// </summary>
    public class QuickSelectCustomCodeCouponViewModel : ComponentViewModel
    {
        private ObservableCollection<CustomCodeCouponViewModel> _customCodeCoupons = new ObservableCollection<CustomCodeCouponViewModel>();
        PosShowCustomCodeRule _posShowCustomCodeRule;

        public QuickSelectCustomCodeCouponViewModel(PaymentPageViewModel paymentPageViewModel)
            : base(paymentPageViewModel) {
            this.CustomCodeCoupons = new ReadOnlyObservableCollection<CustomCodeCouponViewModel>(this._customCodeCoupons);
            this.SelectCommand = new ActionCommand<String>(Select);
        }

        /// <summary>
        /// Only the RootPage and Shopping entrances load the rule; elsewhere ShowEntrance stays
        /// false. The entry shows only when showCodeForPos equals 1, and the list is filled only
        /// then.
        /// </summary>
        internal void InitData() {
            this.ShowEntrance = false;
            if (this.PaymentEntrance == PaymentEntrance.RootPage || this.PaymentEntrance == PaymentEntrance.Shopping) {
                ICouponRepository couponRepository = ObjectsContainer.GetObject<ICouponRepository>();
                this._posShowCustomCodeRule = couponRepository.GetPosShowCustomCodeRule();
                if(this._posShowCustomCodeRule != null) {
                    this.ShowEntrance = this._posShowCustomCodeRule.showCodeForPos == 1;
                }
                if (this.ShowEntrance) {
                    this.UpdateDisplayedCustomCodeCouponsList(this._posShowCustomCodeRule);
                }
            }
        }

        public ReadOnlyObservableCollection<CustomCodeCouponViewModel> CustomCodeCoupons { get; }
        #region 选择优惠券
        public ICommand SelectCommand { get; }

        /// <summary>
        /// Rebuilds the list first so the lookup sees current coupon view models. A null rule
        /// leaves the list empty, so no coupon is found and the rule is not dereferenced; a code
        /// with no match does nothing.
        /// </summary>
        public void Select(String code) {
            this.UpdateDisplayedCustomCodeCouponsList(this._posShowCustomCodeRule);
            CustomCodeCouponViewModel couponViewModel = this._customCodeCoupons.FirstOrDefault(o => o.CustomCode == code);
            if (couponViewModel != null) {
                // useType 1 applies one unit and confirms only when the coupon was not already
                // selected and its Select succeeds. Any other useType confirms only when the
                // dialog returns OK.
                if (this._posShowCustomCodeRule.useType == 1) { //直接使用
                    couponViewModel.Quantity = 1;
                    if (!couponViewModel.IsSelected && couponViewModel.Select()) {
                        this.Confirm();
                    }
                }
                else {
                    if (this.PaymentPageViewModel.Controller.OpenSelectCustomCodeCouponDialog(couponViewModel) == MessageBoxResult.OK) {
                        this.Confirm();
                    }
                }
            }
        }

         
        public void Confirm() {
            this.PaymentPageViewModel.CouponSelectViewModel.Confirm();
        }
        #endregion

        /// <summary>
        /// 根据优惠券Uid顺序排序外层列表
        /// </summary>
        /// <param name="rule">定制二维码且促发优惠的规则</param>
        private void UpdateDisplayedCustomCodeCouponsList(PosShowCustomCodeRule rule) {
            // Clears first, so a null rule or an empty uid list leaves the list empty rather than
            // stale.
            this._customCodeCoupons.Clear();
            if (rule is null) {
                return;
            }
            List<String> couponUidList = rule.GetCouponUids();
            if (couponUidList is null || !couponUidList.Any()) {
                return;
            }
            // The coupon selector's Select runs before CustomCodeCouponCategories is read. The
            // category with Uid -1 is the source, and a missing category gives an empty list.
            this.PaymentPageViewModel.CouponSelectViewModel.Select();
            List<CustomCodeCouponViewModel> customCodeCouponViewModels = this.PaymentPageViewModel.CouponSelectViewModel.CustomCodeCouponCategories.FirstOrDefault(o => o.Uid == -1)?.CustomCodeCoupons?.ToList() ?? new List<CustomCodeCouponViewModel>();
            List<CustomCodeCouponViewModel> tmpCustomCodeCouponViewModels = new List<CustomCodeCouponViewModel>();
            // Order follows the rule's uid list, and uids with no matching coupon are skipped.
            // Uids "7","3" against coupons 3, 7 and 9 show 7 then 3, and the uids are compared as
            // strings.
            foreach (String couponUid in couponUidList) {
                CustomCodeCouponViewModel customCodeCouponViewModel = customCodeCouponViewModels.FirstOrDefault(o => o.Coupon.Uid.ToString() == couponUid);
                if (customCodeCouponViewModel != null) {
                    tmpCustomCodeCouponViewModels.Add(customCodeCouponViewModel);
                }
            }
            this._customCodeCoupons.AddRange(tmpCustomCodeCouponViewModels);
        }
    }
}
