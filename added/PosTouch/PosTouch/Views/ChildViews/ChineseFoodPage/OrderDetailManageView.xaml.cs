using System.Windows.Controls;
using System.Windows.Input;
using PosTouch.ViewModels.ChineseFoodPage;

namespace PosTouch.Views.ChildViews.ChineseFoodPage
{
    /// <summary>
    /// The order window's dish list on large screens (OrderDetailWindow hosts it; OrderDetailManageView_Small is
    /// the small-screen one): the order's dishes of ChineseFoodOrderViewModel, with select-all.
    /// </summary>
    public partial class OrderDetailManageView : UserControl, IWPFView
    {
        public OrderDetailManageView()
        {
            InitializeComponent();
        }

        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            if (viewModel is ChineseFoodOrderViewModel)
            {
                DataContext = viewModel;
            }
        }

        private void cbSelectAll_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            var cb = sender as CheckBox;
            var viewModel = DataContext as ChineseFoodOrderViewModel;
            if (cb != null && viewModel != null)
            {
                viewModel.SelectAllOrderItem(!(cb.IsChecked ?? false));
            }
        }
    }
}
