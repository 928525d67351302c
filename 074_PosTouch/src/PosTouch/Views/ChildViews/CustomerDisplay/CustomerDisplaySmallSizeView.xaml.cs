/*
 * Fills the small-size store-info area from a CustomerDisplayViewModel. ViewBinding sets the
 * DataContext and hands the Carousels collection directly to the Carousels control. It also
 * renders the store's EvaluateUrl as a QR code image and chooses the store picture from
 * StoreOwnerPhotoUrl or a bundled default.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using PeltaLin.Infrastructure.CodeEncoders;
using PosTouch.ViewModels.CustomerDisplay;
using PeltaLin.Domain.Objects;

namespace PosTouch.Views.ChildViews.CustomerDisplay
{
    /// <summary>
    /// Interaction logic for CustomerDisplaySmallSizeView.xaml
    /// </summary>
    public partial class CustomerDisplaySmallSizeView : UserControl,IWPFView
    {
        private CustomerDisplayViewModel tempViewModel;

        public CustomerDisplaySmallSizeView()
        {
            InitializeComponent();
        }

        #region IWPFView 成员
        public IPage CurrentPage { get; set; }
        public IViewLocator ViewLocator { get; set; }
        public void ViewBinding(object viewModel)
        {
            if (viewModel == null) return;
            if (viewModel is CustomerDisplayViewModel)
            {
                tempViewModel = viewModel as CustomerDisplayViewModel;
                this.DataContext = tempViewModel;
                Carousels.ItemsSource = tempViewModel.Carousels;
                // CurrentStoreInfo is dereferenced here and below without a check, so it must be
                // set on the view model before binding. The QR image is requested at 140 by 140.
                this.imgQrcode.Source = ResourceManager.ChangeBitmapToImageSource(PeltaLin.Infrastructure.CodeEncoders.QRCodeEncoder.Current.CreateImage(tempViewModel.CurrentStoreInfo.EvaluateUrl, 140, 140, true));
                // A null or empty photo URL selects the bundled image. Any other value must be an
                // absolute URI, because constructing a Uri with UriKind.Absolute throws on a
                // relative string.
                if (!String.IsNullOrEmpty(tempViewModel.CurrentStoreInfo.StoreOwnerPhotoUrl))
                {
                    var bitmap = new BitmapImage();
                    // BeginInit and EndInit bracket the assignment of UriSource, so the bitmap is
                    // initialised only after its source is set.
                    bitmap.BeginInit();
                    bitmap.UriSource = new Uri(tempViewModel.CurrentStoreInfo.StoreOwnerPhotoUrl, UriKind.Absolute);
                    bitmap.EndInit();
                    this.imgStore.Source = bitmap;
                }
                else
                {
                    this.imgStore.Source = ResourceManager.GetImageSourceWithDefaultResources("Images.CustomerDisplayStoreImg.png");
                }
            }
        }
        #endregion
    }
}
