/*
 * WinForms page that hosts the guider's new-appointment view through ElementHostView. The
 * constructor fixes a 560x640 normal window and links page and view model both ways.
 * RenderPageView builds a fresh AddAppointmentForGuiderView on each call.
 */
using System.Drawing;
using PosTouch.ViewModels;
using PosTouch.ViewModels.Appointment.AppointmentForMotherAndBaby;

namespace PosTouch.Views.Pages
{
    /// <summary>
    /// 新增预约PAGE
    /// </summary>
    internal class AddAppointmentForGuiderPage : BaseWinFormPage<ElementHostView>
    {
        #region Constructors
        public AddAppointmentForGuiderPage(AddAppointmentViewModel model)
            : base(false)
        {
            FormSize = new Size(560, 640);
            WindowState = System.Windows.Forms.FormWindowState.Normal;
            PageViewModel = model;
            // Back-reference from the view model to this page, set with PageViewModel so that each
            // object can reach the other.
            model.CurrentPage = this;
        }
        #endregion
        public override ElementHostView RenderPageView()
        {
            return new ElementHostView(new Views.ChildViews.Appointment.AppointmentForMotherAndBaby.AddAppointmentForGuiderView());
        }
    }
}
