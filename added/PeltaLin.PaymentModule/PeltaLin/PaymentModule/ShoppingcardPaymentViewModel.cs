using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// Paying with the member's shopping cards (购物卡, ShoppingCardPayment): the member's cards are
    /// read (PosTouch's ShoppingCardRuleManager), the cashier chooses the ones to use, the context
    /// tells how much each may pay (GetCanUseShoppingcard) and takes them (SetUseShoppingcard). Held
    /// in no part: written from its callers (PaymentMethodsViewModel, SelectShoppingCardPage,
    /// SelectedShoppingCardListView, PromotionGoodsSubtotalInfoViewModel).
    /// </summary>
    public class ShoppingcardPaymentViewModel : PaymentViewModel
    {
        private List<ShoppingCardItemViewModel> _shoppingCards = new List<ShoppingCardItemViewModel>();
        private List<ShoppingCardDto> _restoreSelection;

        public ShoppingcardPaymentViewModel(PaymentPageViewModel pageViewModel, PaymentCaculateContext context, IPayment payment)
            : base(pageViewModel, context, payment)
        {
        }

        public event EventHandler UsedShoppingCardsChanged;

        /// <summary>The member's cards.</summary>
        public IEnumerable<ShoppingCardItemViewModel> ShoppingCards => _shoppingCards;

        public int UsedShoppingCardsCount => _shoppingCards.Count(o => o.IsSelected);

        public decimal UsedShoppingCardsAmount => _shoppingCards.Where(o => o.IsSelected).Sum(o => o.UseAmount);

        /// <summary>Reads the member's cards off the UI thread, keeps them on the customer and calls back.</summary>
        public void LoadShoppingCardsAsync(Action completed)
        {
            var customer = Context.Customer;
            Task.Factory.StartNew(() =>
            {
                string msg = string.Empty;
                List<ShoppingCardDto> cards = null;
                if (customer != null && customer.UId > 0)
                {
                    try
                    {
                        cards = PosTouch.ShoppingCardRuleManager.GetShoppingCards(customer.UId, out msg);
                    }
                    catch (Exception ex)
                    {
                        msg = ex.Message;
                    }
                }
                return cards ?? new List<ShoppingCardDto>();
            }).ContinueWith(t =>
            {
                if (customer != null)
                {
                    customer.ShoppingCards = t.Result;
                }
                SetShoppingCards(t.Result);
                completed?.Invoke();
            }, TaskScheduler.Default);
        }

        internal void SetShoppingCards(IEnumerable<ShoppingCardDto> cards)
        {
            _shoppingCards = (cards ?? Enumerable.Empty<ShoppingCardDto>()).Select(o => new ShoppingCardItemViewModel(this, o)).ToList();
            RaiseNotifyPropertyChanged(nameof(ShoppingCards));
            OnUsedShoppingCardsChanged();
        }

        /// <summary>What a card may pay: what is still owed after the other payments and cards, at most its balance.</summary>
        internal decimal GetUseAmount(ShoppingCardItemViewModel card, decimal requested)
        {
            var owed = Context.PayableAmount - Context.GetPaidAmount(Payment)
                - _shoppingCards.Where(o => o != card && o.IsSelected).Sum(o => o.UseAmount);
            var amount = Math.Min(requested, owed);
            amount = Math.Min(amount, card.Balance);
            return amount < 0m ? 0m : amount;
        }

        internal void OnShoppingCardSelectionChanged()
        {
            var selected = _shoppingCards.Where(o => o.IsSelected).Select(o => o.ShoppingCard).ToList();
            IEnumerable<ShoppingCardCost> canUse;
            string msg;
            if (selected.Any() && Context.GetCanUseShoppingcard(Payment, selected, out canUse, out msg) && canUse != null)
            {
                foreach (var item in _shoppingCards.Where(o => o.IsSelected))
                {
                    var cost = canUse.FirstOrDefault(o => o.ShoppingCardUId == item.ShoppingCard.UId);
                    if (cost != null && cost.CanUseAmount < item.UseAmount)
                    {
                        item.UseAmount = cost.CanUseAmount;
                    }
                }
            }
            OnUsedShoppingCardsChanged();
        }

        /// <summary>Hands the chosen cards to the context and pays what they cover.</summary>
        public bool ConfirmUseShoppingCards(out string msg)
        {
            var selected = _shoppingCards.Where(o => o.IsSelected).Select(o => o.ShoppingCard).ToList();
            if (!Context.SetUseShoppingcard(Payment, selected, out msg))
            {
                return false;
            }
            _restoreSelection = selected;
            RequestPayAmount = UsedShoppingCardsAmount;
            return ConfirmPayAmount(out msg);
        }

        /// <summary>Puts back the choice last confirmed (the list popup was closed without confirming).</summary>
        public void RestoreSelectedShoppingCardsInfo()
        {
            if (_restoreSelection == null)
            {
                return;
            }
            foreach (var item in _shoppingCards)
            {
                var restored = _restoreSelection.FirstOrDefault(o => o.UId == item.ShoppingCard.UId);
                if (restored == null && item.IsSelected)
                {
                    item.IsSelected = false;
                }
                else if (restored != null && !item.IsSelected)
                {
                    item.IsSelected = true;
                }
            }
        }

        /// <summary>A discount of the order tied to the cards was turned off: the cards' amounts are worked out again.</summary>
        internal void DisableDiscount(cn.dalrerio.peltalin.checkout.vo.DiscountDisplayItem discountDisplayItem)
        {
            OnShoppingCardSelectionChanged();
            string msg;
            if (!ConfirmUseShoppingCards(out msg) && !string.IsNullOrEmpty(msg))
            {
                Controller?.ShowMessage(msg);
            }
        }

        private void OnUsedShoppingCardsChanged()
        {
            RaiseNotifyPropertyChanged(nameof(UsedShoppingCardsCount));
            RaiseNotifyPropertyChanged(nameof(UsedShoppingCardsAmount));
            UsedShoppingCardsChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
