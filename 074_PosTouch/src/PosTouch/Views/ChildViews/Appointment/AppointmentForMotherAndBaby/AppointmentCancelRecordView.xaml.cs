/*
 * Code-behind for the WPF view of appointment cancellation and refund records; ViewBinding sets
 * the DataContext only when it receives an AppointmentCancelRecordViewModel and otherwise leaves
 * it unchanged.
 */
using System.Windows.Controls;
using PosTouch.ViewModels.Appointment.AppointmentForMotherAndBaby;
using PeltaLin.Domain.Objects;
using System.Windows;

namespace PosTouch.Views.ChildViews.Appointment.AppointmentForMotherAndBaby
{
    /// <summary>
    /// 取消退款
    /// </summary>
    public partial class AppointmentCancelRecordView : UserControl, IWPFView
    {
        public AppointmentCancelRecordView()
        {
            InitializeComponent();
        }
        #region IWPFView Implement

        public IPage CurrentPage { get; set; }
        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            if (viewModel is AppointmentCancelRecordViewModel)
                this.DataContext = viewModel;
        }
        #endregion

    }
}
