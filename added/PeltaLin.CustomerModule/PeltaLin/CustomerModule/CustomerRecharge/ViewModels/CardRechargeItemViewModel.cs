using PeltaLin.Domain.Events;
using PosTouch;

namespace PeltaLin.CustomerModule.CustomerRecharge.ViewModels
{
    /// <summary>
    /// A balance recharge of the member card on the recharge screen (held in no part; written from
    /// IntelligenceRechargePayViewModel, CardRechargePayViewModel and RechargeTypeTemplateSelector): the amount to
    /// recharge with the gift money and points of its recharge rule (none for a free amount). Its kind is Card, or
    /// CardAuthorize for the card search item.
    /// </summary>
    public class CardRechargeItemViewModel : BaseRechargeItemViewModel
    {
        /// <summary>A free amount, no rule.</summary>
        public CardRechargeItemViewModel(decimal amount)
        {
            Amount = amount;
            Type = RechargeType.Card;
        }

        /// <summary>A recharge rule: the amount it requires and its gift.</summary>
        public CardRechargeItemViewModel(ChargeRule chargeRule)
        {
            ChargeRule = chargeRule;
            Name = chargeRule.RuleName;
            Amount = chargeRule.RequireAmount;
            GiftAmount = chargeRule.GiftAmount;
            GiftPoint = chargeRule.GiftPoint;
            Type = RechargeType.Card;
        }

        public ChargeRule ChargeRule { get; private set; }

        public decimal? GiftAmount { get; set; }

        public decimal? GiftPoint { get; set; }
    }
}
