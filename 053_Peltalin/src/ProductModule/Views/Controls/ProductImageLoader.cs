/*
 * Loads product thumbnails into Image controls off the UI thread and falls back to built-in
 * default pictures. CheckProductImagePath first shows the default image, then tags the control
 * with a fresh refresh id and queues work on a per-loader queue that one background task drains.
 * That work derives the thumbnail path, then either queues a download on a queue that all loaders
 * share, or reads the file and posts the result to the loader's dispatcher. The posted callback
 * applies the picture only if the control still carries the same refresh id. RefreshProductImage
 * clears that id, so after a newer request or a direct refresh, older pending results are dropped.
 * StopImageRefresher cancels the drain task, empties the queue and aborts posted callbacks that
 * have not finished.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Services;
using System.IO;
using PeltaLin.ProductModule.Models;
using PeltaLin.Infrastructure.Helpers;
using System.Threading;

namespace PeltaLin.ProductModule.Views.Controls
{
    /// <summary>
    /// 产品图片异步加载器
    /// </summary>
    public class ProductImageLoader : DispatcherObject, IProductImageLoader
    {
        /// <summary>
        /// Shared loader used by ProductImageControl unless another is set; as a DispatcherObject
        /// it posts images to the dispatcher of the thread that created it.
        /// </summary>
        public static readonly ProductImageLoader Default = new ProductImageLoader();

        /// <summary>
        /// Attached id that ties a control to its latest pending load: Guid.Empty means none,
        /// CheckProductImagePath sets a new value, and RefreshProductImage resets it to empty.
        /// </summary>
        public static readonly DependencyProperty ImageRefreshIdProperty = DependencyProperty.RegisterAttached("ImageRefreshId", typeof(Guid), typeof(ProductImageLoader), new PropertyMetadata(Guid.Empty));

        public static Guid GetImageRefreshId(DependencyObject obj)
        {
            return (Guid)obj.GetValue(ImageRefreshIdProperty);
        }

        public static void SetImageRefreshId(DependencyObject obj, Guid value)
        {
            obj.SetValue(ImageRefreshIdProperty, value);
        }

        /// <summary>
        /// Lock for the download queue and the downloading flag; all three are static, so every
        /// loader instance shares one download worker.
        /// </summary>
        static readonly object imageDownloadAsyncState = new object();

        static readonly Queue<ProductImageDownloadItem> imageDownloadPath = new Queue<ProductImageDownloadItem>();

        /// <summary>
        /// True while a task is draining imageDownloadPath; read and written only under
        /// imageDownloadAsyncState.
        /// </summary>
        static bool downloading = false;

        /// <summary>
        /// 停止产品图片的加载
        /// </summary>
        public void StopImageRefresher()
        {
            // 清空图片加载队列
            lock (productImageLoaderAsyncState)
            {
                // Cancelling lets the drain task stop after the action it is running; its finally
                // block then clears running, so the next enqueue starts a new task.
                if (cancellationTokenSource != null)
                {
                    cancellationTokenSource.Cancel();
                }
                productImages.Clear();
                foreach (var imgRefresher in imgRefreshers)
                {
                    if (imgRefresher != null)
                    {
                        if (imgRefresher.Status != DispatcherOperationStatus.Completed &&
                            imgRefresher.Status != DispatcherOperationStatus.Aborted)
                        {
                            imgRefresher.Abort();
                        }
                    }
                }
                imgRefreshers.Clear();
            }
        }

        /// <summary>
        /// 检查产品图片路径是否存在
        /// </summary>
        /// <param name="productImage">产品图片</param>
        /// <param name="productType">产品类型</param>
        /// <param name="imagePath">图片路径</param>
        public void CheckProductImagePath(Image productImage, ProductType productType, string imagePath)
        {
            // 清除产品默认的图片
            RefreshProductImage(productImage, productType, null);
            if (string.IsNullOrEmpty(imagePath))
            {
                return;
            }
            // A new id for each request; the queued work captures it, so its result is applied
            // only if no later request or refresh has replaced the id on the same control.
            var refreshId = Guid.NewGuid();
            ProductImageLoader.SetImageRefreshId(productImage, refreshId);
            // The action runs later on the background drain task; it only works with paths and
            // files and leaves the control update to LoadProductImage, which posts it to the
            // dispatcher.
            AddToLoadProductImageQueue(() =>
            {
                // 目前接口返回的都是原图url（非200*200），需要通过原图url获取200*200尺寸的图片，具体规则（原始url的后缀前加_200x200）
                var extension = Path.GetExtension(imagePath);
                if (string.IsNullOrEmpty(extension))
                {
                    return;
                }
                // For example, "p/12.jpg" becomes "p/12_200x200.jpg". Replace acts on every
                // occurrence of the extension text. A path without an extension keeps the
                // default image.
                var thumbnailImageUrl = imagePath.Replace(extension, "_200x200" + extension);
                // The thumbnail path relative to the application folder serves both as the local
                // cache file and as the download path.
                var filePath = PathHelper.Combine(PosClientContext.ApplicationPath, thumbnailImageUrl);
                if (!File.Exists(filePath))
                {
                    // 下载图片并重新加载
                    AddProductImageDownloadQueue(filePath, thumbnailImageUrl);
                }
                else
                {
                    this.LoadProductImage(productImage, productType, filePath, refreshId);
                }
            });
        }

        /// <summary>
        /// Dispatcher operations posted by LoadProductImage that have not yet run, kept so
        /// StopImageRefresher can abort them; guarded by productImageLoaderAsyncState.
        /// </summary>
        readonly List<DispatcherOperation> imgRefreshers = new List<DispatcherOperation>();

        /// <summary>
        /// Pending load actions for this loader, taken first-in first-out by the drain task.
        /// </summary>
        private Queue<Action> productImages = new Queue<Action>();

        private bool running;

        /// <summary>
        /// 添加产品图片到图片加载队列
        /// </summary>
        private void AddToLoadProductImageQueue(Action path)
        {
            // If a task is already running, only the enqueue happens. Otherwise the old token
            // source is disposed and replaced before a new drain task starts, so a cancellation
            // from an earlier StopImageRefresher does not carry over.
            lock (productImageLoaderAsyncState)
            {
                productImages.Enqueue(path);
                if (running)
                    return;
                cancellationTokenSource?.Dispose();
                cancellationTokenSource = new CancellationTokenSource();
                running = true;
                // 加载队列中的图片
                this.TryLoadProductImage();
            }
        }

        /// <summary>
        /// Returns the next queued action, or null when the queue is empty; null ends the drain
        /// loop.
        /// </summary>
        private Action GetProductImagePath()
        {
            lock (productImageLoaderAsyncState)
            {
                if (productImages.Count > 0)
                {
                    return productImages.Dequeue();
                }
            }
            return null;
        }

        /// <summary>
        /// 加载产品图片
        /// </summary>
        private void TryLoadProductImage()
        {
            // The token is taken once, before the task starts; cancelling this source stops the
            // task after its current action, while a later start uses a fresh source.
            var token = cancellationTokenSource.Token;
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                try
                {
                    Action action;
                    // Cancellation is checked only after an action returns, so an action that has
                    // started always runs to its end.
                    while ((action = GetProductImagePath()) != null)
                    {
                        action?.Invoke();
                        if (token.IsCancellationRequested)
                        {
                            return;
                        }
                    }
                }
                finally
                {
                    // Clearing running in finally lets the next enqueue start a new task even if
                    // an action throws.
                    lock (productImageLoaderAsyncState)
                    {
                        running = false;
                    }
                }
            });
        }

        /// <summary>
        /// Lock for productImages, running, imgRefreshers and cancellationTokenSource.
        /// </summary>
        readonly object productImageLoaderAsyncState = new object();

        CancellationTokenSource cancellationTokenSource;

        /// <summary>
        /// 加载产品图片
        /// </summary>
        /// <param name="productImage">产品图片控件</param>
        /// <param name="productType">产品类型</param>
        /// <param name="filePath">文件路径</param>
        /// <param name="refreshId">刷新标记</param>
        private void LoadProductImage(Image productImage, ProductType productType, string filePath, Guid refreshId)
        {
            // The image is read on the calling worker thread; only the assignment to the control
            // is posted to the dispatcher.
            var img = CommonResourceManager.Current.GetImageSourceFormPath(filePath);
            DispatcherOperation imgRefresher = null;
            imgRefresher = Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(() =>
            {
                // 确保产品图片控件随着列表项的更改没有被释放
                if (GetImageRefreshId(productImage) == refreshId)
                {
                    this.RefreshProductImage(productImage, productType, img);
                }
                lock (productImageLoaderAsyncState)
                {
                    // Each callback removes its own operation once it has run, so the list keeps
                    // only operations still pending.
                    imgRefreshers.Remove(imgRefresher);
                }
            }));
            if (imgRefresher != null)
            {
                lock (productImageLoaderAsyncState)
                {
                    imgRefreshers.Add(imgRefresher);
                }
            }
        }

        /// <summary>
        /// Creates the target folder when needed and hands the download to IDownloadServices. It
        /// passes the file name of filePath and a URL formed by joining a fixed base address with
        /// downloadPath; the progress callback does nothing.
        /// </summary>
        private void ProductImageDownload(string filePath, string downloadPath)
        {
            var folder = Path.GetDirectoryName(filePath);
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }
            var fileName = Path.GetFileName(filePath);
            var url = PathHelper.Combine("https://storeimg.example/", downloadPath);
            ObjectsContainer.GetObject<IDownloadServices>(false).DownloadFile(url, fileName, filePath, step =>
            {
            });
        }

        /// <summary>
        /// Adds a download under the static lock and starts a worker only if none is running, so
        /// downloads from all loaders run one after another.
        /// </summary>
        private void AddProductImageDownloadQueue(string filePath, string downloadPath)
        {
            lock (imageDownloadAsyncState)
            {
                imageDownloadPath.Enqueue(new ProductImageDownloadItem { ImagePath = filePath, ImageUrl = downloadPath });
                if (downloading)
                    return;
                downloading = true;
                StartProductImageDownload();
            }
        }

        /// <summary>
        /// Downloads items one at a time and holds the lock only while touching the queue, so new
        /// enqueues are not blocked during a download; the loop ends when the queue is found empty.
        /// </summary>
        private void StartProductImageDownload()
        {
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                try
                {
                    ProductImageDownloadItem item = null;
                    lock (imageDownloadAsyncState)
                    {
                        if (imageDownloadPath.Count > 0)
                        {
                            item = imageDownloadPath.Dequeue();
                        }
                    }
                    while (item != null)
                    {
                        ProductImageDownload(item.ImagePath, item.ImageUrl);
                        lock (imageDownloadAsyncState)
                        {
                            item = null;
                            if (imageDownloadPath.Count > 0)
                            {
                                item = imageDownloadPath.Dequeue();
                            }
                        }
                    }
                }
                finally
                {
                    // Reset in finally, so a failed download still lets the next enqueue start a
                    // new worker.
                    lock (imageDownloadAsyncState)
                    {
                        downloading = false;
                    }
                }
            });
        }

        /// <summary>
        /// 更新产品图片
        /// </summary>
        /// <param name="productImage">产品图片</param>
        /// <param name="productType">产品类型</param>
        /// <param name="imageSource">图片资源</param>
        public void RefreshProductImage(Image productImage, ProductType productType, ImageSource imageSource)
        {
            if (productImage == null)
            {
                return;
            }
            // Clearing the refresh id here cancels any pending load for this control, because a
            // posted result whose id no longer matches is dropped.
            ProductImageLoader.SetImageRefreshId(productImage, Guid.Empty);
            if (imageSource == null)
            {
                // A null source is replaced by a cached default that depends on the product type.
                // Product and any unlisted type use the non-group default, Group uses the group
                // default, and CreateProduct uses the add-product picture. Each is created on
                // first use and kept in this loader's field.
                switch (productType)
                {
                    case ProductType.Product:
                    default:
                        if (DefualtProductImage_Product != null)
                        {
                            imageSource = DefualtProductImage_Product;
                        }
                        else
                        {
                            imageSource = PeltaLin.Domain.Objects.ProductImage.GetDefaultImageSourceWithIndustryVersion(false);
                            DefualtProductImage_Product = imageSource;
                        }
                        break;

                    case ProductType.Group:
                        if (DefualtProductImage_PromotionComboGroup != null)
                        {
                            imageSource = DefualtProductImage_PromotionComboGroup;
                        }
                        else
                        {
                            imageSource = PeltaLin.Domain.Objects.ProductImage.GetDefaultImageSourceWithIndustryVersion(true);
                            DefualtProductImage_PromotionComboGroup = imageSource;
                        }
                        break;

                    case ProductType.CreateProduct:
                        if (DefualtProductImage_CreateProduct != null)
                        {
                            imageSource = DefualtProductImage_CreateProduct;
                        }
                        else
                        {
                            imageSource = PeltaLin.Domain.Objects.ResourceManager.GetImageSource("Images.DefaultProductImages.AddProduct.png");
                            DefualtProductImage_CreateProduct = imageSource;
                        }
                        break;
                }
            }
            // Assigning only when the reference differs avoids a needless change of Source when
            // the same default is applied again.
            if (productImage.Source != imageSource)
            {
                productImage.Source = imageSource;
            }
        }

        /// <summary>
        /// Per-instance caches, so each loader keeps its own copies of the default images.
        /// </summary>
        private System.Windows.Media.ImageSource DefualtProductImage_Product;

        private System.Windows.Media.ImageSource DefualtProductImage_PromotionComboGroup;

        private System.Windows.Media.ImageSource DefualtProductImage_CreateProduct;

        /// <summary>
        /// Static cache of overlay images keyed by resource name, shared by all loaders and filled
        /// on first request.
        /// </summary>
        private static readonly Dictionary<string, System.Windows.Media.ImageSource> defaultImages = new Dictionary<string, System.Windows.Media.ImageSource>();

        static System.Windows.Media.ImageSource GetDefaultImages(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return null;
            }
            if (!defaultImages.TryGetValue(key, out var value))
            {
                value = CommonResourceManager.Current.GetImageSource(key);
                defaultImages.Add(key, value);
            }
            return value;
        }

        /// <summary>
        /// Small picks the small overlay and Large the large one; Normal or any other value falls
        /// to the Normal key, and the image comes from the shared cache.
        /// </summary>
        public System.Windows.Media.ImageSource GetSaleOutCoverImage(ProductNodeSizeMode sizeMode)
        {
            string key = string.Empty;
            switch (sizeMode)
            {
                case ProductNodeSizeMode.Small:
                    key = "Images.DefaultProductImages.SaleOutSmall.png";
                    break;
                default:
                case ProductNodeSizeMode.Normal:
                    key = "Images.DefaultProductImages.SaleOutNormal.png";
                    break;
                case ProductNodeSizeMode.Large:
                    key = "Images.DefaultProductImages.SaleOutLarge.png";
                    break;
            }
            return GetDefaultImages(key);
        }


        /// <summary>
        /// Uses the same size-to-key mapping and cache as GetSaleOutCoverImage.
        /// </summary>
        public System.Windows.Media.ImageSource GetStopSellingCoverImage(ProductNodeSizeMode sizeMode)
        {
            string key = string.Empty;
            switch (sizeMode)
            {
                case ProductNodeSizeMode.Small:
                    key = "Images.DefaultProductImages.SaleOutSmall.png";
                    break;
                default:
                case ProductNodeSizeMode.Normal:
                    key = "Images.DefaultProductImages.SaleOutNormal.png";
                    break;
                case ProductNodeSizeMode.Large:
                    key = "Images.DefaultProductImages.SaleOutLarge.png";
                    break;
            }
            return GetDefaultImages(key);
        }
    }
}
