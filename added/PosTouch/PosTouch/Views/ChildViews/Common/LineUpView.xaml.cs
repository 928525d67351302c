using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.Common
{
    /// <summary>
    /// The view of the queue-number calling window (LineUpPage).
    /// </summary>
    public partial class LineUpView : UserControl, IWPFView
    {
        public LineUpView()
        {
            InitializeComponent();
        }

        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            DataContext = viewModel;
        }
    }
}
