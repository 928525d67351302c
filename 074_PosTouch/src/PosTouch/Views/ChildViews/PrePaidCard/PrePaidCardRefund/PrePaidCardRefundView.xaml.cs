/*
 * Shows the prepaid card refund screen: ViewBinding makes a PrePaidCardRefundViewModel its data
 * context, and loading its grid puts keyboard focus in the search box.
 */
using PosTouch.ViewModels;
using PosTouch.ViewModels.PrePaidCard.PrePaidCardRefund;
using System.Windows;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.PrePaidCard.PrePaidCardRefund
{
    /// <summary>
    /// PrePaidCardRefundView.xaml 的交互逻辑
    /// </summary>
    public partial class PrePaidCardRefundView : UserControl,IWPFView
    {
        public PrePaidCardRefundView()
        {
            InitializeComponent();
        }

        public IPage CurrentPage { get; set; }
        public IViewLocator ViewLocator { get; set; }

        PrePaidCardRefundViewModel tempViewModel;

        public void ViewBinding(object viewModel)
        {
            if (viewModel == null) return;

            // Any other object is ignored, so the previous DataContext and tempViewModel stay as
            // they were.
            if (viewModel is PrePaidCardRefundViewModel)
            {
                tempViewModel = viewModel as PrePaidCardRefundViewModel;
                this.DataContext = tempViewModel;
            }
        }

        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs on Grid.Loaded, once the box is in the visual tree.
            this.txtSearch.Focus();
        }
    }
}
