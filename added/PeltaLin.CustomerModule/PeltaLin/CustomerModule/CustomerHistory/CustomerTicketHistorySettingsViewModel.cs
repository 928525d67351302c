using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PeltaLin.CustomerModule.CustomerHistory
{
    /// <summary>
    /// The settings panel of the member's ticket history (held in no part; written from CustomerTicketHistorySettingsView,
    /// which saves it when the panel closes, and CustomerTicketHistoryViewModel, which reads IsProductForTotalAmount from the
    /// same system setting): whether the history shows the products' total amount, on by default.
    /// </summary>
    public class CustomerTicketHistorySettingsViewModel : Bindable
    {
        private bool _isProductForTotalAmount;

        public CustomerTicketHistorySettingsViewModel()
        {
            _isProductForTotalAmount = ObjectsContainer.GetObject<ISystemSettingRepository>().EqualsValue(SystemSettingKey.IsProductForTotalAmount, "1", "1");
        }

        public bool IsProductForTotalAmount
        {
            get { return _isProductForTotalAmount; }
            set { RaiseNotifyPropertyChanged(ref _isProductForTotalAmount, value, "IsProductForTotalAmount"); }
        }

        public bool SaveSettings()
        {
            ObjectsContainer.GetObject<ISystemSettingRepository>().Set(SystemSettingKey.IsProductForTotalAmount, IsProductForTotalAmount ? "1" : "0");
            return true;
        }
    }
}
