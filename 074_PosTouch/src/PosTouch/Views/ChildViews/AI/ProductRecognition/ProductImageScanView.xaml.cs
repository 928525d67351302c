/*
 * Code-behind for the product image scan view. When the control loads and the shared camera view
 * model has no video source, it asks that view model to reconnect on a background task.
 * ViewBinding sets the data context. For the image-recognition ordering view model, it also hides
 * the learn, add and common-products buttons and replaces the scan label text.
 */
namespace PosTouch.Views.ChildViews.AI.ProductRecognition
{
    using PeltaLin.UIKit.Controls;
    using PosTouch.ViewModels.Products.AIProduct;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// ProductImageScanView.xaml 的交互逻辑
    /// </summary>
    public partial class ProductImageScanView : UserControl, IWPFView
    {
        public ProductImageScanView()
        {
            this.InitializeComponent();

            this.Loaded += ProductImageScanView_Loaded;
        }

        private void ProductImageScanView_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again whenever the control re-enters the visual tree; the null check
            // skips reconnecting while a source already exists.
            if (ProductImageRecognitionCameraViewModel.Current.VideoSource == null)
            {
                System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    ProductImageRecognitionCameraViewModel.Current.ReConnectToDevice();
                });
            }
        }

        public IPage CurrentPage { get; set; }
        public IViewLocator ViewLocator { get; set; }

        /// <summary>
        /// View绑定
        /// </summary>
        /// <param name="viewModel"></param>
        public void ViewBinding(object viewModel)
        {
            this.DataContext = viewModel;
            if (viewModel is ProductImageScanToImageRecognitionViewModel)
            {
                btnLearn.Visibility = System.Windows.Visibility.Collapsed;
                txtScan.Text = "开始点单";
                btnAdd.Visibility = System.Windows.Visibility.Collapsed;
                btnCommonProducts.Visibility = System.Windows.Visibility.Collapsed;
            }
        }
    }
}
