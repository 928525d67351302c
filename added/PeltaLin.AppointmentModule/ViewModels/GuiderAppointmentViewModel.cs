using System;
using PeltaLin.AppointmentModule.Views;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;

namespace PeltaLin.AppointmentModule.ViewModels
{
    /// <summary>
    /// A booking of the guider list (AppointmentViewModel.SearchForList): its guider and status
    /// (0 booked, 1 paid, -1 at the till, as the status template selector shows); opening it shows
    /// the booking, changing its time opens the time page; afterwards Refresh reloads the list.
    /// </summary>
    public class GuiderAppointmentViewModel : Bindable
    {
        private int? status;
        private string guiderName;

        public GuiderAppointmentViewModel(AppointmentModel appointment)
        {
            Appointment = appointment;
            OpenCommand = new ActionCommand(Open);
            EditTimeCommand = new ActionCommand(EditTime);
        }

        public AppointmentModel Appointment { get; }

        /// <summary>
        /// Reloads the list; the argument says whether it restarts at the first page.
        /// </summary>
        public Action<bool> Refresh { get; set; }

        public long GuiderUid { get; set; }

        public string GuiderName
        {
            get { return guiderName; }
            set { guiderName = value; RaiseNotifyPropertyChanged(); }
        }

        public int? Status
        {
            get { return status; }
            set { status = value; RaiseNotifyPropertyChanged(); }
        }

        public DateTime? BeginDateTime => Appointment.beginDateTime;

        public DateTime? EndDateTime => Appointment.endDateTime;

        public string CustomerName => Appointment.customerName;

        public string CustomerTel => Appointment.customerTel;

        public IViewCommand OpenCommand { get; }

        public IViewCommand EditTimeCommand { get; }

        private void Open()
        {
            var page = new AddAppointmentForGuiderPage(new AddAppointmentViewModel(Appointment, true));
            ViewController.Current.AppointmentWindowService.ShowChildWindow(page, true);
            if (page.CurrentWindow?.DialogResult == true)
            {
                Refresh?.Invoke(true);
            }
        }

        private void EditTime()
        {
            var page = new AppointmentTimeEditPage(new AppointmentTimeEditViewModel(Appointment));
            ViewController.Current.AppointmentWindowService.ShowChildWindow(page, true);
            if (page.CurrentWindow?.DialogResult == true)
            {
                Refresh?.Invoke(true);
            }
        }
    }
}
