/*
 * Code-behind that stores its page and locator and gives WPF the view model as its data context.
 */
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.AddInventory
{
    /// <summary>
    /// The WPF content of AddInventoryPage.
    /// </summary>
    public partial class AddInventoryView : UserControl, IWPFView
    {
        public AddInventoryView()
        {
            InitializeComponent();
        }

        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            // A null view model leaves the previous DataContext in place.
            if (viewModel != null)
            {
                DataContext = viewModel;
            }
        }
    }
}
