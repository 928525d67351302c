using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.AddInventory
{
    /// <summary>
    /// The WPF content of EditorSerialNumberPage: bound to the page's view model.
    /// </summary>
    public partial class EditorSerialNumberView : UserControl, IWPFView
    {
        public EditorSerialNumberView()
        {
            InitializeComponent();
        }

        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            if (viewModel != null)
            {
                DataContext = viewModel;
            }
        }
    }
}
