/*
 * Dialog window bound to a supplied view model; when loaded it computes promotions on a background
 * task behind a loading overlay, and its buttons close the window, print, or print then close.
 */
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using PeltaLin.UIKit;

namespace PosTouch.Views.ChildViews.DiscountRecommended
{
    /// <summary>
    /// DiscountRecommendedMain.xaml 的交互逻辑
    /// </summary>
    public partial class DiscountRecommendedMain : PeltaLin.UIKit.Controls.WindowEx
    {
        private DiscountRecommendedMainViewModel discountRecommendedMainViewModel;
        public DiscountRecommendedMain(DiscountRecommendedMainViewModel viewModel)
        {
            InitializeComponent();
            this.DataContext = viewModel;
            discountRecommendedMainViewModel = viewModel;
            this.Loaded += DiscountRecommendedMain_Loaded;
        }

        private void DiscountRecommendedMain_Loaded(object sender, RoutedEventArgs e)
        {
            var loadingID = LoadingView.Show("正在计算中...");

            // LoadPromotion runs on a thread-pool task so the UI thread stays free to show the
            // overlay while it computes.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    discountRecommendedMainViewModel?.DiscountRecommendedRightViewModel.LoadPromotion();
                }
                finally
                {
                    // The finally makes the overlay close even if loading throws; Close is sent
                    // back through PeltalinApplication.Invoke because the overlay belongs to the
                    // UI.
                    PeltalinApplication.Invoke(() =>
                    {
                        LoadingView.Close(loadingID);
                    });
                }

            });
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            discountRecommendedMainViewModel?.Print();
        }

        private void btnCloseAndPrint_Click(object sender, RoutedEventArgs e)
        {
            discountRecommendedMainViewModel?.Print();
            this.Close();
        }
    }
}
