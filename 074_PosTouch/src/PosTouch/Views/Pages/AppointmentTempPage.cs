/*
 * Shows the appointment temp view as a 480 by 600 page in a normal-state window, with the supplied
 * view model set as the page's model.
 */
using System.Drawing;
using System.Windows.Forms;
using PosTouch.ViewModels.Appointment.AppointmentForBaking;
using PosTouch.Views.ChildViews.Appointment.AppointmentForBaking;

namespace PosTouch.Views.Pages
{
    class AppointmentTempPage : BaseWinFormPage<ElementHostView>
    {
        public AppointmentTempPage(AppointmentTempViewModel model)
            : base(true)
        {
            FormSize = new Size(480, 600);
            WindowState = FormWindowState.Normal;
            PageViewModel = model;
        }

        public override ElementHostView RenderPageView()
        {
            // Each call builds a fresh AppointmentTempView and wraps it in a new ElementHostView.
            return new ElementHostView(new AppointmentTempView());
        }
    }
}
