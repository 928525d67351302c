/*
 * Builds the view of one service plan for a day and switches the parent screen to it when
 * selected. Selecting clears the guider view and every other plan's selection, then replaces the
 * parent's slot list with slots built from the repository's periods for this plan. Each slot gets
 * this plan's bookings that start within it, laid out as places.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PeltaLin.AppointmentModule.ViewModels
{
    /// <summary>
    /// One service plan of the booking screen's day (AppointmentViewModel.SearchAppointmentPlan
    /// fills it): selecting it shows its time periods, each with its places and the day's bookings.
    /// </summary>
    public class AppointmentPlanViewModel : Bindable
    {
        private readonly AppointmentViewModel parent;
        private bool isSelect;

        public AppointmentPlanViewModel(AppointmentViewModel parent)
        {
            this.parent = parent;
            SelectCommand = new ActionCommand(Select);
        }

        public long AppointmentPlanUid { get; set; }

        public string AppointmentPlanName { get; set; }

        public DateTime AppointmentTime { get; set; }

        /// <summary>
        /// The plan's bookings of the day, null when there are none.
        /// </summary>
        public ObservableCollection<AppointmentModel> AppointmentModels { get; set; }

        public bool IsSelect
        {
            get { return isSelect; }
            set { isSelect = value; RaiseNotifyPropertyChanged(); }
        }

        public IViewCommand SelectCommand { get; }

        private void Select()
        {
            parent.IsSelectGuider = false;
            // Selection is exclusive: every plan on the parent, including this one, is cleared
            // before this one is set.
            foreach (var plan in parent.AppointmentPlanViewModels ?? new ObservableCollection<AppointmentPlanViewModel>())
            {
                plan.IsSelect = false;
            }
            IsSelect = true;
            parent.CurrentAppointmentPlanUid = AppointmentPlanUid;
            // The collection constructor enumerates BuildPeriods at once, so the repository is
            // queried on each selection.
            parent.AppointmentPlanPeriodViewModels = new ObservableCollection<AppointmentPlanPeriodViewModel>(BuildPeriods());
        }

        /// <summary>
        /// The plan's periods; a booking belongs to the period its start time falls in and takes the
        /// period's next free place.
        /// </summary>
        internal IEnumerable<AppointmentPlanPeriodViewModel> BuildPeriods()
        {
            // BuildPeriods is an iterator, so nothing is read from the repository until the result
            // is enumerated, and it is read again on every enumeration.
            var periods = ObjectsContainer.GetObject<IAppointmentPlanRepository>().GetAppointmentPlanPeriod(AppointmentPlanUid);
            // Periods are ordered by start time of day, and a period without a start sorts first.
            foreach (var period in periods.OrderBy(o => o.timeStart?.TimeOfDay))
            {
                var viewModel = new AppointmentPlanPeriodViewModel(parent)
                {
                    AppointmentPlanUid = AppointmentPlanUid,
                    AppointmentTime = AppointmentTime,
                    StartTime = period.timeStart,
                    EndTime = period.timeEnd,
                    CustomerNumLimit = period.customerNumLimit,
                };
                // A booking belongs to a period when its start time of day is within [timeStart,
                // timeEnd). For example, 10:00 falls in 09:00–10:30 but not in 08:00–10:00.
                // Bookings without a begin time, and periods missing either bound, match nothing.
                // Overlapping periods can each take the same booking.
                var bookings = (AppointmentModels ?? new ObservableCollection<AppointmentModel>())
                    .Where(o => o.beginDateTime.HasValue && period.timeStart.HasValue && period.timeEnd.HasValue
                        && o.beginDateTime.Value.TimeOfDay >= period.timeStart.Value.TimeOfDay
                        && o.beginDateTime.Value.TimeOfDay < period.timeEnd.Value.TimeOfDay)
                    .ToList();
                var places = new List<AppointmentPlanProductViewModel>();
                // There are never fewer places than bookings. With a limit of 3 and 5 bookings, 5
                // places are made, all filled. With a limit of 5 and 2 bookings, the first 2
                // places hold the bookings in list order and 3 stay empty.
                for (int i = 0; i < Math.Max(period.customerNumLimit, bookings.Count); i++)
                {
                    places.Add(new AppointmentPlanProductViewModel(viewModel, i < bookings.Count ? bookings[i] : null));
                }
                viewModel.AppointmentPlanProductViewModels = places;
                yield return viewModel;
            }
        }
    }
}
