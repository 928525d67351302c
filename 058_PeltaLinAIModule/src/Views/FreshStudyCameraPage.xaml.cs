/*
 * The camera tab of the fresh AI window, sharing one FreshAIManageViewModel with its sibling
 * pages. The camera runs only while the page is visible. Taking a photo encodes the snapshot to
 * PNG once, and those bytes feed both a frozen BitmapImage for display and a buffer for the view
 * model's AIScanProduct. If the first result scores above 0.1, the photo is appended to
 * SelectAIProductBitmapImages with a new Uid and TotalCount is refreshed; otherwise an alert asks
 * for a clearer photo. Previous returns to the study page through the view model's command.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using PeltaLin.UIKit.Controls;
using System.Drawing;
using System.Windows.Media.Imaging;
using System.IO;
using System.Drawing.Imaging;
using PeltaLin.AIModule.ViewModels;
using PeltaLin.Core;
using PeltaLin.Infrastructure.Data;

namespace PeltaLin.AIModule.Views
{
    /// <summary>
    /// Interaction logic for FreshStudyCameraPage.xaml
    /// </summary>
    public partial class FreshStudyCameraPage : PageEx
    {
        //生鲜AI上下文
        FreshAIManageViewModel _freshAIManageViewModel;
        /// <summary>
        /// Binds to the shared view model, so items added here appear wherever
        /// SelectAIProductBitmapImages is shown.
        /// </summary>
        public FreshStudyCameraPage(FreshAIManageViewModel freshAIManageViewModel)
        {
            this.InitializeComponent();
            this._freshAIManageViewModel = freshAIManageViewModel;
            this.DataContext = freshAIManageViewModel;
        }

        /// <summary>
        /// Handles the IsVisibleChanged event of the PageEx control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs" /> instance containing the event data.</param>
        private void PageEx_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The product button is rebound to SelectAIProductNodeViewModel each time the page is
            // shown, and the camera runs only while the page is visible, including after Previous
            // navigates away.
            if (this.IsVisible)
            {
                //显示选中的商品
                btnProduct.DataContext = _freshAIManageViewModel.SelectAIProductNodeViewModel;
                studyCamera.Start();
            }
            else
            {
                studyCamera.Stop();
            }
        }

        private void btnTakeImage_Click(object sender, RoutedEventArgs e)
        {
            // The using block disposes the snapshot once it has been encoded, and a null snapshot
            // is skipped just below.
            using (var bitmap = GetBitmap())
            {
                if (bitmap != null)
                {
                    BitmapImage image = new BitmapImage();
                    byte[] buffer;
                    using (MemoryStream memory = new MemoryStream())
                    {
                        image.BeginInit();
                        bitmap.Save(memory, ImageFormat.Png);
                        memory.Seek(0, System.IO.SeekOrigin.Begin);
                        // OnLoad makes EndInit read the whole stream right away, so the image
                        // stays valid after the MemoryStream is disposed at the end of its using
                        // block.
                        image.CacheOption = BitmapCacheOption.OnLoad;
                        image.StreamSource = memory;
                        buffer = new byte[memory.Length];
                        // Copies the same PNG bytes into buffer for recognition. Read leaves the
                        // position at the end, so the second Seek rewinds it before EndInit
                        // decodes.
                        memory.Read(buffer, 0, buffer.Length);
                        memory.Seek(0, System.IO.SeekOrigin.Begin);
                        image.EndInit();
                        // Freezing makes the image read-only so it can be used across threads.
                        image.Freeze();
                    }
                    //图像识别
                    var list = _freshAIManageViewModel.AIScanProduct(buffer);

                    //识别成功
                    if (list.Count > 0)
                    {
                        // An empty result list shows neither a photo nor an alert.
                        var product = list.First();
                        // Threshold examples: a score of 0.08 or exactly 0.1 shows the alert,
                        // while 0.35 adds the photo.
                        if (product.Score > 0.1f)
                        {
                            // Each entry gets its own Uid so that
                            // CameraImageViewModel.RemoveCommand can find and remove exactly this
                            // one.
                            _freshAIManageViewModel.SelectAIProductBitmapImages.Add(new CameraImageViewModel(_freshAIManageViewModel)
                            {
                                Uid = UIdGenerator.CreateNew(),
                                Image = image,
                                Score = product.Score,
                                AIScanProductName = product.AIScanProductName
                            });
                            // TotalCount is kept equal to the collection count after each add,
                            // just as RemoveCommand does after each removal.
                            _freshAIManageViewModel.TotalCount = _freshAIManageViewModel.SelectAIProductBitmapImages?.Count ?? 0;
                        }
                        else
                        {
                            // The alert text is localized with this module's resources.
                            InstanceFactory.Current.GetInstance<IMessageController>().Alert("识别不到商品，请拍照清晰图片".Localize(ModuleMain.ModuleName));
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Gets the bitmap.
        /// </summary>
        /// <returns></returns>
        Bitmap GetBitmap()
        {
            return studyCamera.TakeSnapshotWithBitmap();
        }

        /// <summary>
        /// Executes the same command the window runs when the first tab is selected.
        /// </summary>
        private void btnPrevious_Click(object sender, RoutedEventArgs e)
        {
            //跳转到上一页
            _freshAIManageViewModel.GoFreshStudyPageCommand.Execute(null);
        }
    }
}
