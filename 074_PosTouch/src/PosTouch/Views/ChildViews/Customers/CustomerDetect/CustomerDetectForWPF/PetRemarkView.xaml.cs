/*
 * Code-behind for a pet remark panel bound to a CustomerDetectDetailViewModel. Resizing the remark
 * list decides which expand and detail buttons show, and the up and down buttons switch between a
 * top grid and the list with its bottom grid.
 */
using System.Windows;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.Customers.CustomerDetect.CustomerDetectForWPF
{
    /// <summary>
    /// PetRemarkView.xaml 的交互逻辑
    /// </summary>
    public partial class PetRemarkView : UserControl, IWPFView
    {
        public PetRemarkView()
        {
            InitializeComponent();
        }

        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            if (viewModel is ViewModels.Customers.CustomerDetectDetailViewModel)
            {

                this.DataContext = viewModel;
            }
        }

        private void itemsPetRemarks_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The top grid and all three buttons are collapsed first, so each resize works out
            // visibility from scratch; at a height of 100 only btnUp comes back, and at 312 or
            // more btnDetail and btnUpDetail show as well.
            GridTop.Visibility = System.Windows.Visibility.Collapsed;
            btnDetail.Visibility = System.Windows.Visibility.Collapsed;
            btnUp.Visibility = System.Windows.Visibility.Collapsed;
            btnUpDetail.Visibility = System.Windows.Visibility.Collapsed;
            // When the list is missing, the null-conditional gives a null height and the
            // comparison is false, so the buttons stay collapsed.
            if (itemsPetRemarks?.ActualHeight > 62)
                btnUp.Visibility = System.Windows.Visibility.Visible;
            if (itemsPetRemarks?.ActualHeight >= 312)
            {
                btnDetail.Visibility = System.Windows.Visibility.Visible;
                btnUpDetail.Visibility = System.Windows.Visibility.Visible;
            }
        }

        private void btnUp_Click(object sender, RoutedEventArgs e)
        {
            GridTop.Visibility = System.Windows.Visibility.Visible;
            gridBottom.Visibility = System.Windows.Visibility.Collapsed;
            itemsPetRemarks.Visibility = System.Windows.Visibility.Collapsed;
        }

        private void btnDown_Click(object sender, RoutedEventArgs e)
        {
            GridTop.Visibility = System.Windows.Visibility.Collapsed;
            gridBottom.Visibility = System.Windows.Visibility.Visible;
            itemsPetRemarks.Visibility = System.Windows.Visibility.Visible;

        }
    }
}
