/*
 * Represents one prepaid card row on the payment screen and keeps its selection and amount to use
 * consistent with the order and with the other cards. Selecting a card may first require its
 * password. The card then gets a selection order and claims its balance, capped by what is still
 * payable after other payments and other selected cards. Except in application payments, each
 * amount change asks the calculation context which selected cards qualify and what each may pay.
 * It then rewrites every row, pushes the result into the parent and refreshes order discounts.
 * BuildPrepaidCardCost turns the row into a cost record.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.PaymentModule
{
    public class PrepaidCardPaymentItemViewModel : Bindable
    {
        private readonly PrepaidCardPaymentViewModel _paymentViewModel;
        private readonly PaymentPageViewModel _paymentPageViewModel;
        private readonly PaymentCaculateContext _context;
        private readonly IPayment _payment;
        private readonly PaymentViewController _controller;

        private decimal? _canUseAmount;
        private decimal _useAmount;
        private bool _isSelected;
        private PrepaidCardDto _prepaidCardDto;

        public PrepaidCardPaymentItemViewModel(PrepaidCardPaymentViewModel paymentViewModel,
            PrepaidCardDto prepaidCard)
        {
            _paymentViewModel = paymentViewModel;
            // All collaborators come from the parent view model, so it and its
            // PaymentPageViewModel must be non-null when a row is built.
            _paymentPageViewModel = _paymentViewModel.PaymentPageViewModel;
            _payment = _paymentViewModel.Payment;
            _controller = _paymentViewModel.PaymentPageViewModel.Controller;
            _context = _paymentViewModel.Context;
            _prepaidCardDto = prepaidCard;

            // A card without a rule shows a card amount of 0 and is treated as enjoying the
            // customer discount.
            this.CardAmount = prepaidCard.PrepaidCardRule?.cardAmount ?? 0m;
            this.Balance = prepaidCard.Balance;
            this.CardNo = prepaidCard.CardNumber;
            this.Uid = prepaidCard.UId;
            this.EnjoyCustomerDiscount = prepaidCard.PrepaidCardRule?.enjoyCustomerDiscount ?? true;
            CustomerUid = prepaidCard.CustomerUid;
        }
        public long CustomerUid { get; }
        public bool EnjoyCustomerDiscount { get; }

        public bool IsShowCardAmount => PosClientContext.IndustryVersion != IndustryVersion.SERVERETAIL;

        public string CardNo { get; private set; }
        public decimal CardAmount { get; private set; }
        public long Uid { get; private set; }
        public decimal Balance { get; private set; }
        /// <summary>
        /// Null means no cap; only RefreshAllSelectedPrepaidCardsDiscountInfo sets it, to the
        /// context's allowed amount or back to null.
        /// </summary>
        public decimal? CanUseAmount
        {
            get
            {
                return _canUseAmount;
            }
            private set
            {
                _canUseAmount = value;
                RaiseNotifyPropertyChanged(nameof(CanUseAmount));
            }
        }

        public decimal UseAmount
        {
            get
            {
                return _useAmount;
            }
            set
            {
                SetUseAmount(value);
            }
        }
        /// <summary>
        /// The flag is false only when the refresh itself writes amounts, so a refresh does not
        /// start another refresh for each card.
        /// </summary>
        private void SetUseAmount(decimal value, bool needRefreshAllSelectedPrepaidCardsDiscountInfo = true)
        {
            // The requested value is clamped before it is stored and copied into the DTO, so the
            // DTO always carries the clamped amount.
            _useAmount = GetUseAmount(value);
            if (_prepaidCardDto != null)
            {
                _prepaidCardDto.UseAmount = _useAmount;
            }
            if (_paymentPageViewModel.Entrance != PaymentEntrance.ApplicationPayment && needRefreshAllSelectedPrepaidCardsDiscountInfo)
            {
                RefreshAllSelectedPrepaidCardsDiscountInfo();
            }
            _paymentViewModel.RefreshUsedPrepaidCardsCountAndTotalAmount();
            RaiseNotifyPropertyChanged(nameof(UseAmount));
        }
        /// <summary>
        /// Holds the order in which cards were selected and is 0 while unselected; selected cards
        /// are sent to the context sorted by it.
        /// </summary>
        public int SelectedIndex { get; private set; }
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                if (value)
                {
                    // A failed or cancelled password check leaves the row unchanged and raises no
                    // notification; deselecting never prompts.
                    if (!CheckPrepaidCardPassword())
                    {
                        return;
                    }
                }
                _isSelected = value;

                if (_isSelected)
                {
                    // The field is already true here, so GenerateIndex counts this card among the
                    // selected ones.
                    SelectedIndex = GenerateIndex();
                    // The full balance is requested, but GetUseAmount cuts it down to what is
                    // still payable.
                    UseAmount = this.Balance;
                }
                else
                {
                    SelectedIndex = 0;
                    UseAmount = decimal.Zero;
                }
                RaiseNotifyPropertyChanged(nameof(IsSelected));
            }
        }
        private bool CheckPrepaidCardPassword()
        {
            // After one accepted password, later selections of the same row skip the prompt.
            if (HasCheckedPassword)
            {
                return true;
            }
            if (!string.IsNullOrEmpty(_prepaidCardDto.Password))
            {
                // A prompt appears only when the card has a password and its rule's posPayCheckPwd
                // equals 1, or the card has no rule; otherwise the card passes with no prompt.
                if ((_prepaidCardDto?.PrepaidCardRule?.posPayCheckPwd ?? 1) == 1)
                {
                    if (!_controller.CheckPrepaidCardPassword(new CheckPasswordViewModel(_prepaidCardDto.Password)))
                    {
                        return false;
                    }

                    HasCheckedPassword = true;
                }
            }
            return true;
        }

        public bool HasCheckedPassword { get; set; }

        /// <summary>
        /// Each call creates a new id, so calling it twice yields two distinct records for the same
        /// card.
        /// </summary>
        public PrepaidCardCost BuildPrepaidCardCost()
        {
            return new PrepaidCardCost
            {
                amount = this.UseAmount,
                balance = this.Balance,
                CardNo = this.CardNo,
                prepaidCardUid = _prepaidCardDto.UId,
                ticketUid = _context.OrderUId,
                HasSelectionRule = _prepaidCardDto.SelectionRuleItems != null && _prepaidCardDto.SelectionRuleItems.Any(),
                id = UIdGenerator.CreateNew()
            };
        }

        private int GenerateIndex()
        {
            if (_paymentViewModel.PrepaidCards.Any())
            {
                // The result grows strictly with each selection. With none selected, selecting A
                // gives 1 + 0 = 1, and then selecting B gives 2 + 1 = 3.
                return _paymentViewModel.PrepaidCards.Count(o => o.IsSelected) + _paymentViewModel.PrepaidCards.Max(o => o.SelectedIndex);
            }
            return 0;
        }
        private decimal GetUseAmount(decimal requestUseAmount)
        {
            // Example: payable 100, 20 reported paid and 30 used by another selected card leaves
            // 50.
            decimal payableAmount = this._context.PayableAmount - this._context.GetPaidAmount(this._payment);
            decimal preUseAmount = this._paymentViewModel.PrepaidCards.Where((PrepaidCardPaymentItemViewModel o) => o != this && o.IsSelected).Sum((PrepaidCardPaymentItemViewModel o) => o.UseAmount);
            payableAmount -= preUseAmount;
            // The CanUseAmount cap applies only when the request exceeds what remains. With 50
            // left, a request of 80 and CanUseAmount 40, the result is 40, and a balance of 35
            // then makes it 35. A request of 30 skips the CanUseAmount check and is only limited
            // by the balance.
            if (payableAmount < requestUseAmount)
            {
                requestUseAmount = payableAmount;
                decimal? canUseAmount = CanUseAmount;
                if (canUseAmount.HasValue)
                {
                    decimal useAmount = requestUseAmount;
                    canUseAmount = CanUseAmount;
                    if (useAmount > canUseAmount)
                    {
                        canUseAmount = CanUseAmount;
                        requestUseAmount = canUseAmount.Value;
                    }
                }
            }
            if (Balance < requestUseAmount)
            {
                requestUseAmount = Balance;
            }
            return requestUseAmount;
        }
        private void RefreshAllSelectedPrepaidCardsDiscountInfo()
        {
            // This row's cap is cleared first. If the context rejects the selection, the message
            // is shown and every other row keeps its previous values.
            CanUseAmount = null;
            IEnumerable<PrepaidCardDto> selectedPrepaidCards = GetSelectedPrepaidCards(_paymentViewModel.PrepaidCards);
            string msg;
            IEnumerable<PrepaidCardCost> canUsePrepaidCards;
            if (!_context.GetCanUsePrepaidCard(_payment, selectedPrepaidCards, out canUsePrepaidCards, out msg))
            {
                _controller.ShowMessage(msg);
                return;
            }

            if (_paymentViewModel.PrepaidCards != null)
            {
                foreach (var prepaidCardItem in _paymentViewModel.PrepaidCards)
                {
                    // Rows are matched to the context's results by card UId.
                    PrepaidCardCost prepaidCardCost = canUsePrepaidCards.FirstOrDefault(o => o.prepaidCardUid == prepaidCardItem?._prepaidCardDto?.UId);
                    if (prepaidCardCost != null && prepaidCardCost.amount > decimal.Zero)
                    {
                        prepaidCardItem.CanUseAmount = prepaidCardCost.CanUseAmount;
                        // The context's amount is applied without another refresh but still passes
                        // through GetUseAmount's clamping.
                        prepaidCardItem.SetUseAmount(prepaidCardCost.amount, false);
                    }
                    else
                    {
                        // Only the row that triggered the refresh reports the failed restriction.
                        // Other rows are deselected silently.
                        if (this == prepaidCardItem && prepaidCardItem.IsSelected)
                        {
                            _controller.ShowMessage(string.Format(LocalizeExtensions.Localize("预付卡-{0}不符合限定条件！", "PeltaLin.PaymentModule"), prepaidCardItem._prepaidCardDto.CardNumber));
                        }
                        // The field is written directly, which skips the password check and the
                        // amount reset in the IsSelected setter.
                        prepaidCardItem._isSelected = false;
                        prepaidCardItem.RaiseNotifyPropertyChanged(nameof(IsSelected));
                    }
                    prepaidCardItem.RaiseNotifyPropertyChanged(nameof(UseAmount));
                }
            }

            // The parent context is updated only after every row is rewritten, so the order
            // discount refresh sees the final amounts.
            _paymentViewModel.UpdatePaymentContext();
            _paymentPageViewModel.RefreshOrderDiscountAndPayments(_paymentViewModel);
        }

        private IEnumerable<PrepaidCardDto> GetSelectedPrepaidCards(IEnumerable<PrepaidCardPaymentItemViewModel> cards)
        {
            if (cards == null)
            {
                return new PrepaidCardDto[] { };
            }
            // The list is materialized, so the context receives a fixed snapshot ordered by
            // selection.
            return cards.Where(o => o.IsSelected).OrderBy(o => o.SelectedIndex).Select(o => o._prepaidCardDto).ToList();
        }

        public PrepaidCardDto PrepaidCardDto => _prepaidCardDto;
    }
}
