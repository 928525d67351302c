/*
 * WinForms page for choosing appointment products that hosts AppointmentSearchProductView in a
 * 560x640 normal window. The constructor sets the page's view model and stores the page in
 * model.CurrentPage.
 */
using System.Drawing;
using PosTouch.ViewModels.Appointment.AppointmentForMotherAndBaby;

namespace PosTouch.Views.Pages
{
    /// <summary>
    /// 选择预约项目
    /// </summary>
    internal class AppointmentSearchProductPage : BaseWinFormPage<ElementHostView>
    {
        public AppointmentSearchProductPage(AppointmentSearchProductViewModel model)
            : base(false)
        {
            FormSize = new Size(560, 640);
            WindowState = System.Windows.Forms.FormWindowState.Normal;
            PageViewModel = model;
            model.CurrentPage = this;
        }
        public override ElementHostView RenderPageView()
        {
            return new ElementHostView(new Views.ChildViews.Appointment.AppointmentForMotherAndBaby.AppointmentSearchProductView());
        }
    }
}
