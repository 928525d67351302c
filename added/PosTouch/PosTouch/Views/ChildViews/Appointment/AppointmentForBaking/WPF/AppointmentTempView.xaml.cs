using System.Windows;
using PeltaLin.UIKit.Controls;
using PosTouch.ViewModels.Appointment.AppointmentForBaking;

namespace PosTouch.Views.ChildViews.Appointment.AppointmentForBaking.WPF
{
    /// <summary>
    /// The cake-order drafts kept on the till (DataContext: AppointmentTempViewModel), opened from the
    /// order list. Held in no part; written from its callers (AppointmentListWindow, AppointmentDetailWindow).
    /// </summary>
    public partial class AppointmentTempView : WindowEx
    {
        public AppointmentTempView()
        {
            InitializeComponent();
        }

        private void SelectButton_Click(object sender, RoutedEventArgs e)
        {
            ((sender as FrameworkElement)?.DataContext as AppointmentTempItemViewModel)?.Select();
        }

        private void DeleteButton_Click(object sender, RoutedEventArgs e)
        {
            ((sender as FrameworkElement)?.DataContext as AppointmentTempItemViewModel)?.Delete();
        }
    }
}
