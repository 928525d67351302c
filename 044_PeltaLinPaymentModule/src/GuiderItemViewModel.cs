/*
 * Wraps one domain guider as a selectable row. At construction it copies the id, name and job
 * number, and it keeps the original so the guider can later be converted into a sale guider.
 * Becoming selected notifies an optional callback supplied by the owner.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using System;

namespace PeltaLin.PaymentModule
{
    public class GuiderItemViewModel : Bindable
    {
        private string _name;
        private string _jobNumber;
        private bool _isSelected;
        private readonly Action<GuiderItemViewModel> _selectedAction;

        /// <summary>
        /// guider must not be null. selectedAction may be omitted, in which case selection has no
        /// callback.
        /// </summary>
        public GuiderItemViewModel(PeltaLin.Domain.Objects.Guider guider, Action<GuiderItemViewModel> selectedAction = null)
        {
            Guider = guider;
            GuiderUid = guider.UId;
            Name = guider.Name;
            JobNumber = guider.JobNumber;
            _selectedAction = selectedAction;
        }

        public long GuiderUid
        {
            get;
        }

        public string Name
        {
            get
            {
                return _name;
            }
            private set
            {
                _name = value;
                this.RaiseNotifyPropertyChanged("Name");
            }
        }

        public string JobNumber
        {
            get
            {
                return _jobNumber;
            }
            private set
            {
                _jobNumber = value;
                this.RaiseNotifyPropertyChanged("JobNumber");
            }
        }

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                // Assigning the current value does nothing, so neither the callback nor the change
                // event fires.
                if (_isSelected == value)
                {
                    return;
                }

                _isSelected = value;
                if (_isSelected)
                {
                    // The callback runs only when the row becomes selected, and it runs before the
                    // change event, so rows it clears update before this row reports its own
                    // change. Deselection does not notify the owner.
                    _selectedAction?.Invoke(this);
                }
                this.RaiseNotifyPropertyChanged("IsSelected");
            }
        }

        public PeltaLin.Domain.Objects.Guider Guider
        {
            get;
        }
    }
}
