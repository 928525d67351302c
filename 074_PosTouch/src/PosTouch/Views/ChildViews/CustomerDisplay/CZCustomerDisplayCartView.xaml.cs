/*
 * Binds a customer display view model to the cart display and chooses the customer image. With a
 * photo path, the image is loaded from a remote absolute URI built from that path; without one, a
 * bundled default image is used. Objects of any other type leave the view untouched.
 */
using PosTouch.ViewModels.CustomerDisplay;
using System.Windows;
using System.Windows.Media.Imaging;
using PeltaLin.Domain.Objects;

namespace PosTouch.Views.ChildViews.CustomerDisplay
{
    /// <summary>
    /// 通用异客显
    /// </summary>
    public partial class CZCustomerDisplayCartView : System.Windows.Controls.UserControl, IWPFView
    {
        private CustomerDisplayViewModel tempViewModel;

        public CZCustomerDisplayCartView()
        {
            InitializeComponent();
        }

        public IPage CurrentPage { get; set; }
        public IViewLocator ViewLocator { get; set; }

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


                // The current time is appended as a fragment, so a bind at 14:05:09 adds #140509
                // and binds in different seconds produce different URIs.
                if (!string.IsNullOrEmpty(tempViewModel.PhotoPath))
                {
                    try
                    {
                        BitmapImage logo = new BitmapImage();
                        // UriSource must be set between BeginInit and EndInit. Any exception while
                        // building the image is caught, so the image keeps its previous source.
                        logo.BeginInit();
                        string titleImg = " https://images.example" + tempViewModel.PhotoPath+"#"+System.DateTime.Now.ToString("HHmmss");
                        logo.UriSource = new System.Uri(titleImg, System.UriKind.Absolute);
                        logo.EndInit();
                        imgCustomer.Source = logo;
                    }
                    catch
                    {

                    }
                }
                else
                {
                    imgCustomer.Source = ResourceManager.GetImageSourceWithDefaultResources("Images.CustomerDisplayNewImg.png");
                }
            }
        }
    }
}
