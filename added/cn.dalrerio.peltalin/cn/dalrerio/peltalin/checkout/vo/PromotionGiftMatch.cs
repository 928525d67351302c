using System;
using System.Collections.Generic;
using cn.dalrerio.peltalin.checkout.domain;

namespace cn.dalrerio.peltalin.checkout.vo
{
    public partial class PromotionMatch
    {
        /// <summary>
        /// Which products the cashier may choose for the match (the gifts or the products to
        /// redeem); null when the match offers no choice.
        /// </summary>
        public virtual PromotionProductSelectionRule GetSelectionRule()
        {
            return null;
        }

        /// <summary>
        /// How many products the cashier may choose; null when not limited by the match.
        /// </summary>
        public virtual decimal? GetOptionQuantity()
        {
            return null;
        }
    }

    /// <summary>
    /// A gift (搭赠) promotion matched to the basket. Type 1 gives fixed products (GiftWithFixed,
    /// with the products it requires, RequireWithFixed: product uid to quantity); type 3 lets the
    /// cashier choose gifts by SelectionRule up to OptionQuantity. Held in no part; written from
    /// the shoppingcart module's gift editors.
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

        public override PromotionProductSelectionRule GetSelectionRule()
        {
            return SelectionRule;
        }

        public override decimal? GetOptionQuantity()
        {
            return OptionQuantity;
        }
    }

    /// <summary>
    /// A redemption (换购) promotion matched to the basket: the cashier may add up to
    /// OptionQuantity products chosen by SelectionRule at the promotion's price. Held in no part;
    /// written from the shoppingcart module's redemption editor.
    /// </summary>
    [Serializable]
    public class PromotionRedemptionMatch : PromotionMatch
    {
        public PromotionProductSelectionRule SelectionRule { get; set; }

        public decimal? OptionQuantity { get; set; }

        public override PromotionProductSelectionRule GetSelectionRule()
        {
            return SelectionRule;
        }

        public override decimal? GetOptionQuantity()
        {
            return OptionQuantity;
        }
    }
}
