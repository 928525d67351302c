/*
 * Promotion coupon module actions: Default is zero and the sell-history view is one.
 */
namespace PeltaLin.Domain.Events {
    public enum PromotionCouponModuleEventAction { 
        Default,
        ShowPromotionCouponSellHistory
    }
}
