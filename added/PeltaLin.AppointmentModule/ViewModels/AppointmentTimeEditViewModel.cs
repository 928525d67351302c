/*
 * Moves an appointment to a new start time, typed as hour and minute text, on the same day and
 * with the same length, and sends the change through IAppointmentServices.EditAppomient. The
 * constructor fills Hour and Minute from the current start. Save checks the text, writes the new
 * times into the shared model and, if the service refuses, puts the old times back. On success it
 * closes the navigation window with DialogResult true.
 */
using System;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.AppointmentModule.ViewModels
{
    /// <summary>
    /// The booking's time page (AppointmentTimeEditPage: two digit-only boxes, hour and minute):
    /// the booking moves to the new start time on its day and keeps its length; the change is sent
    /// as an update of the booking.
    /// </summary>
    public class AppointmentTimeEditViewModel : Bindable
    {
        private readonly AppointmentModel appointment;

        public AppointmentTimeEditViewModel(AppointmentModel appointment)
        {
            this.appointment = appointment;
            // An appointment with no start is shown with the current time.
            var begin = appointment.beginDateTime ?? DateTime.Now;
            Hour = begin.Hour.ToString();
            // Only the minute is padded, so 9:05 shows as "9" and "05".
            Minute = begin.Minute.ToString("00");
            SaveCommand = new ActionCommand(() => Save());
            CancelCommand = new ActionCommand(() => navigationWindowService?.CloseWindow());
        }

        public INavigationWindowService navigationWindowService { get; set; }

        public string Hour { get; set; }

        public string Minute { get; set; }

        public IViewCommand SaveCommand { get; }

        public IViewCommand CancelCommand { get; }

        public bool Save()
        {
            int hour, minute;
            // Hour must parse to 0–23 and minute to 0–59; anything else, including empty text,
            // stops before the model is touched.
            if (!int.TryParse(Hour, out hour) || hour < 0 || hour > 23 || !int.TryParse(Minute, out minute) || minute < 0 || minute > 59)
            {
                ViewController.Current?.ShowMessage("请输入正确的预约时间！".Localize());
                return false;
            }
            var begin = appointment.beginDateTime ?? DateTime.Now;
            // The length is taken against the old start. For example, 10:30 to 12:00 gives 1.5
            // hours, and no end means no length.
            var length = appointment.endDateTime.HasValue ? appointment.endDateTime.Value - begin : (TimeSpan?)null;
            // The new start keeps only the date of the old one. Entering 14 and 15 on that example
            // gives 14:15, and the end becomes 15:45.
            var newBegin = begin.Date.AddHours(hour).AddMinutes(minute);
            appointment.beginDateTime = newBegin;
            if (length.HasValue)
            {
                appointment.endDateTime = newBegin + length.Value;
            }
            string msg;
            if (!ObjectsContainer.GetObject<IAppointmentServices>().EditAppomient(appointment, false, out msg))
            {
                // The service edits this same object, so a refused update restores the start and
                // an end at the old length before the message is shown.
                appointment.beginDateTime = begin;
                appointment.endDateTime = length.HasValue ? begin + length.Value : appointment.endDateTime;
                ViewController.Current?.ShowMessage(msg);
                return false;
            }
            // The window is closed only if one is attached and still open.
            if (navigationWindowService != null && !navigationWindowService.IsWindowClosed())
            {
                navigationWindowService.CurrentWindow.DialogResult = true;
                navigationWindowService.CloseWindow();
            }
            return true;
        }
    }
}
