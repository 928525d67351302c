/*
 * Holds one remark option for an appointment and reports each change of its selected state to its
 * owner through the callback given to the constructor.
 */
using System;
using System.Linq.Expressions;

namespace PosTouch.ViewModels.Appointment.ChineseFood
{
    public class AppointmentRemarkViewModel : BaseWinFormViewModel<AppointmentRemarkViewModel>
    {
        public AppointmentRemarkViewModel(string remarkContent, Action<bool, string> selectedAction)
        {
            this.Remark = remarkContent;
            this.SelectedAction = selectedAction;
        }

        private Action<bool, string> SelectedAction;

        private String remark;
        public String Remark
        {
            get { return remark; }
            set
            {
                remark = value;
                NotifyPropertyChanged(o => o.Remark);
            }
        }

        private bool isSelected;
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                // The callback fires on every assignment, even when the value is unchanged, and
                // runs before the IsSelected notification is raised.
                if (SelectedAction != null)
                    SelectedAction(isSelected, Remark);

                NotifyPropertyChanged(o => o.IsSelected);
            }
        }
    }
}
