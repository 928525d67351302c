/*
 * Holds two nullable discount-count limits copied from a record, with change notification for
 * binding.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;

namespace PeltaLin.CustomerModule.CustomerDetails.ViewModels
{
    public class CustomerLevelDiscountLimitTimesViewModel : Bindable
    {
        private int? _maxDiscountTimeInValidPeriod;
        private int? _maxDiscountTimeInDay;
        internal void Init(CustomerDistimeTime customerDistimeTime)
        {
            // The null-conditional access means a null record sets both limits to null instead of
            // throwing.
            MaxDiscountTimeInValidPeriod = customerDistimeTime?.maxDiscountTimeInValidPeriod;
            MaxDiscountTimeInDay = customerDistimeTime?.maxDiscountTimeInDay;
        }

        public int? MaxDiscountTimeInValidPeriod
        {
            get => _maxDiscountTimeInValidPeriod;
            set => RaiseNotifyPropertyChanged(ref _maxDiscountTimeInValidPeriod, value, nameof(MaxDiscountTimeInValidPeriod));
        }

        public int? MaxDiscountTimeInDay
        {
            get => _maxDiscountTimeInDay;
            set => RaiseNotifyPropertyChanged(ref _maxDiscountTimeInDay, value, nameof(MaxDiscountTimeInDay));
        }
    }
}
