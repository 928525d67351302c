using System;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PosTouch.Views;

namespace PosTouch.ViewModels.Appointment.AppointmentForMotherAndBaby
{
    /// <summary>
    /// Adding (or looking up, IsSearch) a booking of the mother-and-baby edition (AddAppointmentPage,
    /// AddAppointmentForGuiderPage, AddAppointmentView): the plan and number the booking takes, its start and end,
    /// and the member it is for, found by the number typed (SearchCustomerCommand, CustomerManagerEx). Status is the
    /// booking's state (0 new), which picks the bottom buttons of a looked-up booking.
    /// </summary>
    public class AddAppointmentViewModel : BaseWinFormViewModel<AddAppointmentViewModel>
    {
        private Customer customer;
        private string message;

        public AddAppointmentViewModel(DateTime appointmentTime, AppointmentModel appointment, Customer customer, Guider guider, bool isSearch)
        {
            AppointmentTime = appointmentTime;
            Appointment = appointment;
            Customer = customer;
            Guider = guider;
            IsSearch = isSearch;
            Status = appointment?.status ?? 0;
        }

        public AppointmentModel Appointment { get; private set; }

        public Guider Guider { get; private set; }

        public bool IsSearch { get; private set; }

        public int Status { get; private set; }

        public long AppointmentPlanUid { get; set; }

        public string AppointmentNo { get; set; }

        public DateTime? AppointmentTime { get; set; }

        public DateTime? AppointmentEndTime { get; set; }

        public string CustomerNumber { get; set; }

        public Customer Customer
        {
            get { return customer; }
            private set
            {
                customer = value;
                NotifyPropertyChanged(o => o.Customer);
            }
        }

        public string Message
        {
            get { return message; }
            private set
            {
                message = value;
                NotifyPropertyChanged(o => o.Message);
            }
        }

        public IViewCommand SearchCustomerCommand
        {
            get
            {
                return new ActionCommand(o =>
                {
                    if (string.IsNullOrWhiteSpace(CustomerNumber))
                    {
                        return;
                    }
                    Customer found;
                    string msg;
                    if (CustomerManagerEx.QueryCustomerByNumber(SecurityContext.Account, CustomerNumber.Trim(), out found, out msg))
                    {
                        Customer = found;
                        Message = string.Empty;
                    }
                    else
                    {
                        Message = msg;
                    }
                });
            }
        }
    }
}
