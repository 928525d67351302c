using PeltaLin.Core;
using PeltaLin.Domain.Objects;

namespace PeltaLin.CustomerModule.CustomerHistory
{
    /// <summary>
    /// The member history window's view model (held in no part; written from its callers, which reach it as
    /// CustomerHistoryViewModel.Current: the ticket, recharge, gift package and coupon histories read CurrentCustomer, the
    /// history views page the recharge and ticket lists and seed their date pickers from the recharge and gift package
    /// lists). The window opened for a member makes its view model Current.
    /// </summary>
    public class CustomerHistoryViewModel : Bindable
    {
        private static CustomerHistoryViewModel current = new CustomerHistoryViewModel(null);
        private Customer _currentCustomer;

        public CustomerHistoryViewModel(Customer customer)
        {
            _currentCustomer = customer;
        }

        /// <summary>
        /// The history shown now (an empty one, without member, until a history is opened).
        /// </summary>
        public static CustomerHistoryViewModel Current
        {
            get { return current; }
            set { current = value ?? new CustomerHistoryViewModel(null); }
        }

        public Customer CurrentCustomer
        {
            get { return _currentCustomer; }
            set { RaiseNotifyPropertyChanged(ref _currentCustomer, value, "CurrentCustomer"); }
        }

        public CustomerTicketHistoryViewModel HistoryTicketsViewModel { get; set; }

        public CustomerRechargeHistoryViewModel CustomerRechargeHistoryViewModel { get; set; }

        public GiftPackageHistoryViewModel GiftPackageHistoryViewModel { get; set; }
    }
}
