/*
 * Holds one bonus as both a percentage rate and an absolute amount, and keeps the two in step
 * against a base amount. The base amount is pulled from the owner through the constructor's
 * callback each time either side is set. Setting the rate caps it and derives the amount, while
 * setting the amount derives the rate. When the base is missing or zero, the rate is forced to
 * zero.
 */
using System;
using PeltaLin.Domain.Objects;

namespace PosTouch.ViewModels.TicketViewModels
{
    [Serializable]
    public class BonusItem : BaseWinFormViewModel<BonusItem>
    {
        /// <summary>
        /// Read fresh on every BonusRate or BonusAmount set rather than cached, so it must be
        /// assigned before either setter runs.
        /// </summary>
        Func<decimal?> GetBaseAmountAction;

        private decimal? bonusRate;
        private decimal? bonusAmount;
        private BonusMode bonusMode;
        private bool enabled = true;
        private bool isOverMaxBonusAmount = false;

        public BonusItem(BonusMode mode, Func<decimal?> baseAmountCallback)
        {
            this.BonusMode = mode;
            this.GetBaseAmountAction = baseAmountCallback;
        }

        private static readonly decimal MaxBonusRate = (decimal)999;

        public decimal? BonusRate
        {
            get
            {
                return bonusRate;
            }
            set
            {


                int percentageNumBase = 100;
                bonusRate = value;

                // Rates above 999 are stored as 999 and the over-max flag is raised; a null value
                // compares false here, so it passes through and clears the flag.
                if(bonusRate > MaxBonusRate)
                {
                    bonusRate = (decimal)999;
                    IsOverMaxBonusAmount = true;
                }else
                {
                    bonusRate = value;
                    IsOverMaxBonusAmount = false;
                }

                decimal? itemAmount = GetBaseAmountAction();
                if (itemAmount.HasValue && itemAmount != decimal.Zero)
                {
                    // Rate is a percentage of the base: rate 10 on a base of 250 gives an amount
                    // of 25; a null rate yields a null amount.
                    bonusAmount = bonusRate / percentageNumBase * itemAmount;
                    NotifyPropertyChanged(o => o.BonusAmount);
                }
                else
                {
                    // Without a usable base the rate drops to zero, while the stored amount is
                    // left as it was.
                    bonusRate = decimal.Zero;
                    NotifyPropertyChanged(o => o.BonusRate);
                }
                NotifyPropertyChanged(o => o.BonusRate);
            }
        }

        public decimal? BonusAmount
        {
            get
            {
                return bonusAmount;
            }
            set
            {
                    int percentageNumBase = 100;
                    bonusAmount = value;
                    decimal? itemAmount = GetBaseAmountAction();
                    if (itemAmount.HasValue && itemAmount != decimal.Zero)
                    {
                        // Inverse of the rate setter: an amount of 25 on a base of 200 gives a
                        // rate of 12.5; this path applies no 999 cap and leaves the over-max flag
                        // unchanged.
                        bonusRate = bonusAmount / itemAmount * percentageNumBase;
                        NotifyPropertyChanged(o => o.BonusRate);
                    }
                    else
                    {
                        bonusRate = decimal.Zero;
                        NotifyPropertyChanged(o => o.BonusRate);
                    }
                NotifyPropertyChanged(o => o.BonusAmount);
            }
        }

        public BonusMode BonusMode
        {
            get { return bonusMode;}
            set{ 
                bonusMode = value;
                NotifyPropertyChanged(o => o.BonusMode);
            }
        }

        public bool Enabled
        {
            get
            {
                return enabled;
            }

            set
            {
                enabled = value;
                NotifyPropertyChanged(o => o.Enabled);
            }
        }

        public bool IsOverMaxBonusAmount
        {
            get
            {
                return isOverMaxBonusAmount;
            }

            set
            {
                isOverMaxBonusAmount = value;
                NotifyPropertyChanged(o => o.IsOverMaxBonusAmount);
            }

        }
    }
}
