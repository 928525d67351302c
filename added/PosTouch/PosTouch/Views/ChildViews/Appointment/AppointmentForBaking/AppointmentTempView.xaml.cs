using System.Windows;
using System.Windows.Controls;
using PosTouch.ViewModels.Appointment.AppointmentForBaking;

namespace PosTouch.Views.ChildViews.Appointment.AppointmentForBaking
{
    /// <summary>
    /// The cake-order drafts as the view of AppointmentTempPage (view model: AppointmentTempViewModel).
    /// Held in no part; written from its caller (AppointmentTempPage).
    /// </summary>
    public partial class AppointmentTempView : UserControl, IWPFView
    {
        public AppointmentTempView()
        {
            InitializeComponent();
        }

        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            DataContext = viewModel;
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
