using System.Windows.Controls;
using PosTouch.ViewModels.Appointment.AppointmentForMotherAndBaby;

namespace PosTouch.Views.ChildViews.Appointment.AppointmentForMotherAndBaby
{
    /// <summary>
    /// The bookings view of the mother-and-baby edition (AppointmentPageForMotherAndBabyPage; held in no part):
    /// shows its AppointmentViewModel as the DataContext.
    /// </summary>
    public class AppointmentView : UserControl, IWPFView
    {
        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            if (viewModel is AppointmentViewModel)
            {
                DataContext = viewModel;
            }
        }
    }

    /// <summary>
    /// Adding a booking for a guider (AddAppointmentForGuiderPage; held in no part): shows its AddAppointmentViewModel
    /// as the DataContext.
    /// </summary>
    public class AddAppointmentForGuiderView : UserControl, IWPFView
    {
        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            if (viewModel is AddAppointmentViewModel)
            {
                DataContext = viewModel;
            }
        }
    }
}
