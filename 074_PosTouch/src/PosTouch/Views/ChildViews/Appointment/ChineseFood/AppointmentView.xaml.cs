/*
 * Code-behind for the appointment view. ViewBinding makes an AppointmentViewModel the DataContext,
 * and any other argument, null included, is ignored.
 */
using PeltaLin;
using PosTouch.ViewModels;
using PosTouch.ViewModels.Appointment.ChineseFood;
using PosTouch.ViewModels.ChineseFoodPage;
using System.Windows;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.Appointment.ChineseFood
{
    public partial class AppointmentView : UserControl, IWPFView
    {
        public AppointmentView()
        {
            InitializeComponent();
        }

        #region IWPFView Members

        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        /// <summary>
        /// Holds the last AppointmentViewModel passed to ViewBinding and is null until one arrives.
        /// </summary>
        AppointmentViewModel tempViewModel;
        public void ViewBinding(object viewModel)
        {
            if (viewModel==null) return;
            if (viewModel is AppointmentViewModel)
            {
                tempViewModel = viewModel as AppointmentViewModel;
                this.DataContext =tempViewModel;
            }
        }

        #endregion
    }
}
