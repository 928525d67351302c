/*
 * Holds one selectable discount rate for data binding: the rate, its percent label and a selection
 * flag, each announcing changes through Bindable. The constructor and any later change go through
 * SetDiscountRate, which checks the rate and sets the label with it. Setting IsSelected runs the
 * OnSelected or OnUnselected callback so an owner can react.
 */
using PeltaLin.Core;
using System;

namespace PeltaLin.PaymentModule
{
    public class DiscountRateItemViewModel : Bindable
    {
        private decimal _discountRate;
        private string _discountRateDescription;
        private bool _isSelected;

        internal DiscountRateItemViewModel(decimal discountRate)
        {
            SetDiscountRate(discountRate);
        }

        public decimal DiscountRate
        {
            get
            {
                return _discountRate;
            }
            private set
            {
                _discountRate = value;
                this.RaiseNotifyPropertyChanged("DiscountRate");
            }
        }

        public string DiscountRateDescription
        {
            get
            {
                return _discountRateDescription;
            }
            private set
            {
                _discountRateDescription = value;
                this.RaiseNotifyPropertyChanged("DiscountRateDescription");
            }
        }

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            // Every assignment runs the matching callback, even when the value is unchanged. The
            // callback runs before the IsSelected notification, so a handler sees the new value
            // while bound views still show the old one.
            set
            {
                _isSelected = value;

                if (_isSelected)
                {
                    if (OnSelected != null)
                    {
                        OnSelected(this);
                    }
                }
                else
                {
                    if (OnUnselected != null)
                    {
                        OnUnselected(this);
                    }
                }

                this.RaiseNotifyPropertyChanged("IsSelected");
            }
        }

        public Action<DiscountRateItemViewModel> OnSelected
        {
            get;
            set;
        }

        public Action<DiscountRateItemViewModel> OnUnselected
        {
            get;
            set;
        }

        public void SetDiscountRate(decimal discountRate)
        {
            // Accepts 0 up to but not including 100. For 100 or -1 it throws before anything is
            // assigned, so the old rate and label stay. For 15 the label is "15%", and 12.50m
            // gives "12.50%" because a decimal keeps its scale.
            if (discountRate < 0 || discountRate >= 100)
            {
                throw new ArgumentOutOfRangeException();
            }

            DiscountRate = discountRate;
            DiscountRateDescription = string.Format("{0}%", discountRate);
        }
    }
}
