/*
 * Read-only coupon view for the balance payment of an appointment order. It shows the coupons the
 * appointment already used and their discount, but does not let them change. Load is emptied so
 * the base coupon query never runs. RefreshAppointmentCouponInfo fills the amount and the count
 * text. The select and remove commands only show a refusal message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.Core;
using PosTouch.Views;
using PeltaLin.PaymentModule;

namespace PosTouch.ViewModels.Payments
{
    /// <summary>
    /// 预订单尾款支付界面中，已使用优惠券的只读查看视图模型
    /// </summary>
    public class AppointmentReadonlyCouponSelectViewModel : CouponSelectViewModel
    {
        /// <summary>
        /// Filtered appointment coupon logs; never null.
        /// </summary>
        private readonly List<PromotionCouponCodeUseByAppointmentLog> appointmentCouponLogs;

        public AppointmentReadonlyCouponSelectViewModel(
            PaymentPageViewModel pageViewModel,
            PaymentCaculateContext context,
            IEnumerable<PromotionCouponCodeUseByAppointmentLog> appointmentCouponLogs)
            : base(pageViewModel, context)
        {
            // Keeps logs that have a coupon code or a positive coupon id; a null input becomes an
            // empty list.
            this.appointmentCouponLogs = appointmentCouponLogs?.Where(t => t != null && (!string.IsNullOrWhiteSpace(t.promotionCouponCode) || t.promotionCouponId > 0)).ToList()
                ?? new List<PromotionCouponCodeUseByAppointmentLog>();
        }

        public override void Load()
        {
            // 不走券库查询接口，避免只读优惠券被重新计算
        }

        /// <summary>
        /// The count comes from the filtered list, so 2 valid logs show the localized "已用{0}张" text
        /// with 2.
        /// </summary>
        public void RefreshAppointmentCouponInfo(decimal usedCouponDiscountMoney)
        {
            this.Amount = usedCouponDiscountMoney;
            this.DetailContent = string.Format(LocalizeExtensions.Localize("已用{0}张"), appointmentCouponLogs.Count);
        }

        public override IViewCommand SelectCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    AppMessageBox.Show(LocalizeExtensions.Localize("预订单已使用的优惠券不允许在尾款中修改！"));
                    // Shows the refusal, then hands the page's operate area back to the page view
                    // model.
                    pageViewModel.PaymentOpratePageData = pageViewModel;
                });
            }
        }

        public override IViewCommand RemoveCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    AppMessageBox.Show(LocalizeExtensions.Localize("预订单已使用的优惠券不允许在尾款中修改！"));
                });
            }
        }
    }
}
