using System.Windows.Forms;

namespace PosTouch.Views.ChildViews.Customers.CustomerLevel
{
    /// <summary>
    /// The Windows Forms layout of CustomerLevelPage: a plain panel holding the page; it names no area.
    /// </summary>
    public class CustomerLevelLayout : UserControl, IWinFormLayout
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
