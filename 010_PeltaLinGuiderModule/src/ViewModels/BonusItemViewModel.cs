/*
 * Keeps a bonus rate, in percent, and a bonus amount in step against a base amount read through a
 * callback, so setting either one recomputes the other and raises change notifications for both.
 * The base is fetched again on every set. Rates above 999 are clamped and flagged, and a null or
 * zero base forces the rate to 0.
 */
using PeltaLin.Core;
using PeltaLin.GuiderModule.Models;
using System;

namespace PeltaLin.GuiderModule.ViewModels
{
    public class BonusItemViewModel : Bindable
    {
        /// <summary>
        /// Upper bound on the rate in percent, so 999 means 999 percent of the base.
        /// </summary>
        private static readonly decimal MaxBonusRate = 999;
        /// <summary>
        /// Invoked without a null check on every set of BonusRate or BonusAmount, so the
        /// constructor must receive a non-null callback.
        /// </summary>
        private Func<decimal?> GetBaseAmountAction;

        public BonusItemViewModel(BonusMode mode, Func<decimal?> baseAmountCallback)
        {
            BonusMode = mode;
            GetBaseAmountAction = baseAmountCallback;
        }

        private decimal? bonusRate;
        public decimal? BonusRate
        {
            get { return bonusRate; }
            set
            {
                int percent = 100;
                // Setting 1200 stores 999 and sets IsOverMaxBonusAmount; setting 50 stores 50 and
                // clears it. A null value fails the comparison and is stored as null.
                if (value > MaxBonusRate)
                {
                    bonusRate = MaxBonusRate;
                    IsOverMaxBonusAmount = true;
                }
                else
                {
                    bonusRate = value;
                    IsOverMaxBonusAmount = false;
                }
                var baseAmount = GetBaseAmountAction();
                if (baseAmount != null && baseAmount != 0)
                {
                    // Assigns the field, not the property, so the BonusAmount setter does not
                    // recompute the rate. Rate 10 with base 250 gives 10 / 100 * 250 = 25; a null
                    // rate gives a null amount.
                    bonusAmount = (bonusRate / percent) * baseAmount;
                    base.RaiseNotifyPropertyChanged(nameof(BonusAmount));
                }
                else
                {
                    // With no usable base the rate drops to 0, while the amount keeps its previous
                    // value.
                    bonusRate = 0;
                }
                base.RaiseNotifyPropertyChanged(nameof(BonusRate));

            }
        }

        private decimal? bonusAmount;
        public decimal? BonusAmount
        {
            get { return bonusAmount; }
            set
            {
                int percent = 100;
                bonusAmount = value;
                var baseAmount = GetBaseAmountAction();
                if (baseAmount != null && baseAmount != 0)
                {
                    // Amount 25 with base 200 gives 25 / 200 * 100 = 12.5. This path applies no
                    // 999 clamp and leaves IsOverMaxBonusAmount unchanged.
                    bonusRate = (bonusAmount / baseAmount) * percent;
                }
                else
                {
                    // The entered amount is kept even though the rate is forced to 0.
                    bonusRate = 0;
                }
                base.RaiseNotifyPropertyChanged(nameof(BonusRate));
                base.RaiseNotifyPropertyChanged(nameof(BonusAmount));
            }
        }

        private BonusMode bonusMode;
        public BonusMode BonusMode
        {
            get { return bonusMode; }
            set
            {
                bonusMode = value;
                base.RaiseNotifyPropertyChanged(nameof(BonusMode));
            }
        }

        private bool enabled = true;
        public bool Enabled
        {
            get { return enabled; }
            set
            {
                enabled = value;
                base.RaiseNotifyPropertyChanged(nameof(Enabled));
            }
        }

        private bool isOverMaxBonusAmount;
        public bool IsOverMaxBonusAmount
        {
            get { return isOverMaxBonusAmount; }
            set
            {
                isOverMaxBonusAmount = value;
                base.RaiseNotifyPropertyChanged(nameof(IsOverMaxBonusAmount));
            }
        }
    }
}
