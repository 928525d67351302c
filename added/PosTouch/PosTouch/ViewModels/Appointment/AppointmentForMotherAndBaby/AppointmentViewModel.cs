using System;
using System.Collections.Generic;
using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;

namespace PosTouch.ViewModels.Appointment.AppointmentForMotherAndBaby
{
    /// <summary>
    /// The bookings screen of the mother-and-baby edition (AppointmentPageForMotherAndBabyPage): Search loads the
    /// store's bookings of a date range (by default today and the seven days after it) matching SearchKey
    /// (IAppointmentServices.QueryAppointment); the ornamental-gardener edition keeps only the bookings without a
    /// booking type. An empty result keeps the bookings shown before, except on the first load. IsChange and
    /// IsRemember tell that a plan period added a booking (AppointmentPlanPeriodViewModel).
    /// </summary>
    public class AppointmentViewModel : BaseWinFormViewModel<AppointmentViewModel>
    {
        private bool isChange;
        private bool isRemember;
        private List<AppointmentModel> appointments = new List<AppointmentModel>();

        public string SearchKey { get; set; }

        public List<AppointmentModel> Appointments
        {
            get { return appointments; }
            private set
            {
                appointments = value;
                NotifyPropertyChanged(o => o.Appointments);
            }
        }

        /// <summary>The message of the last search that found nothing.</summary>
        public string Message { get; private set; }

        public bool IsChange
        {
            get { return isChange; }
            set
            {
                isChange = value;
                NotifyPropertyChanged(o => o.IsChange);
            }
        }

        public bool IsRemember
        {
            get { return isRemember; }
            set
            {
                isRemember = value;
                NotifyPropertyChanged(o => o.IsRemember);
            }
        }

        /// <summary>
        /// Loads the bookings from beginDate to endDate (today to seven days on when not given); returns whether the
        /// bookings shown were replaced. isSelect keeps the selected day's bookings selected (no selection is held here).
        /// </summary>
        public bool Search(bool isSelect = true, bool isFrist = false, DateTime? beginDate = null, DateTime? endDate = null)
        {
            var begin = beginDate ?? DateTime.Now.Date;
            var end = endDate ?? DateTime.Now.Date.AddDays(7);
            string msg = string.Empty;
            List<AppointmentModel> result = null;
            var found = WaitingWorkerThread.Lock("获取预约信息".Localize(), "正在获取预约信息，请稍后...".Localize(), () =>
            {
                result = ObjectsContainer.GetObject<IAppointmentServices>().QueryAppointment(begin, end, SearchKey, out msg);
                if (PosClientContext.IndustryVersion == IndustryVersion.OrnamentalGardener)
                {
                    result?.RemoveAll(o => o.appointmentType != null);
                }
                return (result != null && result.Count > 0) || isFrist;
            });
            if (!found)
            {
                Message = string.IsNullOrEmpty(msg) ? "没有找到对应信息!".Localize() : msg;
                return false;
            }
            Message = string.Empty;
            Appointments = result ?? new List<AppointmentModel>();
            return true;
        }
    }

    /// <summary>
    /// One booking of a plan period (AppointmentPlanPeriodViewModel counts the taken ones by AppointmentNo);
    /// AppointmentStatusTemplateSelector picks its button by Status (0 new, 1 booked, 2 done, -1 held order).
    /// </summary>
    public class AppointmentPlanProductViewModel : BaseWinFormViewModel<AppointmentPlanProductViewModel>
    {
        public string AppointmentNo { get; set; }

        public int Status { get; set; }
    }

    /// <summary>
    /// One booking of a guider; AppointmentStatusTemplateSelector picks its button by Status (0 add, 1 pay, -1 to store).
    /// </summary>
    public class GuiderAppointmentViewModel : BaseWinFormViewModel<GuiderAppointmentViewModel>
    {
        public int Status { get; set; }
    }

    /// <summary>
    /// Cancelled bookings (AppointmentCancelRecordPage); the page sets its CurrentPage, the view uses no member of it.
    /// </summary>
    public class AppointmentCancelRecordViewModel : BaseWinFormViewModel<AppointmentCancelRecordViewModel>
    {
    }

    /// <summary>
    /// Choosing the product of a booking (AppointmentSearchProductPage); the page sets its CurrentPage, the view uses
    /// no member of it.
    /// </summary>
    public class AppointmentSearchProductViewModel : BaseWinFormViewModel<AppointmentSearchProductViewModel>
    {
    }

    /// <summary>
    /// Changing a booking's time (AppointmentTimeEditPage); the page sets its CurrentPage, the view uses no member of it.
    /// </summary>
    public class AppointmentTimeEditViewModel : BaseWinFormViewModel<AppointmentTimeEditViewModel>
    {
    }
}
