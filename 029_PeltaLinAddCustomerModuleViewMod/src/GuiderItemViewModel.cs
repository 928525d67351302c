/*
 * Wraps one Guider as a selectable row, copying its name and job number into bound properties.
 * GuiderSelectViewModel uses the _guider reference to match rows by UId and to filter them by
 * name.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;

namespace PeltaLin.AddCustomerModule.ViewModels
{
    public class GuiderItemViewModel: Bindable
    {
        public Guider _guider;
        private string name;

        private string number;
         
        /// <summary>
        /// The tick that GuiderSelectViewModel.Confirm collects from every row.
        /// </summary>
        private bool isSelect;

        public GuiderItemViewModel(Guider guider)
        {
            Name = guider?.Name;
            Number = guider?.JobNumber;
            _guider = guider;
        }

        public string Name
        {
            get { return name; }
            set { name = value; RaiseNotifyPropertyChanged("Name"); }
        }

        public string Number
        {
            get { return number; }
            set { number = value; RaiseNotifyPropertyChanged("Number"); }
        }

        public bool IsSelect
        {
            get { return isSelect; }
            set { isSelect = value; RaiseNotifyPropertyChanged("IsSelect"); }
        }

    }
}
