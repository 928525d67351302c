/*
 * Code-behind that stores its page and locator and hands the view model to WPF as its data
 * context.
 */
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.ChineseFoodPage.AreaSelect
{
    /// <summary>
    /// The list of dining areas of AreaSelectPage over AreaSelectViewModel.
    /// </summary>
    public partial class AreaSelectView : UserControl, IWPFView
    {
        public AreaSelectView()
        {
            InitializeComponent();
        }

        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            // A null view model leaves the earlier DataContext in place.
            if (viewModel != null)
            {
                this.DataContext = viewModel;
            }
        }
    }
}
