/*
 * Represents one restaurant area as a selectable entry in the appointment screen, with its name,
 * selection state and selected and booked table counts. Choosing the entry runs SelectCommand,
 * which passes this instance to the owning AddAppointmentViewModel's RefreshArea. Setters raise
 * change notifications for bound views.
 */
using System;
using System.Linq.Expressions;
using PeltaLin.Domain.Objects;
using PeltaLin.Core;
using PosTouch.Views;
using PosTouch.ViewModels;

namespace PosTouch.ViewModels.Appointment.ChineseFood
{
    public class ChineseFoodAreaViewModel : BaseWinFormViewModel<ChineseFoodAreaViewModel>
    {
        public ChineseFoodAreaViewModel(RestaurantArea area, AddAppointmentViewModel AddAppointmentViewModel)
        {
            this.CurrentArea = area;
            this.Name = CurrentArea.Name;
            // An area whose UId is 0 starts selected; any other UId starts unselected.
            this.IsSelected = CurrentArea.UId == 0;
            this.AddAppointmentViewModel = AddAppointmentViewModel;
        }

        /// <summary>
        /// CurrentArea stays null for entries built with this constructor, so code reading it must
        /// allow for that.
        /// </summary>
        public ChineseFoodAreaViewModel(string name, AddAppointmentViewModel AddAppointmentViewModel, bool isSelected)
        {
            this.Name = name;
            this.IsSelected = isSelected;
            this.AddAppointmentViewModel = AddAppointmentViewModel;
        }

        public RestaurantArea CurrentArea { get; set; }

        private AddAppointmentViewModel AddAppointmentViewModel;

        private bool isSelected;
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                NotifyPropertyChanged(o => o.IsSelected);
            }
        }

        private String name;
        public String Name
        {
            get { return name; }
            set
            {
                name = value;
                NotifyPropertyChanged(o => o.Name);
            }
        }

        private int selectedTableCount;
        public int SelectedTableCount
        {
            get { return selectedTableCount; }
            set
            {
                selectedTableCount = value;
                NotifyPropertyChanged(o => o.SelectedTableCount);
                // IsShowSelectedTableCount is derived from this value, so its notification is
                // raised here too; without it, bound views would keep the old visibility.
                NotifyPropertyChanged(o => o.IsShowSelectedTableCount);
            }
        }

        public bool IsShowSelectedTableCount
        {
            // For example, a count of 3 gives true, while 0 or any negative count gives false.
            get { return SelectedTableCount > 0; }
        }

        public IViewCommand SelectCommand
        {
            get
            {
                // A new command object is built on each read of this property.
                return new ActionCommand(o =>
                        {
                            AddAppointmentViewModel.RefreshArea(this);
                        });
            }
        }

        private int _bookedTableCount;
        public int BookedTableCount
        {
            get
            {
                return _bookedTableCount;
            }
            set
            {
                // Unlike the other setters, assigning the current value again raises no
                // notification.
                if (_bookedTableCount != value)
                {
                    _bookedTableCount = value;
                    NotifyPropertyChanged(O => O.BookedTableCount);
                }
            }
        }
    }
}
