using PeltaLin.Core;
using PeltaLin.Domain.Objects;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    /// <summary>
    /// One discount of an ordered dish in the dish's discount list (ChineseFoodOrderItemDiscountDetailViewModel,
    /// ItemDiscountDetailWindow): its name, taken from the promotion rule when the rule is found and else from
    /// the detail itself, and the amount it took off. Held in no part; written from its one caller.
    /// </summary>
    public class DiscountDetailItemViewModel : Bindable
    {
        public DiscountDetailItemViewModel(TicketItemDiscountDetail discountDetail, PromotionRule promotionRule)
        {
            DiscountDetail = discountDetail;
            PromotionRule = promotionRule;
            Name = !string.IsNullOrEmpty(promotionRule?.Name) ? promotionRule.Name : discountDetail?.discountName;
            Amount = discountDetail?.discountTotalAmount ?? decimal.Zero;
        }

        public TicketItemDiscountDetail DiscountDetail { get; private set; }

        /// <summary>
        /// Null when the detail's rule is not among the till's promotion rules.
        /// </summary>
        public PromotionRule PromotionRule { get; private set; }

        public string Name { get; private set; }

        public decimal Amount { get; private set; }
    }
}
