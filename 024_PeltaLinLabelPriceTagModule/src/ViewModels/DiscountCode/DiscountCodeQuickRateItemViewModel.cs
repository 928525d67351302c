/*
 * Holds one quick discount-rate button in the print view. IsSelectedRate compares the button's
 * rate with the owner's SelectedDiscountRate but does not watch it, so the owner must call
 * RefreshSelectedState whenever the selected rate changes.
 */
using PeltaLin.Core;

namespace PeltaLin.LabelPriceTagModule.ViewModels.DiscountCode
{
    public class DiscountCodeQuickRateItemViewModel : Bindable
    {
        private readonly DiscountCodePrintViewModel owner;
        private int rate;

        public DiscountCodeQuickRateItemViewModel(DiscountCodePrintViewModel owner, int rate)
        {
            this.owner = owner;
            this.rate = rate;
        }

        public int Rate
        {
            get { return rate; }
            set
            {
                // Values outside 1–99 are dropped silently, with no notification.
                if (value <= 0 || value >= 100) return;
                rate = value;
                RaiseNotifyPropertyChanged("Rate");
                RaiseNotifyPropertyChanged("DisplayText");
                RefreshSelectedState();
            }
        }

        public string DisplayText
        {
            get { return string.Format("{0}%", Rate); }
        }

        public bool IsSelectedRate
        {
            get { return owner.SelectedDiscountRate == Rate; }
        }

        public void RefreshSelectedState()
        {
            RaiseNotifyPropertyChanged("IsSelectedRate");
        }
    }
}
