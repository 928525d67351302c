using System;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// One of the member's shopping cards on the shopping card payment: usable within its dates, chosen
    /// or not, and the amount it pays. Held in no part: written from SelectShoppingCardPage and
    /// SelectedShoppingCardListView (List1/List2 by Enable, selected cards by IsSelected).
    /// </summary>
    public class ShoppingCardItemViewModel : Bindable
    {
        private readonly ShoppingcardPaymentViewModel _paymentViewModel;
        private bool _isSelected;
        private decimal _useAmount;

        public ShoppingCardItemViewModel(ShoppingcardPaymentViewModel paymentViewModel, ShoppingCardDto shoppingCard)
        {
            _paymentViewModel = paymentViewModel;
            ShoppingCard = shoppingCard;
            var now = DateTime.Now;
            Enable = shoppingCard.Balance > 0m
                && (shoppingCard.StartUseDateTime == null || shoppingCard.StartUseDateTime <= now)
                && (shoppingCard.ExpireDateTime == null || shoppingCard.ExpireDateTime >= now);
        }

        public ShoppingCardDto ShoppingCard { get; }

        public string Name => ShoppingCard.Name;

        public decimal Balance => ShoppingCard.Balance;

        public DateTime? ExpireDateTime => ShoppingCard.ExpireDateTime;

        /// <summary>A card with balance left and within its dates can be used.</summary>
        public bool Enable { get; }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (value && !Enable)
                {
                    return;
                }
                _isSelected = value;
                UseAmount = value ? _paymentViewModel.GetUseAmount(this, Balance) : 0m;
                RaiseNotifyPropertyChanged(nameof(IsSelected));
                _paymentViewModel.OnShoppingCardSelectionChanged();
            }
        }

        public decimal UseAmount
        {
            get { return _useAmount; }
            set
            {
                _useAmount = value;
                ShoppingCard.UseAmount = value;
                RaiseNotifyPropertyChanged(nameof(UseAmount));
            }
        }
    }
}
