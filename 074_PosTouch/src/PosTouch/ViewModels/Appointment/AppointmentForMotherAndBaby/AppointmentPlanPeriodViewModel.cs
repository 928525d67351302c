/*
 * Holds one time period of an appointment plan for display: its plan key, appointment number,
 * date, start and end clock times, customer limit and the product rows booked into it. PlanCount
 * reports how many of those rows carry an appointment number against the limit.
 * AddAppointmentCommand opens an add-appointment dialog prefilled from this period, then asks the
 * parent AppointmentViewModel to flag changes and, on confirmation, rerun its search.
 */
using PeltaLin.Core;
using PosTouch.Views;
using PosTouch.Views.Pages;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace PosTouch.ViewModels.Appointment.AppointmentForMotherAndBaby
{
    [Serializable]
    public class AppointmentPlanPeriodViewModel : BaseWinFormViewModel<AppointmentPlanPeriodViewModel>
    {
        /// <summary>
        /// Owning view model, set once by the constructor; the add command uses it to record
        /// changes and refresh after the dialog.
        /// </summary>
        public    AppointmentViewModel parent;
        public AppointmentPlanPeriodViewModel(AppointmentViewModel appointmentViewModel)
        {
            parent = appointmentViewModel;
        }
        private long appointmentPlanUid;

        public long AppointmentPlanUid
        {
            get { return appointmentPlanUid; }
            set
            {
                appointmentPlanUid = value;
                NotifyPropertyChanged(o => o.AppointmentPlanUid);
            }
        }

        private string appointmentNo;

        public string AppointmentNo
        {
            get { return appointmentNo; }
            set
            {
                appointmentNo = value;
                NotifyPropertyChanged(o => o.AppointmentNo);
            }
        }
        private bool isSelect;

        public bool IsSelect
        {
            get { return isSelect; }
            set
            {
                isSelect = value;
                NotifyPropertyChanged(o => o.IsSelect);
            }
        }

        private DateTime? appointmentTime;

        public DateTime? AppointmentTime
        {
            get { return appointmentTime; }
            set
            {
                appointmentTime = value;
                NotifyPropertyChanged(o => o.AppointmentTime);
            }
        }

        /// <summary>
        /// Only rows with a non-empty AppointmentNo count, so with three rows, two numbered, and a
        /// limit of 5 this yields "[2/5]". If the list is null the count formats as empty, giving
        /// "[/5]".
        /// </summary>
        public String PlanCount
        {
            get
            {
                return string.Format("[{0}/{1}]", AppointmentPlanProductViewModels?.FindAll(o => (!string.IsNullOrEmpty(o.AppointmentNo))).Count, CustomerNumLimit);
            }
        }
        private DateTime? startTime;

        public DateTime? StartTime
        {
            get { return startTime; }
            set
            {
                startTime = value;
                NotifyPropertyChanged(o => o.StartTime);
            }
        }

        private DateTime? endTime;

        public DateTime? EndTime
        {
            get { return endTime; }
            set
            {
                endTime = value;
                NotifyPropertyChanged(o => o.EndTime);
            }
        }
        private int customerNumLimit;

        public int CustomerNumLimit
        {
            get { return customerNumLimit; }
            set
            {
                customerNumLimit = value;
                NotifyPropertyChanged(o => o.customerNumLimit);
                // PlanCount is derived, so it is re-announced whenever the limit changes.
                NotifyPropertyChanged(o => o.PlanCount);
            }
        }
        private List<AppointmentPlanProductViewModel> appointmentPlanProductViewModels;

        public List<AppointmentPlanProductViewModel> AppointmentPlanProductViewModels
        {
            get { return appointmentPlanProductViewModels; }
            set
            {
                appointmentPlanProductViewModels = value;
                NotifyPropertyChanged(o => o.AppointmentPlanProductViewModels);
                // Replacing the list re-announces PlanCount, but edits to rows inside the same
                // list do not.
                NotifyPropertyChanged(o => o.PlanCount);
            }
        }
        public IViewCommand AddAppointmentCommand
        {
            get
            {
                // A new command instance is built on every read of the property.
                return new ActionCommand(obj =>
                {
                    // AppointmentTime, StartTime and EndTime must all be set here; reading .Value
                    // on a null one throws InvalidOperationException.
                    AddAppointmentViewModel appointmentViewModel = new AddAppointmentViewModel(AppointmentTime.Value, null, null, null, true);
                    appointmentViewModel.AppointmentPlanUid = AppointmentPlanUid;
                    appointmentViewModel.AppointmentNo = AppointmentNo;
                    // Joins the period's date with the hour and minute of StartTime, dropping
                    // seconds, then parses the "yyyy-MM-dd HH:mm" text back into a DateTime.
                    appointmentViewModel.AppointmentTime =Convert.ToDateTime( AppointmentTime.Value.ToString("yyyy-MM-dd") + " " + StartTime.Value.ToString("HH:mm"));
                    appointmentViewModel.AppointmentEndTime = Convert.ToDateTime(AppointmentTime.Value.ToString("yyyy-MM-dd") + " " + EndTime.Value.ToString("HH:mm"));
                    // The using block disposes the dialog form once it has closed.
                    using (Form form = ViewLocatorFactory.GetViewLocator().GoWithForm(new AddAppointmentPage(appointmentViewModel)))
                    {
                        // Only a confirmed dialog marks this period selected and reruns the
                        // parent's search.
                        if (form.ShowDialogEx() == DialogResult.OK)
                        {
                            parent.IsRemember = true;
                            IsSelect = true;
                            parent.Search(true, false, null, null);
                        }
                        // Set whatever the dialog result, so the parent treats the view as changed
                        // even after a cancel.
                        parent.IsChange = true;
                    }
                });
            }
        }

    }
}
