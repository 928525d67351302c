using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;

namespace PosTouch.ViewModels.Appointment.AppointmentForBaking
{
    /// <summary>
    /// What the order's editor panel (AppointmentDetailEditorPanel) changes: the kind of order (cake
    /// order or customer order), how it is taken (store pickup or delivery), and its member, searched
    /// with the telephone typed through the customer module (RequestCustomerEvent in its appointment
    /// select mode, as the appointment module searches), which hands the member chosen back here.
    /// </summary>
    public partial class AppointmentDetailViewModel : ICustomerSelectorActionHander
    {
        /// <summary>false: a cake order; true: a customer order.</summary>
        public void UpdateOrderType(bool isCustomerOrder)
        {
            OrderType = isCustomerOrder;
            NotifyPropertyChanged(nameof(OrderType));
        }

        /// <summary>false: taken at the store; true: delivered.</summary>
        public void UpdateOrderTakeType(bool isDelivery)
        {
            OrderTakeType = isDelivery;
            NotifyPropertyChanged(nameof(OrderTakeType));
        }

        /// <summary>Searches the member by the telephone typed; the one chosen becomes the order's.</summary>
        public void SearchCustomer()
        {
            var args = new RequestCustomerArgs
            {
                CustomerNumber = AppointmentTel,
                Customer = Customer,
                SelectorStyle = CustomerOperationType.AppointmentSelect,
                CustomerSelectorActionHander = this,
            };
            new RequestCustomerEvent().RaiseEvent(args);
            // The search leaves no member selected for the sales that follow.
            GlobalProperty.CURRENTCUSTOMER = new Customer();
        }

        public bool ChangeCustomer(Customer customer, out string msg)
        {
            msg = string.Empty;
            var previous = Customer;
            if (!OnCustomerChanging(previous, customer))
            {
                return false;
            }
            Customer = customer;
            OnCustomerChanged(previous, customer);
            return true;
        }

        public bool OnCustomerChanging(Customer currentCustomer, Customer newCustomer)
        {
            return true;
        }

        /// <summary>The order takes the member's uid, name and telephone.</summary>
        public void OnCustomerChanged(Customer previousCustomer, Customer currentCustomer)
        {
            if (currentCustomer == null || currentCustomer.UId <= 0)
            {
                CustomerUid = null;
            }
            else
            {
                CustomerUid = currentCustomer.UId;
                AppointmentName = currentCustomer.Name;
                AppointmentTel = currentCustomer.Tel;
            }
            NotifyPropertyChanged(nameof(Customer));
            NotifyPropertyChanged(nameof(CustomerUid));
            NotifyPropertyChanged(nameof(AppointmentName));
            NotifyPropertyChanged(nameof(AppointmentTel));
        }
    }
}
