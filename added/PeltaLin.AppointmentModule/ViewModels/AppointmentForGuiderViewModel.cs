/*
 * Lays out one day of the guider booking grid: a column per guider in repository order and a card
 * per booking that starts that day, labelled with its guider's name. Cards and the add command
 * both report back through the Refresh action, so the owner can reload the screen after any
 * change.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PeltaLin.AppointmentModule.Views;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PeltaLin.AppointmentModule.ViewModels
{
    /// <summary>
    /// The booking screen's day by guider (AppointmentViewModel.SearchAppointmentPlan builds one per
    /// day): the shown guiders with the day's bookings of each; adding a booking opens the guider
    /// booking page for the day and then Refresh reloads the screen.
    /// </summary>
    public class AppointmentForGuiderViewModel : Bindable
    {
        private readonly DateTime date;

        public AppointmentForGuiderViewModel(DateTime date, List<AppointmentModel> datas)
        {
            // Only the date part is kept, so bookings compare by day and AddAppointment can add
            // hours to midnight.
            this.date = date.Date;
            // A null result from the repository gives an empty column list rather than an
            // exception.
            var guiders = InstanceFactory.Current.GetInstance<IGuiderRepository>().GetGuiders() ?? Enumerable.Empty<Guider>();
            GuiderViewModels = new ObservableCollection<GuiderViewModel>();
            int column = 0;
            foreach (var guider in guiders)
            {
                GuiderViewModels.Add(new GuiderViewModel(guider) { Column = column++ });
            }
            // Bookings without a begin time never match and are dropped; a null list gives no
            // bookings.
            var dayBookings = datas?.FindAll(o => o.beginDateTime?.Date == this.date) ?? new List<AppointmentModel>();
            GuiderAppointmentViewModels = new ObservableCollection<GuiderAppointmentViewModel>(dayBookings.Select(o =>
            {
                var viewModel = new GuiderAppointmentViewModel(o) { Status = o.status, GuiderUid = o.beReservedorUid ?? 0 };
                // The name stays null when the booking's guider is not among the loaded guiders,
                // including bookings with no guider, whose uid becomes 0.
                viewModel.GuiderName = GuiderViewModels.FirstOrDefault(g => g.GuiderUid == viewModel.GuiderUid)?.GuiderName;
                // Refresh is read when the card calls it, not when it is created, so an owner that
                // sets Refresh after construction still receives the call; the isLoad argument is
                // ignored.
                viewModel.Refresh = isLoad => Refresh?.Invoke();
                return viewModel;
            }));
            AddAppointmentCommand = new ActionCommand(obj => AddAppointment(obj as GuiderViewModel));
        }

        /// <summary>
        /// Reloads the booking screen after a change.
        /// </summary>
        public Action Refresh { get; set; }

        public ObservableCollection<GuiderViewModel> GuiderViewModels { get; private set; }

        public ObservableCollection<GuiderAppointmentViewModel> GuiderAppointmentViewModels { get; private set; }

        public IViewCommand AddAppointmentCommand { get; }

        private void AddAppointment(GuiderViewModel guider)
        {
            // Today's bookings start now; other days start at 09:00. Both default to 30 minutes. A
            // command parameter that is not a GuiderViewModel leaves GuiderUid 0.
            var start = date == DateTime.Now.Date ? DateTime.Now : date.AddHours(9);
            var viewModel = new AddAppointmentViewModel(null, false)
            {
                AppointmentTime = start,
                AppointmentEndTime = start.AddMinutes(30),
                GuiderUid = guider?.GuiderUid ?? 0,
            };
            var page = new AddAppointmentForGuiderPage(viewModel);
            ViewController.Current.AppointmentWindowService.ShowChildWindow(page, true);
            // The screen reloads only when the booking page closed with a true DialogResult.
            if (page.CurrentWindow?.DialogResult == true)
            {
                Refresh?.Invoke();
            }
        }
    }
}
