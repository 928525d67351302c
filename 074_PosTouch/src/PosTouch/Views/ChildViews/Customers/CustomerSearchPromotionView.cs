/*
 * A WinForms panel that shows a banner picture and replaces it with a composed image once the
 * bound CustomerDetectViewModel reports a mini-app image. ViewBinding watches MiniAppImagePath;
 * when the path is non-empty and IsExistMiniAppImage is true, it starts Draw on a thread-pool
 * thread through DrawHandler.BeginInvoke. Draw downloads the image, clips it to a rounded 120x120
 * square and paints it onto a banner resource image. DrawCallback collects that image with
 * EndInvoke and marshals the pbBanner assignment back to the UI thread.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using PeltaLin.Domain.Objects;
using PosTouch.ViewModels.Customers;
using PosTouch.ViewModels;
using System.Net;

namespace PosTouch.Views.ChildViews.Customers
{
    public partial class CustomerSearchPromotionView : FenreLor.Controls.MetroPanel, IWinFormLayout
    {
        /// <summary>
        /// The delegate type lets Draw run asynchronously through BeginInvoke, and lets
        /// DrawCallback recover the same delegate from AsyncResult.AsyncDelegate to call EndInvoke.
        /// </summary>
        public delegate Image DrawHandler(CustomerDetectViewModel tempViewModel);

        public CustomerSearchPromotionView()
            : base()
        {
            this.InitializeComponent();
        }

        #region IWinFormLayout Members

        public IViewLocator ViewLocator { get; set; }        

        public IWinFormPage CurrentPage { get; set; }

        public void RegisterAreas()
        {
       
        }

        public void RenderView(LayoutAreaName areaName, IView view, IViewModel viewModel)
        {
         
        }

        /// <summary>
        /// Explicit interface implementation that forwards to the control's own Name.
        /// </summary>
        string IWinFormView.Name
        {
            get
            {
                return base.Name;
            }
            set
            {
                base.Name = value;
            }
        }
        #endregion

        /// <summary>
        /// Runs off the UI thread. It downloads the picture at MiniAppImagePath and scales it into
        /// a 120x120 bitmap clipped to a rounded rectangle with corner radius 4. That bitmap is
        /// drawn onto the banner resource image, and the banner image is returned. The downloaded
        /// and intermediate bitmaps are disposed here; the returned banner image is not.
        /// </summary>
        public static Image Draw(CustomerDetectViewModel tempViewModel)
        {
            using (WebClient web = new WebClient())
            {
                Stream s = web.OpenRead(tempViewModel.MiniAppImagePath);
                using (Bitmap _bitmap = new Bitmap(s))
                {
                    // This is the image that gets drawn on and returned, so it becomes pbBanner's
                    // picture.
                    Image img = ResourceManager.GetImageWithDefaultResources("Images.miniAppBannerNew.png");
                    using (Bitmap bmp = new Bitmap(120, 120))
                    {
                        using (Graphics g = Graphics.FromImage(bmp))
                        {
                            // Each corner arc is bounded by a radius*2 = 8 pixel square.
                            int radius = 4;
                            Rectangle rectangle = new Rectangle(0, 0, 120, 120);

                            // The path runs clockwise: top-left arc (180° to 270°), top edge, then
                            // the top-right arc at x = 0 + 120 - 8 - 1 = 111. After that come the
                            // right edge, bottom-right arc, bottom edge, bottom-left arc and left
                            // edge. The -1 keeps the arcs inside the bitmap, whose last pixel
                            // index is 119.
                            GraphicsPath gp = new GraphicsPath(FillMode.Winding);
                            gp.AddArc(rectangle.X, rectangle.Y, radius * 2, radius * 2, 180, 90);
                            gp.AddLine(rectangle.X + radius, rectangle.Y, rectangle.Right - radius * 2, rectangle.Y);
                            gp.AddArc(rectangle.X + rectangle.Width - radius * 2 - 1, rectangle.Y, radius * 2, radius * 2, 270, 90);
                            gp.AddLine(rectangle.Right, rectangle.Y + radius * 2, rectangle.Right, rectangle.Y + rectangle.Height - radius * 2);
                            gp.AddArc(rectangle.X + rectangle.Width - radius * 2 - 1, rectangle.Y + rectangle.Height - radius * 2 - 1, radius * 2, radius * 2, 0, 90);
                            gp.AddLine(rectangle.Right - radius * 2, rectangle.Bottom, rectangle.X + radius * 2, rectangle.Bottom);
                            gp.AddArc(rectangle.X, rectangle.Bottom - radius * 2 - 1, radius * 2, radius * 2, 90, 90);
                            gp.AddLine(rectangle.X, rectangle.Bottom - radius * 2, rectangle.X, rectangle.Y + radius * 2);
                            gp.CloseFigure();

                            g.SmoothingMode = SmoothingMode.AntiAlias;
                            Region r = new Region(gp);
                            // Clipping limits painting to the rounded shape. The corners keep the
                            // new 32bpp ARGB bitmap's initial transparent pixels.
                            g.Clip = r;
                            // The source rectangle covers the whole downloaded image, so a picture
                            // of any size is stretched to 120x120.
                            g.DrawImage(_bitmap, rectangle, new Rectangle(0, 0, _bitmap.Width, _bitmap.Height), GraphicsUnit.Pixel);
                        }

                        using (Graphics gg = Graphics.FromImage(img))
                        {
                            // The rounded picture lands in the banner at x=172, y=10, size
                            // 120x120.
                            Rectangle miniAppRectangle = new Rectangle(172, 10, 120, 120);
                            gg.DrawImage(bmp, miniAppRectangle, new Rectangle(0, 0, bmp.Width, bmp.Height), GraphicsUnit.Pixel);
                        }
                    }

                    return img;
                }
            }
        }
        /// <summary>
        /// Runs on the thread-pool thread when Draw finishes. EndInvoke returns Draw's image or
        /// rethrows its exception. Exceptions are swallowed, so the banner keeps its previous
        /// picture. Control.BeginInvoke posts the assignment to the thread that owns the control.
        /// </summary>
        void DrawCallback(IAsyncResult result)
        {
            DrawHandler handler = (DrawHandler)((System.Runtime.Remoting.Messaging.AsyncResult)result).AsyncDelegate;
            try
            {
                Image image = handler.EndInvoke(result);
                this.BeginInvoke(new Action(() => this.pbBanner.Image = image));
            }
            catch { }
        }

        #region IWinFormView-IView Members

        /// <summary>
        /// Only a CustomerDetectViewModel is handled. The trigger lambda re-checks both the path
        /// and IsExistMiniAppImage each time it fires, so an empty path or a missing image starts
        /// no download.
        /// </summary>
        public void ViewBinding(object viewModel)
        {
            if (viewModel != null && viewModel is CustomerDetectViewModel)
            {
                CustomerDetectViewModel tempViewModel = viewModel as CustomerDetectViewModel;
                this.DataTrigger<CustomerDetectViewModel>(tempViewModel, tempViewModel.GetPropertyName<CustomerDetectViewModel>(o => o.MiniAppImagePath), () =>
                  {
                      if (!string.IsNullOrEmpty(tempViewModel.MiniAppImagePath) && tempViewModel.IsExistMiniAppImage)
                      {
                          try
                          {
                              DrawHandler handler = (vm) =>
                              {
                                  return Draw(vm);
                              };
                              // The "" state object is never read by DrawCallback; the callback
                              // gets the delegate from the AsyncResult instead.
                              IAsyncResult r = handler.BeginInvoke(tempViewModel, new AsyncCallback(DrawCallback), "");
                          }
                          catch { }
                      }
                  }, true);
            }

        }

        #endregion
    }
}
