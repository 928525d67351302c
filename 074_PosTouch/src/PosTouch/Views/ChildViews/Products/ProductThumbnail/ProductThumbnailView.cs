/*
 * Shows a product thumbnail image. Binding a ProductThumbnailViewModel loads the file at its
 * ThumbnailPath into a frozen bitmap and sets it on the image control. A null or other view model
 * is ignored, and Dispose does nothing.
 */
using System.IO;
using PosTouch.ViewModels.Products.ProductThumbnail;
using System.Windows.Media.Imaging;

namespace PosTouch.Views.ChildViews.Products.ProductThumbnail
{

    /// <summary>
    /// ProductThumbnailView.xaml 的交互逻辑
    /// </summary>
    public partial class ProductThumbnailView : System.Windows.Controls.UserControl, IWPFView
    {
        private ProductThumbnailViewModel tempViewModel;
        public ProductThumbnailView()
        {
            InitializeComponent();
        }

        #region IWPFView 成员

        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            if (viewModel == null)
            {
                return;
            }

            if (viewModel is ProductThumbnailViewModel)
            {
                tempViewModel = viewModel as ProductThumbnailViewModel;
                var image = new BitmapImage();
                image.BeginInit();
                image.CacheOption = BitmapCacheOption.OnLoad;
                // The file is read fully into memory, and OnLoad decodes at EndInit, so disposing
                // the stream afterwards is fine. A missing file throws here uncaught.
                using (Stream stream = new MemoryStream(File.ReadAllBytes(tempViewModel.ThumbnailPath)))
                {
                    image.StreamSource = stream;
                    image.EndInit();
                    // Freezing makes the bitmap read-only and usable from other threads.
                    image.Freeze();
                }
                imgThumbnail.Source = image;
            }
        }

        #endregion

        #region IDisposable 成员

        public void Dispose()
        {
        }

        #endregion
    }
}
