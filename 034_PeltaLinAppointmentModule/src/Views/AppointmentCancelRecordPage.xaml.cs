/*
 * Code-behind for the cancellation-record page: it makes the given
 * AppointmentCancelRecordViewModel the data context and, when the page loads, passes that view
 * model the page's navigation service.
 */
using System.Windows;
using System.Windows.Controls;
using PeltaLin.AppointmentModule.ViewModels;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.AppointmentModule.Views
{
    public partial class AppointmentCancelRecordPage : WindowPage
    {
        private AppointmentCancelRecordViewModel _appointmentCancelRecordViewModel;
        public AppointmentCancelRecordPage()
        {
            InitializeComponent();
        }

        public AppointmentCancelRecordPage(AppointmentCancelRecordViewModel model)
        {
            InitializeComponent();

            _appointmentCancelRecordViewModel = model;
            this.DataContext = _appointmentCancelRecordViewModel;
        }

        protected override void OnLoaded()
        {
            base.OnLoaded();
            _appointmentCancelRecordViewModel.navigationWindowService = this.NavigationWindowService;
        }
    }
}
