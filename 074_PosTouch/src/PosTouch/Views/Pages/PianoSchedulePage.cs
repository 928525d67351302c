/*
 * Wraps the course layout in a 1024x768 Windows Forms page driven by a CourseViewModel passed in
 * by the caller.
 */
using PosTouch.ViewModels.Appointment;
using System.Drawing;
using System.Windows.Forms;
using PosTouch.Views.ChildViews.Appointment.Course;

namespace PosTouch.Views.Pages
{
    class PianoSchedulePage : BaseWinFormPage<CourseLayout>
    {
        #region Constructor

        public PianoSchedulePage(CourseViewModel courseViewModel) : base(true)
        {
            FormSize = new Size(1024, 768);
            WindowState = FormWindowState.Normal;
            // The caller's instance is used as is, so any state it set beforehand stays on it.
            PageViewModel = courseViewModel;
        }

        #endregion
        #region Protected Methods

        public override CourseLayout RenderPageView()
        {
            return new CourseLayout();
        }

        #endregion
    }
}
