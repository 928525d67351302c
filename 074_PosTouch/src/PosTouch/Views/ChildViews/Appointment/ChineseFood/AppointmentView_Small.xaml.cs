/*
 * Compact reservation view whose display comes from an AppointmentViewModel. ViewBinding ignores
 * null or any other type; otherwise it stores the model and sets it as the DataContext, so the
 * XAML bindings show its data.
 */
using PosTouch.ViewModels.Appointment.ChineseFood;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.Appointment.ChineseFood
{
    public partial class AppointmentView_Small : UserControl, IWPFView
    {
        private AppointmentViewModel tempViewModel;

        public AppointmentView_Small()
        {
            InitializeComponent();
        }

        #region IView 成员

        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            if (viewModel == null)
                return;

            //回显赋值
            if (viewModel is AppointmentViewModel)
            {
                this.tempViewModel = viewModel as AppointmentViewModel;
                this.DataContext = tempViewModel;
            }
        }

        #endregion IView 成员
    }
}
