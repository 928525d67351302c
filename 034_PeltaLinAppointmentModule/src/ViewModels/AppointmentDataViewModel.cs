/*
 * Backs one selectable date entry in the parent appointment view's list of dates. Setting Data
 * builds DataValue, a display label with a weekday suffix, and raises change notifications. Select
 * makes this entry the only selected one, clears the parent's own selection and custom date,
 * records the date on the parent and runs the parent's plan search for that date.
 */
using PosCheckout;
using PeltaLin.Core;
using System;

namespace PeltaLin.AppointmentModule.ViewModels
{
    public class AppointmentDataViewModel : Bindable
    {
        private AppointmentViewModel parent;

        private DateTime? data;
        public DateTime? Data
        {
            get { return data; }
            set
            {
                data = value;
                // DayOfWeek formatted with "d" is its number, Sunday being 0, so a Wednesday gives
                // "3" and indexes Day[3]. A null date yields a null string, which Convert.ToInt32
                // turns into 0, so it gets Day[0].
                var day = Day[Convert.ToInt32(data?.DayOfWeek.ToString("d"))].ToString();
               
                // These tests match only when the date's time part is midnight; any other time
                // falls through to the month and day format.
                if (data == DateTime.Now.Date)
                {
                    DataValue = "今天".Localize();
                }
                else if (data == DateTime.Now.Date.AddDays(1))
                {
                    DataValue = "明天".Localize();
                }
                else if (data == DateTime.Now.Date.AddDays(2))
                {
                    DataValue = "后天".Localize();
                }
                else
                {
                    DataValue = string.Format("{0}月{1}日".Localize(), data?.Month, data?.Day);
                }

                // The weekday label is appended to every form of the label, including the relative
                // ones.
                DataValue += "(" + day + ")";
                RaiseNotifyPropertyChanged("Data");
            }
        }

        /// <summary>
        /// Order must follow DayOfWeek numbering, starting with Sunday at index 0.
        /// </summary>
        private string[] Day = new string[7]{
                                             "周天".Localize(),
                                             "周一".Localize(),
                                             "周二".Localize(),
                                             "周三".Localize(),
                                             "周四".Localize(),
                                             "周五".Localize(),
                                             "周六".Localize()};

        private string dataValue;
        public string DataValue
        {
            get { return dataValue; }
            set
            {
                dataValue = value;
                RaiseNotifyPropertyChanged("DataValue");
            }
        }

        private int appointmentCount;
        public int AppointmentCount
        {
            get { return appointmentCount; }
            set
            {
                appointmentCount = value;
                RaiseNotifyPropertyChanged("AppointmentCount");
            }
        }

        private bool isSelect;
        public bool IsSelect
        {
            get { return isSelect; }
            set
            {
                isSelect = value;
                RaiseNotifyPropertyChanged("IsSelect");
            }
        }
        public IViewCommand SelectCommand { get; }

        public AppointmentDataViewModel(AppointmentViewModel appointmentViewModel)
        {
            parent = appointmentViewModel;
            SelectCommand = new ActionCommand(Select);
        }

        public void Select()
        {
            parent.IsSelect = false;
            parent.CustomDateTime = null;

            if (parent.AppointmentDataViewModels != null && parent.AppointmentDataViewModels.Count > 0)
            {
                // Clearing every entry before setting IsSelect on this one leaves this entry as
                // the only selected one in the list.
                foreach (AppointmentDataViewModel appointmentDataViewModel in parent.AppointmentDataViewModels)
                {
                    appointmentDataViewModel.IsSelect = false;
                }
            } 
            
            IsSelect = true;

            parent.CurrentSelectDate = this.Data;

            // Runs after CurrentSelectDate is set, so the parent already holds the new date when
            // its search begins.
            parent.SearchAppointmentPlan(this.Data.Value);
        }
    }
}
