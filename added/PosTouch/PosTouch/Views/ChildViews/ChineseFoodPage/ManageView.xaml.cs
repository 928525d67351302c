using System.Windows.Controls;
using PosTouch.ViewModels.ChineseFoodPage;

namespace PosTouch.Views.ChildViews.ChineseFoodPage
{
    /// <summary>
    /// A table's held order in a page (ChineseFoodManagePage): the table and the order's rows
    /// (OrderItemControl) of the order screen ChineseFoodOrderViewModel.
    /// </summary>
    public partial class ManageView : UserControl, IWPFView
    {
        public ManageView()
        {
            InitializeComponent();
        }

        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            if (viewModel is ChineseFoodOrderViewModel)
            {
                this.DataContext = viewModel;
            }
        }
    }
}
