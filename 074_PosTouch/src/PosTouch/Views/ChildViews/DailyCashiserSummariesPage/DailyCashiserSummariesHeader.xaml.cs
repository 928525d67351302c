/*
 * The header of the daily cashier summary page. ViewBinding sets whatever view model it receives,
 * null included, as the DataContext without any type check.
 */
using System.Windows.Controls;
using PosTouch.ViewModels;
using PosTouch.ViewModels.DailyCashiserSummariesPage;

namespace PosTouch.Views.ChildViews.DailyCashiserSummariesPage
{
    public partial class DailyCashiserSummariesHeader : UserControl, IWPFView
    {
        public DailyCashiserSummariesHeader()
        {
            InitializeComponent();
        }
        public IPage CurrentPage { get; set; }
        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            this.DataContext = viewModel;
        }
    }
}
