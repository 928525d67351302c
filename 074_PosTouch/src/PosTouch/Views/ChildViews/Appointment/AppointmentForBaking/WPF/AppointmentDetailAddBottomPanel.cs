/*
 * Code-behind for the bottom button bar of the appointment detail form. Each click goes to the
 * AppointmentDetailViewModel held in DataContext, and nothing happens when that context is absent
 * or of another type.
 */
using System.Windows;
using System.Windows.Controls;
using PosTouch.ViewModels.Appointment.AppointmentForBaking;

namespace PosTouch.Views.ChildViews.Appointment.AppointmentForBaking.WPF
{
    public partial class AppointmentDetailAddBottomPanel : UserControl
    {
        public AppointmentDetailAddBottomPanel()
        {
            InitializeComponent();
        }

        private AppointmentDetailViewModel ViewModel
        {
            get { return DataContext as AppointmentDetailViewModel; }
        }

        private void PrimaryActionButton_Click(object sender, RoutedEventArgs e)
        {
            if (ViewModel == null)
            {
                return;
            }

            // An appointment with no positive uid, or one still marked temporary, is confirmed;
            // only a stored, non-temporary appointment is completed.
            if (ViewModel.AppointmentUid <= 0 || ViewModel.IsTempAppointment)
            {
                ViewModel.Confim();
                return;
            }

            ViewModel.Complete();
        }

        private void SaveTempButton_Click(object sender, RoutedEventArgs e)
        {
            if (ViewModel != null)
            {
                ViewModel.SaveTemp();
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            if (ViewModel != null)
            {
                ViewModel.Clear();
            }

            // Cancel clears the form first, then closes whichever window hosts this panel, if
            // there is one.
            var window = Window.GetWindow(this);
            if (window != null)
            {
                window.Close();
            }
        }
    }
}
