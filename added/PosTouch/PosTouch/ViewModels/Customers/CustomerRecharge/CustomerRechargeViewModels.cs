using System.Windows;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PosTouch.ViewModels.Customers.CustomerRecharge
{
    /// <summary>
    /// A member's recharge detail (CustomerRechargeDetailPage, CustomerRechargeDetailView); the page sets its
    /// CurrentPage, the view uses no member of it.
    /// </summary>
    public class CustomerRechargeDetailViewModel : BaseWinFormViewModel<CustomerRechargeDetailViewModel>
    {
    }

    /// <summary>
    /// The detail window of one recharge log (CustomerRechargeLogDetailView), which gives the view model its window.
    /// </summary>
    public class CustomerRechargeLogDetailViewModel : BaseWinFormViewModel<CustomerRechargeLogDetailViewModel>
    {
        public Window window;
    }

    /// <summary>
    /// A member's history (tickets or recharges), which CustomerTicketOrRechargeTemplateSelector tells apart.
    /// </summary>
    public class CustomerHistoryViewModel : BaseWinFormViewModel<CustomerHistoryViewModel>
    {
    }

    /// <summary>
    /// The settings of the member's ticket history (TicketHistorySettingsView): whether the history shows the
    /// products' total amount (system setting IsProductForTotalAmount, on by default). SaveSettings stores it when the
    /// panel closes.
    /// </summary>
    public class TicketHistorySettingsViewModel : BaseWinFormViewModel<TicketHistorySettingsViewModel>
    {
        private bool isProductForTotalAmount;

        public TicketHistorySettingsViewModel()
        {
            IsProductForTotalAmount = ObjectsContainer.GetObject<ISystemSettingRepository>().EqualsValue(SystemSettingKey.IsProductForTotalAmount, "1", "1");
        }

        public bool IsProductForTotalAmount
        {
            get { return isProductForTotalAmount; }
            set
            {
                isProductForTotalAmount = value;
                NotifyPropertyChanged(o => o.IsProductForTotalAmount);
            }
        }

        public bool SaveSettings()
        {
            ObjectsContainer.GetObject<ISystemSettingRepository>().Set(SystemSettingKey.IsProductForTotalAmount, IsProductForTotalAmount ? "1" : "0");
            return true;
        }
    }
}
