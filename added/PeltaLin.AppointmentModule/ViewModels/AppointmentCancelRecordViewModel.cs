using System.Collections.Generic;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.AppointmentModule.ViewModels
{
    /// <summary>
    /// The cancelled bookings page (AppointmentCancelRecordPage, opened by the booking screen's
    /// cancel command): the bookings cancelled from today on, as the server lists them.
    /// </summary>
    public class AppointmentCancelRecordViewModel : Bindable
    {
        public AppointmentCancelRecordViewModel()
        {
            string msg;
            CancelAppointments = ObjectsContainer.GetObject<IAppointmentServices>().QueryCancelAppointment(out msg)?.ToList()
                ?? new List<CancelAppointmentModel>();
            Message = CancelAppointments.Count == 0 ? msg : null;
            CloseCommand = new ActionCommand(() => navigationWindowService?.CloseWindow());
        }

        public INavigationWindowService navigationWindowService { get; set; }

        public List<CancelAppointmentModel> CancelAppointments { get; private set; }

        public string Message { get; private set; }

        public IViewCommand CloseCommand { get; }
    }
}
