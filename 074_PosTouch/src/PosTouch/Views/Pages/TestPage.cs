/*
 * Opens a fixed 1366 by 768 window in normal state that hosts the appointment view through an
 * element host, bound to a new appointment view model.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using PosTouch.ViewModels.Appointment.ChineseFood; 
using PosTouch.Views.ChildViews.Appointment.ChineseFood;

namespace PosTouch.Views.Pages
{
    internal class TestPage : BaseWinFormPage<ElementHostView>
    {
        public TestPage(): base(true) {
            FormSize = new Size(1366, 768);
            WindowState = FormWindowState.Normal;
            this.PageViewModel = new AppointmentViewModel();
        }

        public override ElementHostView RenderPageView() {
            return new ElementHostView(new AppointmentView());
        }
    }
}
