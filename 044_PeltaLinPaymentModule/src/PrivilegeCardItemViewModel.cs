/*
 * View model for one privilege card entry that a view binds to. Setting IsSelected or Enable
 * raises change notifications through the Bindable base, and the command passes this instance to
 * the current view controller to show its details.
 */
using System;

namespace PeltaLin.PaymentModule
{
    class PrivilegeCardItemViewModel : Core.Bindable
    {
        private bool _isSelected;
        private bool _enable;

        internal PrivilegeCardItemViewModel()
        {
            // The command is created once here, so bindings always see the same instance.
            ShowDetailInfoCommand = new Core.ActionCommand(ShowDetailInfo);
        }

        public System.Windows.Input.ICommand ShowDetailInfoCommand { get; }

        public string Name { get; }

        public string Description { get; }

        public DateTime StartDate { get; }

        public DateTime EndDate { get; }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                // The notification is raised on every assignment, even when the value is
                // unchanged.
                RaiseNotifyPropertyChanged(nameof(IsSelected));
            }
        }

        public bool Enable
        {
            get { return _enable; }
            private set
            {
                _enable = value;
                RaiseNotifyPropertyChanged(nameof(Enable));
            }
        }

        private void ShowDetailInfo()
        {
            // If no current view controller exists, the call is skipped and nothing happens.
            ViewController.Current?.ShowPrivilegeCardDetailInfo(this);
        }
    }
}
