/*
 * Hands the page's view model to the XAML content as its data context, so the markup's bindings
 * read from it.
 */
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.MessageCenter.QualityGuaranteePeriodRemind
{
    /// <summary>
    /// The WPF content of BatchDetailsPage.
    /// </summary>
    public partial class BatchDetailsView : UserControl, IWPFView
    {
        public BatchDetailsView()
        {
            InitializeComponent();
        }

        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            // A null view model leaves the earlier data context in place.
            if (viewModel != null)
            {
                DataContext = viewModel;
            }
        }
    }
}
