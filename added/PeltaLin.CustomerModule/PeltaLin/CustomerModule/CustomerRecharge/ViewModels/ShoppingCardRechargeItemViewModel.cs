using System;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;

namespace PeltaLin.CustomerModule.CustomerRecharge.ViewModels
{
    /// <summary>
    /// A shopping card of the recharge screen (held in no part; written from RechargePayPage, where a shopping card is
    /// chosen from a list, and RechargeTypeTemplateSelector): the card's rule; choosing it calls SelectedAction.
    /// </summary>
    public class ShoppingCardRechargeItemViewModel : BaseRechargeItemViewModel
    {
        public ShoppingCardRechargeItemViewModel(ShoppingCardRule shoppingCardRule)
        {
            ShoppingCardRule = shoppingCardRule;
            Name = shoppingCardRule.Name;
            Type = RechargeType.ShoppingCard;
        }

        public ShoppingCardRule ShoppingCardRule { get; private set; }

        /// <summary>Called with this card when it is chosen.</summary>
        public Action<ShoppingCardRechargeItemViewModel> SelectedAction { get; set; }
    }
}
