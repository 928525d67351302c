using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace cn.dalrerio.peltalin.checkout.vo
{
    /// <summary>
    /// A gift (搭赠) promotion matched to the basket, as the module's gift editors take it: type 1
    /// gives fixed products (GiftWithFixed, with the products it requires, RequireWithFixed:
    /// product uid to quantity); type 3 lets the cashier choose gifts by SelectionRule up to
    /// OptionQuantity. Held in no part; written from the shoppingcart module's gift editors.
    /// </summary>
    [Serializable]
    public class PromotionGiftMatch : PromotionMatch
    {
        public int Type { get; set; }

        public Dictionary<long, decimal> GiftWithFixed { get; set; } = new Dictionary<long, decimal>();

        public Dictionary<long, decimal> RequireWithFixed { get; set; } = new Dictionary<long, decimal>();

        public PromotionProductSelectionRule SelectionRule { get; set; }

        public decimal? OptionQuantity { get; set; }

        /// <summary>
        /// The promotion matched (this match, named by its rule).
        /// </summary>
        public PromotionMatch Promotion
        {
            get { return this; }
        }
    }

    /// <summary>
    /// A redemption (换购) promotion matched to the basket: the cashier may add up to
    /// OptionQuantity products chosen by SelectionRule. Held in no part; written from the
    /// shoppingcart module's redemption editor.
    /// </summary>
    [Serializable]
    public class PromotionRedemptionMatch : PromotionMatch
    {
        public PromotionProductSelectionRule SelectionRule { get; set; }

        public decimal? OptionQuantity { get; set; }
    }
}

namespace PeltaLin.ShoppingcartModule
{
    using cn.dalrerio.peltalin.checkout.vo;

    /// <summary>
    /// What a gift or redemption match lets the cashier choose, read the same way from either.
    /// </summary>
    public static class PromotionMatchExtensions
    {
        public static PromotionProductSelectionRule GetSelectionRule(this PromotionMatch match)
        {
            return (match as PromotionGiftMatch)?.SelectionRule ?? (match as PromotionRedemptionMatch)?.SelectionRule;
        }

        public static decimal? GetOptionQuantity(this PromotionMatch match)
        {
            return (match as PromotionGiftMatch)?.OptionQuantity ?? (match as PromotionRedemptionMatch)?.OptionQuantity;
        }
    }
}
