using System.Windows;
using PeltaLin.AppointmentModule.ViewModels;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.AppointmentModule.Views
{
    /// <summary>
    /// The booking window the module opens for AppointmentModuleEvent (held in no part, written from
    /// ModuleMain and AppointmentViewModel): once shown, its window service becomes the module's view
    /// controller, which the booking pages use for their child windows and messages.
    /// </summary>
    public partial class AppointmentPage : WindowPage
    {
        private readonly AppointmentViewModel viewModel;

        public AppointmentPage(AppointmentViewModel viewModel)
        {
            InitializeComponent();
            this.viewModel = viewModel;
            DataContext = viewModel;
        }

        /// <summary>
        /// The state the booking window opens in.
        /// </summary>
        public WindowState WindowState { get; set; }

        protected override void OnLoaded()
        {
            base.OnLoaded();
            ViewController.Current = AppointmentViewControllerFactory.Create(NavigationWindowService);
            if (CurrentWindow != null)
            {
                CurrentWindow.WindowState = WindowState;
            }
        }

        private void AddAppointment_Click(object sender, RoutedEventArgs e)
        {
            viewModel.AddAppointmnet();
        }
    }
}
