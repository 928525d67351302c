using PeltaLin.AppointmentModule.Views;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;

namespace PeltaLin.AppointmentModule.ViewModels
{
    /// <summary>
    /// One place of a plan period: free, or taken by a booking whose status the status template
    /// selector shows (0 booked, 1 paid, 2 done, -1 at the till). Opening it shows the booking.
    /// </summary>
    public class AppointmentPlanProductViewModel : Bindable
    {
        private readonly AppointmentPlanPeriodViewModel period;

        public AppointmentPlanProductViewModel(AppointmentPlanPeriodViewModel period, AppointmentModel appointment)
        {
            this.period = period;
            Appointment = appointment;
            OpenCommand = new ActionCommand(Open);
        }

        public AppointmentModel Appointment { get; }

        public string AppointmentNo => Appointment?.appointmentNo ?? Appointment?.sysAppointmentNo;

        public string CustomerName => Appointment?.customerName;

        public int Status => Appointment?.status ?? 0;

        public IViewCommand OpenCommand { get; }

        private void Open()
        {
            if (Appointment == null)
            {
                period.AddAppointmentCommand.Execute(null);
                return;
            }
            var page = new AddAppointmentPage(new AddAppointmentViewModel(Appointment, true));
            ViewController.Current.AppointmentWindowService.ShowChildWindow(page, true);
            if (page.CurrentWindow?.DialogResult == true)
            {
                period.parent.Search(true, false, null, null);
            }
        }
    }
}
