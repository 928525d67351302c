/*
 * Payment calculation context for an appointment balance payment. Coupons already used during the
 * appointment are shown read-only, and the discount they gave is taken off the cart total after
 * every promotion run. On the first run the discount is derived as the cart total minus the
 * appointment's rest amount. lastRestoredBalanceAmount lets a later run that left the
 * already-reduced total in place skip subtracting again. Requested payable amounts have the
 * discount added back before they reach the base class. AdjustSceneMarketingRules recomputes each
 * item's matched scene-marketing rules using the appointment's coupon codes.
 */
using System.Collections.Generic;
using System.Linq;
using PeltaLin;
using PeltaLin.CheckoutManage;
using PeltaLin.Core.Json;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PosBarFramework;
using PosTouch.Config;

namespace PosTouch.ViewModels.Payments.PaymentCaculateContexts.Appointment.Baking
{
    /// <summary>
    /// 预订单尾款支付上下文：已使用优惠券只读展示，是否使用优惠券可编辑。
    /// </summary>
    public class AppointmentReadonlyCouponTicketPaymentCaculateContext : TicketPaymentCaculateContext, IAppointmentCouponDiscountContext
    {
        /// <summary>
        /// The appointment's rest amount; if there is none, the cart total at construction;
        /// otherwise 0.
        /// </summary>
        private readonly decimal originalAppointmentBalanceAmount;
        /// <summary>
        /// Ensures the appointment coupon discount is derived only on the first promotion run.
        /// </summary>
        private bool appointmentCouponDiscountInitialized;
        /// <summary>
        /// Cart total left by the last subtraction; null until the first one.
        /// </summary>
        private decimal? lastRestoredBalanceAmount;

        public AppointmentReadonlyCouponTicketPaymentCaculateContext(
            ShoppingcartExternalInfo shoppingcartExternalInfo,
            List<PromotionCouponCodeUseByAppointmentLog> promotionCouponCodeUseByAppointmentLogs) : base(shoppingcartExternalInfo)
        {
            // Same filter as the read-only coupon view: only logs with a code or a positive id.
            this.PromotionCouponCodeUseByAppointmentLogs = promotionCouponCodeUseByAppointmentLogs?
                .Where(t => t != null && (!string.IsNullOrWhiteSpace(t.promotionCouponCode) || t.promotionCouponId > 0))
                .ToList() ?? new List<PromotionCouponCodeUseByAppointmentLog>();

            this.originalAppointmentBalanceAmount = shoppingcartExternalInfo?.AppointmentModel?.restAmount
                ?? shoppingcart?.TotalAmount
                ?? 0;

            // Starts with no selected coupons; the appointment's coupons are shown only through
            // the logs.
            this.SelectedCoupons = new CouponCost[0];
            this.PaymentViewSetting.IsShowCouponEdit = true;
        }

        public override string ContextTypeName
        {
            get { return "AppointmentReadonlyCouponTicketPaymentCaculateContext"; }
        }

        public List<PromotionCouponCodeUseByAppointmentLog> PromotionCouponCodeUseByAppointmentLogs { get; }

        public decimal AppointmentUsedCouponDiscountAmount { get; private set; }

        public int AppointmentUsedCouponCount
        {
            get { return this.PromotionCouponCodeUseByAppointmentLogs?.Count ?? 0; }
        }

        public bool HasAppointmentUsedCoupons
        {
            get { return this.PromotionCouponCodeUseByAppointmentLogs != null && this.PromotionCouponCodeUseByAppointmentLogs.Count > 0; }
        }

        /// <summary>
        /// Base promotion runs first, so the restore step sees the freshly calculated total.
        /// </summary>
        protected override void ExecutePromotion(IPayment payment, IEnumerable<ShoppingCardDto> shoppingCards = null, IEnumerable<PrepaidCardDto> prepaidCards = null)
        {
            base.ExecutePromotion(payment, shoppingCards, prepaidCards);
            RestoreAppointmentBalanceAmount();
        }

        public override bool SetUseCoupons(IEnumerable<CouponCost> couponCosts, out decimal usedCouponDiscountMoney, out string msg)
        {
            return base.SetUseCoupons(couponCosts, out usedCouponDiscountMoney, out msg);
        }

        public override bool SetRequestOrderAmount(decimal? amount, out string msg)
        {
            // Example: amount 80 with a 20 appointment discount sends 100 to the base class; a
            // null amount stays null.
            decimal appliedAppointmentCouponDiscount = this.AppointmentUsedCouponDiscountAmount;
            decimal? targetPayableAmount = amount.HasValue
                ? amount.GetValueOrDefault() + appliedAppointmentCouponDiscount
                : (decimal?)null;

            return base.SetRequestOrderAmount(targetPayableAmount, out msg);
        }

        public override bool SetPayableAmount(decimal payableAmount, out string msg)
        {
            // Routed through SetRequestOrderAmount so the same discount adjustment applies.
            return SetRequestOrderAmount(payableAmount, out msg);
        }

        private void RestoreAppointmentBalanceAmount()
        {
            decimal totalAmount = this.shoppingcart.TotalAmount;

            if (!appointmentCouponDiscountInitialized)
            {
                // Example: a total of 120 and a rest amount of 100 give a discount of 20; a rest
                // amount above the total clamps it to 0.
                AppointmentUsedCouponDiscountAmount = totalAmount - originalAppointmentBalanceAmount;
                if (AppointmentUsedCouponDiscountAmount < 0)
                {
                    AppointmentUsedCouponDiscountAmount = 0;
                }
                appointmentCouponDiscountInitialized = true;
            }

            // Example: the first run lowers 120 to 100 and records 100. If a later run leaves 100,
            // nothing is subtracted; if it recomputes 120, the total becomes 100 again.
            if (lastRestoredBalanceAmount.HasValue && totalAmount == lastRestoredBalanceAmount.Value)
            {
                this.shoppingcart.TotalAmount = totalAmount;
            }
            else
            {
                this.shoppingcart.TotalAmount = totalAmount - AppointmentUsedCouponDiscountAmount;
                lastRestoredBalanceAmount = this.shoppingcart.TotalAmount;
            }

            // OrderAmount adds back the entire-order discount, coupon discount and points, giving
            // the amount before those deductions.
            this.OrderAmount = this.shoppingcart.TotalAmount + this.OrderEntireDiscount + this.UsedCouponDiscountMoney + this.UsePointAmount;
        }

        protected override void AdjustSceneMarketingRules(CheckoutRequestModel checkoutRequestModel, CheckoutResponseModel response, List<V_TicketItem> items)
        {
            // Without appointment coupons or complete request and response data, the items keep
            // whatever rules they already had.
            if (!this.HasAppointmentUsedCoupons ||
                checkoutRequestModel?.DiscountContext == null ||
                response?.DiscountResult == null ||
                items == null) return;

            var discountContext = checkoutRequestModel.DiscountContext;
            var discountResult = response.DiscountResult;
            var sceneMarketingRuleContext = new cn.dalrerio.peltalin.checkout.domain.SceneMarketingRuleContext();
            sceneMarketingRuleContext.UserId = discountContext.UserId;
            sceneMarketingRuleContext.DiscountDate = discountContext.DiscountDate;
            sceneMarketingRuleContext.BasketItems = discountResult.DiscountBasketItems;
            // Uses the coupon code, or the coupon id as text when the code is blank.
            sceneMarketingRuleContext.UsedCouponCodes = this.PromotionCouponCodeUseByAppointmentLogs
                .Select(t => string.IsNullOrWhiteSpace(t.promotionCouponCode) ? t.promotionCouponId.ToString() : t.promotionCouponCode)
                .ToList();
            sceneMarketingRuleContext.Paymethods = discountContext.Paymethods;
            sceneMarketingRuleContext.Credentials = discountResult.getPromotionRuleConfigurationCount();

            var calculateResult = cn.dalrerio.peltalin.checkout.discount.SceneMarketingCalculator.Instance.calculate(sceneMarketingRuleContext);
            foreach (var item in items)
            {
                if (item == null)
                    continue;

                // Each item gets the rules whose basket items include its product uid; a null
                // calculator result clears the item's list to empty.
                item.MatchSceneMarketingRules = calculateResult?.Items?
                    .Where(t => t?.SceneMarketingRule != null && t.BasketItems != null && t.BasketItems.Any(o => o.ProductUid == item.ProductUId))
                    .Select(t => new MatchSceneMarketingRule
                    {
                        RuleUId = t.SceneMarketingRule.Uid,
                        RuleUserId = t.SceneMarketingRule.UserId
                    })
                    .ToList() ?? new List<MatchSceneMarketingRule>();
            }
        }
    }
}
