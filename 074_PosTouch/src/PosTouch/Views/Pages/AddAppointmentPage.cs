/*
 * WinForms page that hosts AddAppointmentView in a 400x480 normal window. It takes the same
 * AddAppointmentViewModel type as the guider page but renders a different view. The constructor
 * links view model and page in both directions.
 */
using System.Drawing;
using PosTouch.ViewModels;
using PosTouch.ViewModels.Appointment.AppointmentForMotherAndBaby;

namespace PosTouch.Views.Pages
{
    /// <summary>
    /// 家庭美容宠物预约PAGE
    /// </summary>
    internal class AddAppointmentPage : BaseWinFormPage<ElementHostView>
    {
        #region Constructors
        public AddAppointmentPage(AddAppointmentViewModel model)
            : base(false)
        {
            FormSize = new Size(400, 480);
            WindowState = System.Windows.Forms.FormWindowState.Normal;
            PageViewModel = model;
            model.CurrentPage = this;
        }
        #endregion
        /// <summary>
        /// Creates a new view each time it is called; the view receives its view model through
        /// ViewBinding.
        /// </summary>
        public override ElementHostView RenderPageView()
        {
            return new ElementHostView(new Views.ChildViews.Appointment.AppointmentForMotherAndBaby.AddAppointmentView());
        }
    }
}
