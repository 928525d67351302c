/*
 * Shows one product image in a window, downloading it first when it is not on disk. The
 * constructor turns a relative path into a local one under the application path. If that file is
 * missing, it runs the download through WaitingWorkerThread.LockForWPF with a localized waiting
 * message, and shows an alert on failure. It then loads whatever is at the local path and binds
 * Escape to close the window.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.ShortcutKey;
using PosTouch;
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;

namespace PeltaLin.ProductModule.Views
{
    public partial class ProductThumbnailView : Window, IDisposable
    {
        public ProductThumbnailView(ProductThumbnailEventArgs args)
        {
            InitializeComponent();
            var thumbnailPath = args.ProductimagePath;
            var sourcePicPath = thumbnailPath;
            if (!Path.IsPathRooted(sourcePicPath))
            {
                // Plain string concatenation with no separator added, so ApplicationPath must end
                // with a separator or thumbnailPath must begin with one.
                sourcePicPath = PosClientContext.ApplicationPath + thumbnailPath;
            }
            if (!File.Exists(sourcePicPath))
            {
                if (!WaitingWorkerThread.LockForWPF("Key_正在下载商品图片".Localize("Full", "正在下载商品图片"), () =>
                   {
                       try
                       {
                           // The original, possibly relative, thumbnailPath is passed as the
                           // source, and the resolved sourcePicPath as the local destination.
                           FirstSyncManager.DownPic(thumbnailPath, sourcePicPath);
                           return true;
                       }
                       catch (Exception ex)
                       {
                           LoggerFactory.GetLogger().ErrorAsync("ProductThumbnailView.DownPic", ex);
                           // Returning false after logging is what makes the surrounding if treat
                           // the download as failed.
                           return false;
                       }
                   }))
                {
                    var messageController = InstanceFactory.Current.GetInstance<IMessageController>();
                    // The args carry OwnerWindow, which the raising view sets to itself.
                    messageController.SetOwner(args);
                    messageController.Alert("Key_商品图片下载失败，请检查！".Localize("Full", "商品图片下载失败，请检查！"));
                }
            }
            // The image source is set from sourcePicPath whether or not the download succeeded.
            imgThumbnail.Source = CommonResourceManager.Current.GetImageSourceFormFilePath(sourcePicPath);
            this.AddShortcutKeyPreview(new ShortcutKeyInfo(new KeyGesture(Key.Escape), () =>
            {
                Window.GetWindow(this)?.Close();
            }));
        }

        public void Dispose()
        {

        }
    }
}
