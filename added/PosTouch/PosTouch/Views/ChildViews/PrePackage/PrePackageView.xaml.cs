/*
 * Gives the XAML content the page's view model as its data context, so its bindings read from it.
 */
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.PrePackage
{
    /// <summary>
    /// The WPF content of PrePackagePage.
    /// </summary>
    public partial class PrePackageView : UserControl, IWPFView
    {
        public PrePackageView()
        {
            InitializeComponent();
        }

        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            // A null view model leaves the earlier data context unchanged.
            if (viewModel != null)
            {
                DataContext = viewModel;
            }
        }
    }
}
