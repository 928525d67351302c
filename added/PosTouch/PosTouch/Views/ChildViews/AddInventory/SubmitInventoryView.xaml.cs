using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.AddInventory
{
    /// <summary>
    /// The WPF content of SubmitInventoryPage: bound to the page's view model.
    /// </summary>
    public partial class SubmitInventoryView : UserControl, IWPFView
    {
        public SubmitInventoryView()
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
