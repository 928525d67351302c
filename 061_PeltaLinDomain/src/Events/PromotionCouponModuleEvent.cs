/*
 * Asks the promotion coupon module to perform an action through a lazily created shared event; the
 * args carry that action.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.Domain.Events
{
    public class PromotionCouponModuleEvent : BaseEvent<PromotionCouponModuleArgs>
    {
        private static PromotionCouponModuleEvent current;
        public static PromotionCouponModuleEvent Current
        {
            get
            {
                // Created on first read and reused afterwards.
                if (current == null)
                    current = new PromotionCouponModuleEvent();
                return current;
            }
        }
    }
    public class PromotionCouponModuleArgs : BaseWindowOwner
    {
        #region - Constructor -
        /// <summary>
        /// The action is required here, but EventAction keeps a public setter and can be changed
        /// afterwards.
        /// </summary>
        public PromotionCouponModuleArgs(PromotionCouponModuleEventAction promotionCouponModuleEventAction)
        {
            this.EventAction = promotionCouponModuleEventAction;
        }
        #endregion - Constructor -

        /// <summary>
        /// 行为参数
        /// </summary>
        public PromotionCouponModuleEventAction EventAction { get; set; }
    }
}
