/*
 * A plain display row that copies a shopping card's Name and BalanceEx once when built. It raises
 * no change notification.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.CustomerModule.CustomerDetails.ViewModels
{
    public class CustomerShoppingcardViewModel
    {
        private ShoppingCardDto _card;

        public CustomerShoppingcardViewModel(ShoppingCardDto card)
        {
            _card = card;
            Name = card.Name;
            Balance = card.BalanceEx;
        }
        public string Name { get; set; }

        public decimal Balance { get; set; }
    }
}
