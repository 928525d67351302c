/*
 * Shows self-service order details when ViewBinding receives a SelfServiceOrderViewModel. It sets
 * that model as the DataContext and groups the model's item collection by its DgvGroupInfo
 * property. Any other input is ignored.
 */
using PosTouch.ViewModels.ChineseFoodPage;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Data;

namespace PosTouch.Views.ChildViews.ChineseFoodPage
{
    /// <summary>
    /// SelfServiceOrderDetail.xaml 的交互逻辑
    /// </summary>
    public partial class SelfServiceOrderDetailView : UserControl, IWPFView
    {
        SelfServiceOrderViewModel tempViewModel = null;
        public SelfServiceOrderDetailView()
        {
            InitializeComponent();
        }

        public IPage CurrentPage { get; set; }
        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {

            if (viewModel == null)
            {
                return;
            }

            if (viewModel is SelfServiceOrderViewModel)
            {
                tempViewModel = viewModel as SelfServiceOrderViewModel;
                this.DataContext = tempViewModel;

                // Bindings to the same collection share its default view, so grouping set here
                // shows up in the item list bound to it.
                ICollectionView cv = CollectionViewSource.GetDefaultView(tempViewModel.SelfServiceOrderItemViewModels);
                if (cv != null)
                {
                    // Clearing first stops repeated ViewBinding calls from stacking duplicate
                    // group levels.
                    cv.GroupDescriptions.Clear();
                    cv.GroupDescriptions.Add(new PropertyGroupDescription("DgvGroupInfo"));
                }
            }
        }
    }
}
