/*
 * Decides whether the payment flow should ask for a diner count and, when it should, opens a
 * dialog through the payment page's controller and copies the entered count into the payment
 * context. CanUseSetNumberOfDiners checks the industry version and that the page was entered from
 * the shopping cart. SetNumberOfDiners adds the ForceSetNumberOfDiners setting and skips the
 * prompt when the context already holds a count. It passes itself to the dialog and reads
 * NumberOfDiners once the call returns.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Persistence;
using PeltaLin.UIKit;

namespace PeltaLin.PaymentModule
{
    internal class DiningInfoViewModel : Bindable
    {
        private int? _numberOfDiners;
        private PaymentPageViewModel _paymentPageViewModel;
        /// <summary>
        /// Resolved from ObjectsContainer when the object is built; it is read only for the force
        /// setting.
        /// </summary>
        private ISystemSettingRepository _settingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
        public DiningInfoViewModel(PaymentPageViewModel paymentPageViewModel)
        {
            _paymentPageViewModel = paymentPageViewModel;
        }

        public int? NumberOfDiners
        {
            get
            {
                return _numberOfDiners;
            }
            set
            {
                _numberOfDiners = value;
                RaiseNotifyPropertyChanged();
            }
        }

        /// <summary>
        /// True only for the ShoppingCart entrance and only when the industry is none of takeout,
        /// coffee, retail with the bubble tea second version, or Chinese food; a coffee shop gets
        /// false from any entrance.
        /// </summary>
        public static bool CanUseSetNumberOfDiners(PaymentEntrance paymentEntrance)
        {
            if (PosClientContext.IndustryVersion != IndustryVersion.FoodForTakeOutOrders && PosClientContext.IndustryVersion != IndustryVersion.Coffee && 
                !(PosClientContext.IndustryVersion == IndustryVersion.StoreRetail && PosClientContext.SecondIndustryVersion == SecondIndustryVersion.BubbleTea) && 
                !PosClientContext.IsChineseFood)
            {
                return paymentEntrance == PaymentEntrance.ShoppingCart;
            }
            return false;
        }

        public bool SetNumberOfDiners()
        {
            // The prompt is skipped unless the stored setting is exactly "1"; a missing setting
            // falls back to "".
            if (CanUseSetNumberOfDiners(_paymentPageViewModel.Entrance)
                && _settingRepository.GetValue(SystemSettingKey.ForceSetNumberOfDiners, "") == "1")
            {
                if (!_paymentPageViewModel.Context.NumberOfDiners.HasValue)
                {
                    _paymentPageViewModel?.Controller?.OpenSetNumberOfDinersDialog(this);

                    // A null or negative count leaves the context unset, and the method still
                    // returns true.
                    if (NumberOfDiners.HasValue && NumberOfDiners >= 0)
                    {
                        _paymentPageViewModel.Context.NumberOfDiners = NumberOfDiners.Value;
                    }
                }
            }

            return true;
        }
    }
}
