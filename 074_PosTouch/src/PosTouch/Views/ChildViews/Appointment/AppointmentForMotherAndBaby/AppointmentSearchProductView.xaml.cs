/*
 * Code-behind for the appointment product search view. ViewBinding sets the data context only for
 * an AppointmentSearchProductViewModel and ignores anything else.
 */
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.Appointment.AppointmentForMotherAndBaby
{
    /// <summary>
    /// AppointmentSearchProductView.xaml 的互動邏輯
    /// </summary>
    public partial class AppointmentSearchProductView : UserControl, IWPFView
    {
        #region Constructor
        public AppointmentSearchProductView()
        {
            InitializeComponent();
        }
        #endregion Constructor

        /// <summary>
        /// CurrentPage and ViewLocator are plain settable properties that IWPFView requires;
        /// nothing in this class reads them.
        /// </summary>
        public IPage CurrentPage { get; set; }
        public IViewLocator ViewLocator { get; set; }
        public void ViewBinding(object viewModel)
        {
            if (viewModel is ViewModels.Appointment.AppointmentForMotherAndBaby.AppointmentSearchProductViewModel)
                this.DataContext = viewModel;
        }
    }
}
