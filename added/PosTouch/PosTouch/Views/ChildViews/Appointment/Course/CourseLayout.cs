using System.Windows.Forms;

namespace PosTouch.Views.ChildViews.Appointment.Course
{
    /// <summary>
    /// The Windows Forms layout of PianoSchedulePage (held in no part): a plain panel holding the page; it names no area.
    /// </summary>
    public class CourseLayout : UserControl, IWinFormLayout
    {
        public IWinFormPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
        }

        public void RegisterAreas()
        {
        }

        public void RenderView(LayoutAreaName areaName, IView view, IViewModel viewModel)
        {
        }
    }
}
