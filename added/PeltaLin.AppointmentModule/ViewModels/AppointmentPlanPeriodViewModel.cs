/*
 * Represents one time slot of a service plan with its list of places, and opens the booking page
 * prefilled for that slot. A confirmed booking marks the slot selected and asks the parent screen
 * to search again, so the places are rebuilt with the new booking.
 */
using System;
using System.Collections.Generic;
using PeltaLin.AppointmentModule.Views;
using PeltaLin.Core;

namespace PeltaLin.AppointmentModule.ViewModels
{
    /// <summary>
    /// A time period of a service plan with its places (the module's copy of PosTouch's
    /// AppointmentPlanPeriodViewModel): adding a booking opens the booking page for the period.
    /// </summary>
    public class AppointmentPlanPeriodViewModel : Bindable
    {
        public AppointmentViewModel parent;
        private bool isSelect;
        private List<AppointmentPlanProductViewModel> appointmentPlanProductViewModels;
        private int customerNumLimit;

        public AppointmentPlanPeriodViewModel(AppointmentViewModel appointmentViewModel)
        {
            parent = appointmentViewModel;
            AddAppointmentCommand = new ActionCommand(AddAppointment);
        }

        public long AppointmentPlanUid { get; set; }

        public string AppointmentNo { get; set; }

        public bool IsSelect
        {
            get { return isSelect; }
            set { isSelect = value; RaiseNotifyPropertyChanged(); }
        }

        public DateTime? AppointmentTime { get; set; }

        /// <summary>
        /// Booked places out of the period's limit, e.g. [2/5].
        /// </summary>
        public string PlanCount
        {
            // Counts places holding a booking number. For example, two booked places out of a
            // limit of 5 give [2/5]. With no place list the count is printed empty, as [/5].
            get { return string.Format("[{0}/{1}]", AppointmentPlanProductViewModels?.FindAll(o => !string.IsNullOrEmpty(o.AppointmentNo)).Count, CustomerNumLimit); }
        }

        public DateTime? StartTime { get; set; }

        public DateTime? EndTime { get; set; }

        public int CustomerNumLimit
        {
            get { return customerNumLimit; }
            // PlanCount is computed, so both its inputs raise its change notification as well.
            set { customerNumLimit = value; RaiseNotifyPropertyChanged(); RaiseNotifyPropertyChanged("PlanCount"); }
        }

        public List<AppointmentPlanProductViewModel> AppointmentPlanProductViewModels
        {
            get { return appointmentPlanProductViewModels; }
            set { appointmentPlanProductViewModels = value; RaiseNotifyPropertyChanged(); RaiseNotifyPropertyChanged("PlanCount"); }
        }

        public IViewCommand AddAppointmentCommand { get; }

        private void AddAppointment()
        {
            // The slot's start and end times keep only their time of day and are laid on the
            // plan's date, or today when no date is set; a missing time gives midnight.
            var date = (AppointmentTime ?? DateTime.Now).Date;
            var viewModel = new AddAppointmentViewModel(null, false)
            {
                AppointmentPlanUid = AppointmentPlanUid,
                AppointmentNo = AppointmentNo,
                AppointmentTime = date + (StartTime?.TimeOfDay ?? TimeSpan.Zero),
                AppointmentEndTime = date + (EndTime?.TimeOfDay ?? TimeSpan.Zero),
            };
            var page = new AddAppointmentPage(viewModel);
            ViewController.Current.AppointmentWindowService.ShowChildWindow(page, true);
            // On a confirmed booking the parent is told to remember its selection, this slot is
            // kept selected, and the parent searches again.
            if (page.CurrentWindow?.DialogResult == true)
            {
                parent.IsRemember = true;
                IsSelect = true;
                parent.Search(true, false, null, null);
            }
            // IsChange is set whether or not the booking page was confirmed.
            parent.IsChange = true;
        }
    }
}
