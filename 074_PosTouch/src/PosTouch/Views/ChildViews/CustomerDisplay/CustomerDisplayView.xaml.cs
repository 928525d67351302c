/*
 * Drives the customer-facing screen view. Once a CustomerDisplayViewModel is bound, it puts a
 * store owner photo and a customer photo into the view model, falling back to packaged images, and
 * it watches IsWeightCurrentProduct. The layout width is set to 1366 or 1024 from the aspect
 * ratio, first from the bounds of screen index 1 at construction and then on every SizeChanged.
 * The weight-grid margin depends on both that width and the view model, so it is recomputed after
 * each layout change and each change of the weight flag. Media playback failures are only logged.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PosTouch.ViewModels.CustomerDisplay;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace PosTouch.Views.ChildViews.CustomerDisplay
{
    /// <summary>
    /// CustomerDisplayView.xaml 的交互逻辑
    /// </summary>
    public partial class CustomerDisplayView : UserControl, IWPFView
    {
        /// <summary>
        /// Set only by ViewBinding and null until then; ReSetWeightLayoutGridMargin returns early
        /// while it is null.
        /// </summary>
        CustomerDisplayViewModel tempViewModel = null;
        public CustomerDisplayView()
        {
            InitializeComponent();

            // Sizing is applied once before any SizeChanged event arrives, using the bounds of
            // screen index 1 converted to double.
            System.Drawing.Rectangle displayRect = ScreenHelper.GetScreenBound(1);
            SetLayoutGridRectangle(Convert.ToDouble(displayRect.Width), Convert.ToDouble(displayRect.Height));
            this.SizeChanged += new SizeChangedEventHandler(CustomerDisplayView_SizeChanged);
        }

        #region IWPFView 成员

        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            // A null argument, or any object that is not a CustomerDisplayViewModel, leaves the
            // DataContext and both photo sources as they were.
            if (viewModel == null) return;

            if (viewModel is CustomerDisplayViewModel)
            {
                tempViewModel = viewModel as CustomerDisplayViewModel;
                this.DataContext = tempViewModel;

                #region 改版

                // A null or empty owner photo URL selects the packaged default store image
                // instead; a non-empty one must parse as an absolute URI.
                if (!string.IsNullOrEmpty((tempViewModel.CurrentStoreInfo as StoreInfo).StoreOwnerPhotoUrl))
                {
                    BitmapImage source = new BitmapImage();
                    source.BeginInit();
                    source.UriSource = new Uri((tempViewModel.CurrentStoreInfo as StoreInfo).StoreOwnerPhotoUrl, UriKind.Absolute);
                    source.EndInit();

                    tempViewModel.StorePicSource = source;
                }
                else
                {
                    tempViewModel.StorePicSource = ResourceManager.GetImageSourceWithDefaultResources("Images.CustomerDisplayStoreImg.png");
                }
                // With no photo path the packaged default customer image is used.
                if (!string.IsNullOrEmpty(tempViewModel.PhotoPath))
                {
                    try
                    {
                        BitmapImage source = new BitmapImage();
                        source.BeginInit();
                        // The photo path is appended to a fixed host prefix, followed by a
                        // fragment holding the current time as HHmmss, e.g. 14:05:09 gives
                        // "#140509", so the URI text differs from one second to the next.
                        string url = " https://images.example" + tempViewModel.PhotoPath + "#" + DateTime.Now.ToString("HHmmss");
                        source.UriSource = new Uri(url, UriKind.Absolute);
                        source.EndInit();
                        tempViewModel.CustomerPicSource = source;
                    }
                    catch
                    {
                    }

                }
                else
                {
                    tempViewModel.CustomerPicSource = ResourceManager.GetImageSourceWithDefaultResources("Images.CustomerDisplayNewImg.png");
                }

                // Re-runs the margin calculation each time IsWeightCurrentProduct changes on the
                // bound view model.
                this.DataTrigger(tempViewModel, tempViewModel.GetPropertyName(o => o.IsWeightCurrentProduct), () =>
                {
                    ReSetWeightLayoutGridMargin();
                },true);
                #endregion
            }
        }
        private void ReSetWeightLayoutGridMargin()
        {
            if (tempViewModel == null)
                return;
            if (tempViewModel.IsWeightCurrentProduct)
            {
                // Weighed products get 66 per side at width 1366 and 49.5 per side at any other
                // width; non-weighed products get no margin.
                if (layout.Width == 1366)
                    WeightLayoutGrid.Margin = new Thickness(66, 0, 66, 0);
                else
                    WeightLayoutGrid.Margin = new Thickness(49.5, 0, 49.5, 0);
            }
            else
            {
                WeightLayoutGrid.Margin = new Thickness(0, 0, 0, 0);
            }
        }

        #endregion

        private void CustomerDisplayView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            SetLayoutGridRectangle(Convert.ToDouble(e.NewSize.Width), Convert.ToDouble(e.NewSize.Height));
        }

        private void SetLayoutGridRectangle(double width, double height)
        {
            //1366:600尺寸设为长宽:1366:768
            //1024:600尺寸设为长宽:1300:768
            double scalc = width / height;
            bool is1366 = true;
            if (1.7 < scalc && scalc < 1.8)
                is1366 = true;
            else if (1.3 < scalc && scalc < 1.4)
                is1366 = false;
            else if (scalc > 768)
                is1366 = true;
            else
                is1366 = false;

            if (is1366)
            {
                layout.Width = 1366;
                ImgQRCodeGrid.Margin = new Thickness(400, 56, 0, 78);
            }
            else
            {
                layout.Width = 1024;
                ImgQRCodeGrid.Margin = new Thickness(242, 44, 0, 78);
            }
            // Must follow the width change, because the weight margin is chosen from layout.Width.
            ReSetWeightLayoutGridMargin();
        }

        private void Media_MediaFailed(object sender, ExceptionRoutedEventArgs e)
        {
            // Logs the full exception text asynchronously, and nothing else is done here.
            PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("新版副屏广告视频显示出错：" + e.ErrorException.ToString());
        }
    }
}
