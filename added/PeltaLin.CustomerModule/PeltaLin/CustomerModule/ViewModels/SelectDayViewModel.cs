using System;
using PeltaLin.Core;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.CustomerModule.ViewModels
{
    /// <summary>
    /// A day chosen on SelectDayWindow (held in no part; written from SelectDayWindow and the card extension, which reads the
    /// day confirmed).
    /// </summary>
    public class SelectDayViewModel : Bindable
    {
        private DateTime _selectedDate;

        public SelectDayViewModel(DateTime selectedDate)
        {
            _selectedDate = selectedDate;
            ConfirmCommand = new ActionCommand(() =>
            {
                IsConfirmed = true;
                navigationWindowService?.CloseWindow();
            });
            CloseCommand = new ActionCommand(() => navigationWindowService?.CloseWindow());
        }

        public INavigationWindowService navigationWindowService { get; set; }

        public DateTime SelectedDate
        {
            get { return _selectedDate; }
            set { RaiseNotifyPropertyChanged(ref _selectedDate, value, "SelectedDate"); }
        }

        public bool IsConfirmed { get; private set; }

        public IViewCommand ConfirmCommand { get; private set; }

        public IViewCommand CloseCommand { get; private set; }
    }
}
