/*
 * WinForms page for editing an appointment's time that hosts AppointmentTimeEditView in a small
 * 250x187 normal window. The constructor sets the page's view model and stores the page in
 * model.CurrentPage.
 */
using System.Drawing;
using PosTouch.ViewModels.Appointment.AppointmentForMotherAndBaby;

namespace PosTouch.Views.Pages
{
    /// <summary>
    /// 修改预约时间
    /// </summary>
    internal class AppointmentTimeEditPage : BaseWinFormPage<ElementHostView>
    {
        public AppointmentTimeEditPage(AppointmentTimeEditViewModel model)
            : base(false)
        {
            FormSize = new Size(250, 187);
            WindowState = System.Windows.Forms.FormWindowState.Normal;
            PageViewModel = model;
            model.CurrentPage = this;
        }
        public override ElementHostView RenderPageView()
        {
            return new ElementHostView(new Views.ChildViews.Appointment.AppointmentForMotherAndBaby.AppointmentTimeEditView());
        }
    }
}
