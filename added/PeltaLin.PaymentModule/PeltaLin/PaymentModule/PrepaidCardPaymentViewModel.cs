using System;
using System.Collections.ObjectModel;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// Paying with prepaid cards (预付卡, PrepaidCardPayment): cards are added by their number (PosTouch's
    /// PrepaidCardManager asks the store server), each chosen card pays part of the order
    /// (PrepaidCardPaymentItemViewModel) and the chosen ones go to the context (SetUsedPrepaidCards).
    /// Held in no part: written from PrepaidCardPaymentItemViewModel, SelectedPrepaidCardListView and
    /// PaymentMethodsViewModel.
    /// </summary>
    public class PrepaidCardPaymentViewModel : PaymentViewModel
    {
        private readonly ObservableCollection<PrepaidCardPaymentItemViewModel> _prepaidCards = new ObservableCollection<PrepaidCardPaymentItemViewModel>();
        private int _usedPrepaidCardsCount;
        private decimal _usedPrepaidCardsAmount;
        private PrepaidCardCost[] _confirmedCards;

        public PrepaidCardPaymentViewModel(PaymentPageViewModel pageViewModel, PaymentCaculateContext context, IPayment payment)
            : base(pageViewModel, context, payment)
        {
        }

        public event EventHandler UsedPrepaidCardsChanged;

        public ObservableCollection<PrepaidCardPaymentItemViewModel> PrepaidCards => _prepaidCards;

        public int UsedPrepaidCardsCount
        {
            get { return _usedPrepaidCardsCount; }
            private set { _usedPrepaidCardsCount = value; RaiseNotifyPropertyChanged(nameof(UsedPrepaidCardsCount)); }
        }

        public decimal UsedPrepaidCardsAmount
        {
            get { return _usedPrepaidCardsAmount; }
            private set { _usedPrepaidCardsAmount = value; RaiseNotifyPropertyChanged(nameof(UsedPrepaidCardsAmount)); }
        }

        /// <summary>Adds the card of <paramref name="cardNumber"/> (read from the store server) and chooses it.</summary>
        public bool AddPrepaidCard(string cardNumber, out string msg)
        {
            msg = string.Empty;
            if (string.IsNullOrWhiteSpace(cardNumber))
            {
                msg = "请输入卡号！".Localize();
                return false;
            }
            var existing = _prepaidCards.FirstOrDefault(o => o.CardNo == cardNumber.Trim());
            if (existing != null)
            {
                existing.IsSelected = true;
                return true;
            }
            var card = PosTouch.PrepaidCardManager.QueryPrepaidCard(cardNumber.Trim(), out msg);
            if (card == null)
            {
                return false;
            }
            if (card.enable != 1)
            {
                msg = "该卡不可用！".Localize();
                return false;
            }
            var dto = new PrepaidCardDto
            {
                UId = card.uid,
                PrepaidCardRuleUid = card.ruleUid,
                CardNumber = card.cardNumber,
                IDNumber = card.idNumber,
                Balance = card.balance,
                Enable = card.enable,
                CreateDateTime = card.createDateTime,
                PrepaidCardRule = PosTouch.PrepaidCardManager.GetPrepaidCardRuleByUId(card.ruleUid) ?? new PrepaidCardRule()
            };
            var item = new PrepaidCardPaymentItemViewModel(this, dto);
            _prepaidCards.Add(item);
            item.IsSelected = true;
            return true;
        }

        /// <summary>Counts the chosen cards and what they pay; the list views refresh on the event.</summary>
        internal void RefreshUsedPrepaidCardsCountAndTotalAmount()
        {
            var selected = _prepaidCards.Where(o => o.IsSelected).ToList();
            UsedPrepaidCardsCount = selected.Count;
            UsedPrepaidCardsAmount = selected.Sum(o => o.UseAmount);
            UsedPrepaidCardsChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Hands the chosen cards to the context and pays what they cover.</summary>
        public bool ConfirmUsePrepaidCards(out string msg)
        {
            var costs = _prepaidCards.Where(o => o.IsSelected && o.UseAmount > 0m).Select(o => o.BuildPrepaidCardCost()).ToArray();
            if (!Context.SetUsedPrepaidCards(costs, out msg))
            {
                return false;
            }
            _confirmedCards = costs;
            RequestPayAmount = costs.Sum(o => o.amount);
            return ConfirmPayAmount(out msg);
        }

        /// <summary>Puts back the amounts last confirmed (the list popup was closed without confirming).</summary>
        public void RestoreSelectedPrepaidCardsInfo()
        {
            if (_confirmedCards == null)
            {
                return;
            }
            foreach (var item in _prepaidCards)
            {
                var confirmed = _confirmedCards.FirstOrDefault(o => o.CardNo == item.CardNo);
                if (confirmed != null && item.IsSelected && item.UseAmount != confirmed.amount)
                {
                    item.UseAmount = confirmed.amount;
                }
            }
            RefreshUsedPrepaidCardsCountAndTotalAmount();
        }
    }
}
