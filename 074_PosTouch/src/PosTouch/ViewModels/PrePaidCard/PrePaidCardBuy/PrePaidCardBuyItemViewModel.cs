/*
 * Holds one prepaid card that has been picked for purchase. Uid, number and balance come from the
 * card result; name, edit flag and validity dates come from the rule. The sell price starts equal
 * to the balance and can be edited as a number or as text. Price and selection changes call the
 * owner's RefreshSummary. The preview texts compare the balance with the owner's BatchCardAmount
 * and are re-announced only through RefreshBatchChangePreview. SetSelectedFromParent changes the
 * selection without calling back into the owner.
 */
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using System;

namespace PosTouch.ViewModels.PrePaidCard.PrePaidCardBuy
{
    /// <summary>
    /// 表示一条待购买预付卡额度；销售金额允许与卡上额度不同。
    /// </summary>
    public class PrePaidCardBuyItemViewModel : Bindable
    {
        private readonly PrePaidCardBuyViewModel owner;
        /// <summary>
        /// True only while SetSelectedFromParent runs, so the IsSelected setter skips
        /// owner.RefreshSummary.
        /// </summary>
        private bool settingSelectedFromParent;
        private decimal sellPrice;
        /// <summary>
        /// The displayed price text. It can hold unparsable or negative input that the user typed,
        /// while sellPrice keeps the last valid value.
        /// </summary>
        private string sellPriceText;
        private decimal cardAmount;
        private bool isSelected;

        public PrePaidCardBuyItemViewModel(PrePaidCardBuyViewModel owner, PrepaidCardResult card, PrepaidCardRule rule)
        {
            this.owner = owner;

            this.CardUid = card.uid;
            this.CardNumber = card.cardNumber;
            this.CardName = rule.name;
            this.CardAmount = card.balance;
            this.EditCardAmount = rule.editCardAmount;
            this.BeginDateTime = rule.beginDateTime;
            this.EndDateTime = rule.endDateTime;

            // This runs the SellPrice setter, so owner.RefreshSummary is already called while the
            // constructor runs.
            this.SellPrice = CardAmount;

            // isSelected starts false, so this raises IsSelected and calls owner.RefreshSummary
            // again.
            this.IsSelected = true;
        }

        public long CardUid { get; private set; }

        public string CardNumber { get; private set; }

        public string CardName { get; private set; }

        public int EditCardAmount { get; private set; }

        /// <summary>
        /// 卡上的原额度；批量修改卡额度时用于预览比较。
        /// </summary>
        public decimal CardAmount
        {
            get
            {
                return cardAmount;
            }
            set
            {
                if (cardAmount == value)
                {
                    return;
                }

                cardAmount = value;
                RaiseNotifyPropertyChanged("CardAmount");
            }
        }

        public string NewCardAmountText
        {
            get
            {
                decimal newAmount;
                // Shows "--" when the owner's BatchCardAmount does not parse as money.
                return PrePaidCardBuyViewModel.TryParseMoney(owner.BatchCardAmount, out newAmount)
                    ? AppConvert.ToMoney(newAmount, false)
                    : "--";
            }
        }

        public string ChangePercentageText
        {
            get
            {
                decimal newAmount;
                // A zero balance returns "--" to avoid dividing by zero. For example, balance 100
                // and batch 120 give 0.2, shown as "20%"; balance 300 and batch 200 give -1/3,
                // shown as "-33.33%".
                if (!PrePaidCardBuyViewModel.TryParseMoney(owner.BatchCardAmount, out newAmount) || CardAmount == decimal.Zero)
                {
                    return "--";
                }

                return ((newAmount - CardAmount) / CardAmount).ToString("0.##%");
            }
        }

        public string DifferenceText
        {
            get
            {
                decimal newAmount;
                // New amount minus balance; for example, batch 120 over balance 100 gives 20,
                // formatted through AppConvert.ToMoney.
                return PrePaidCardBuyViewModel.TryParseMoney(owner.BatchCardAmount, out newAmount)
                    ? AppConvert.ToMoney(newAmount - CardAmount, false)
                    : "--";
            }
        }

        /// <summary>
        /// These three getters read owner state that the item cannot observe, so their change
        /// notifications fire only when this method is called.
        /// </summary>
        public void RefreshBatchChangePreview()
        {
            RaiseNotifyPropertyChanged("NewCardAmountText");
            RaiseNotifyPropertyChanged("ChangePercentageText");
            RaiseNotifyPropertyChanged("DifferenceText");
        }

        public DateTime? BeginDateTime { get; private set; }

        public DateTime? EndDateTime { get; private set; }

        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                if (isSelected == value)
                {
                    return;
                }

                isSelected = value;
                RaiseNotifyPropertyChanged("IsSelected");

                if (!settingSelectedFromParent && owner != null)
                {
                    owner.RefreshSummary();
                }
            }
        }

        public decimal SellPrice
        {
            get
            {
                return sellPrice;
            }
            set
            {
                // Both the value and the formatted text are compared. Setting an equal price still
                // rewrites text left invalid by SellPriceText: with price 50 and text "abc",
                // assigning 50 restores the formatted 50.
                var text = AppConvert.ToMoney(value, false);
                if (sellPrice == value && sellPriceText == text)
                {
                    return;
                }

                sellPrice = value;
                sellPriceText = text;
                RaiseNotifyPropertyChanged("SellPrice");
                RaiseNotifyPropertyChanged("SellPriceText");

                if (owner != null)
                {
                    owner.RefreshSummary();
                }
            }
        }

        public string SellPriceText
        {
            get
            {
                return sellPriceText;
            }
            set
            {
                if (sellPriceText == value)
                {
                    return;
                }

                decimal amount;
                // Invalid or negative input is kept and shown exactly as typed. sellPrice stays
                // unchanged and the owner is not refreshed.
                if (!PrePaidCardBuyViewModel.TryParseMoney(value, out amount) || amount < decimal.Zero)
                {
                    sellPriceText = value;
                    RaiseNotifyPropertyChanged("SellPriceText");
                    return;
                }

                var oldSellPrice = sellPrice;
                sellPrice = amount;
                // Valid input is replaced with its AppConvert.ToMoney form, and SellPriceText is
                // raised so the field shows that normalized text.
                sellPriceText = AppConvert.ToMoney(amount, false);
                RaiseNotifyPropertyChanged("SellPriceText");

                // Typing a value equal to the current price only reformats the text; SellPrice is
                // not raised and the owner is not refreshed.
                if (oldSellPrice == amount)
                {
                    return;
                }

                RaiseNotifyPropertyChanged("SellPrice");

                if (owner != null)
                {
                    owner.RefreshSummary();
                }
            }
        }

        public string EffectiveDateText
        {
            get
            {
                // Each missing date is replaced by a localized word, one for an open start and one
                // for an open end. Present dates use the yy-MM-dd format.
                var fromDate = BeginDateTime.HasValue
                    ? BeginDateTime.Value.ToString("yy-MM-dd")
                    : PeltaLin.LocalizeExtensions.Localize("即日");
                var toDate = EndDateTime.HasValue
                    ? PeltaLin.LocalizeExtensions.Localize("至") + EndDateTime.Value.ToString("yy-MM-dd")
                    : PeltaLin.LocalizeExtensions.Localize("生效");
                return fromDate + toDate;
            }
        }

        public void SetSelectedFromParent(bool selected)
        {
            // The flag is set only around this assignment, so the setter changes and announces the
            // selection but does not call owner.RefreshSummary.
            settingSelectedFromParent = true;
            IsSelected = selected;
            settingSelectedFromParent = false;
        }

        public IViewCommand RemoveCommand
        {
            get
            {
                // Each read builds a new ActionCommand. Running it asks the owner to remove this
                // item, and does nothing when there is no owner.
                return new ActionCommand((obj) =>
                {
                    if (owner != null)
                    {
                        owner.RemoveItem(this);
                    }
                });
            }
        }
    }
}
