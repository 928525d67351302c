/*
 * Fills the store-facing customer display from a customer display view model. A QR code is drawn
 * from the store's evaluation URL, and the store image is taken from the owner photo URL, or from
 * a bundled default when that URL is empty. CurrentStoreInfo must be set before ViewBinding is
 * called.
 */
using PosTouch.ViewModels.CustomerDisplay;
using System.Windows;
using System.Windows.Media.Imaging;
using PeltaLin.Domain.Objects;

namespace PosTouch.Views.ChildViews.CustomerDisplay
{
    /// <summary>
    /// NewCustomerDisplayCartView.xaml 的交互逻辑
    /// </summary>
    public partial class NewCustomerDisplayCartView : System.Windows.Controls.UserControl, IWPFView
    {
        public NewCustomerDisplayCartView()
        {
            InitializeComponent();
        }

        public IPage CurrentPage { get; set; }
        public IViewLocator ViewLocator { get; set; }

        private CustomerDisplayViewModel tempViewModel;

        /// <summary>
        /// viewModel绑定
        /// </summary>
        /// <param name="viewModel"></param>
        public void ViewBinding(object viewModel)
        {
            if (viewModel == null) return;

            if (viewModel is CustomerDisplayViewModel)
            {
                tempViewModel = viewModel as CustomerDisplayViewModel;

                this.DataContext = tempViewModel;

                // The QR code is rendered as a 140 by 140 bitmap and then converted to a WPF image
                // source. This happens on every bind, before the store image is chosen.
                imgQrcode.Source = ResourceManager.ChangeBitmapToImageSource(PeltaLin.Infrastructure.CodeEncoders.QRCodeEncoder.Current.CreateImage(tempViewModel.CurrentStoreInfo.EvaluateUrl, 140, 140,true));

                if(!string.IsNullOrEmpty(tempViewModel.CurrentStoreInfo.StoreOwnerPhotoUrl))
                {
                    BitmapImage logo = new BitmapImage();
                    logo.BeginInit();
                    // There is no exception handling here, so an owner photo URL that is not
                    // absolute makes the Uri constructor throw out of ViewBinding.
                    logo.UriSource = new System.Uri(tempViewModel.CurrentStoreInfo.StoreOwnerPhotoUrl, System.UriKind.Absolute);
                    logo.EndInit();
                    imgStore.Source = logo;
                }
                else
                {
                    imgStore.Source = ResourceManager.GetImageSourceWithDefaultResources("Images.CustomerDisplayNewImg.png");
                }
            }
        }
    }
}
