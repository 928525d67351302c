/*
 * Code-behind for an appointment detail action bar. Each button forwards its click to the
 * AppointmentDetailViewModel found in the DataContext, and does nothing when the DataContext is
 * not that type. The edit button is the one exception: in editor mode it can swap a read-only
 * model into the hosting window instead of calling Editor.
 */
using PosTouch.ViewModels.Appointment.AppointmentForBaking;
using System.Windows;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.Appointment.AppointmentForBaking.WPF
{
    /// <summary>
    /// AppointmentDetailActionBottomPanel.xaml 的交互逻辑
    /// </summary>
    public partial class AppointmentDetailActionBottomPanel : UserControl
    {
        public AppointmentDetailActionBottomPanel()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Re-read from DataContext on every access, so it tracks whatever model is currently set.
        /// It is null when the DataContext is unset or is another type, which is why each handler
        /// checks it first.
        /// </summary>
        AppointmentDetailViewModel ViewModel => DataContext as AppointmentDetailViewModel;
        private void DeleteButton_Click(object sender, RoutedEventArgs e)
        {
            if(ViewModel != null)
            {
                ViewModel.Delete();
            }
        }

        private void EditButton_Click(object sender, RoutedEventArgs e)
        {
            if(ViewModel != null)
            {
               
                //Editor在其中一种情况要重置IsEditor
                if(ViewModel.IsEditor)
                {
                    AppointmentDetailViewModel viewModel = ViewModel.BuildReadonlyDetailViewModel();
                    AppointmentDetailWindow appointmentDetailWindow = Window.GetWindow(this) as AppointmentDetailWindow;
                    // If no read-only model is built, or the panel is not hosted in an
                    // AppointmentDetailWindow, control falls through to Editor() on the current
                    // model.
                    if (viewModel != null && appointmentDetailWindow != null)
                    {
                        appointmentDetailWindow.DataContext = viewModel;
                        // Returning here keeps Editor() from also running on the model that was
                        // just replaced.
                        return;
                    }
                }

                ViewModel.Editor();
            }
        }

        private void PrintButton_Click(object sender, RoutedEventArgs e)
        {
            if (ViewModel != null)
            {
                ViewModel.PrintTickte();
            }
        }

        private void DispatchButton_Click(object sender, RoutedEventArgs e)
        {
            if (ViewModel != null)
            {
                ViewModel.DispatchAppointment();
            }
        }

        private void KitchenPrintButton_Click(object sender, RoutedEventArgs e)
        {
            if (ViewModel != null)
            {
                ViewModel.Print();
            }
        }
        private void CompleteButton_Click(object sender, RoutedEventArgs e)
        {
            if (ViewModel != null)
            {
                ViewModel.Complete();
            }
        }
    }
}
