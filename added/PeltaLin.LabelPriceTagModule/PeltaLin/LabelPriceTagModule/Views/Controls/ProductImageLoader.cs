using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using PeltaLin.Domain.Objects;

namespace PeltaLin.LabelPriceTagModule.Views.Controls
{
    /// <summary>
    /// Loads product pictures into the label pages' image controls off the UI thread (the
    /// module's copy of the product grid's loader, held in no part): the shop's pictures are kept
    /// beside the program as their 200x200 thumbnails ("p/12.jpg" as "p/12_200x200.jpg"); a
    /// product without a local thumbnail keeps the control's own picture.
    /// </summary>
    public class ProductImageLoader
    {
        private readonly object sync = new object();
        private readonly List<DispatcherOperation> refreshers = new List<DispatcherOperation>();
        private int generation;

        /// <summary>
        /// Starts loading the product's picture into <paramref name="productImage"/>; a later call
        /// for the same control replaces this one.
        /// </summary>
        public void CheckProductImagePath(Image productImage, ProductType productType, string imagePath)
        {
            if (productImage == null || string.IsNullOrEmpty(imagePath))
                return;
            var extension = Path.GetExtension(imagePath);
            if (string.IsNullOrEmpty(extension))
                return;
            var filePath = Path.Combine(PosClientContext.ApplicationPath, imagePath.Replace(extension, "_200x200" + extension).TrimStart('/', '\\'));
            int current;
            lock (sync)
            {
                current = generation;
            }
            productImage.Tag = filePath;
            ThreadPool.QueueUserWorkItem(state =>
            {
                if (!File.Exists(filePath))
                    return;
                BitmapImage bitmap;
                try
                {
                    bitmap = new BitmapImage();
                    bitmap.BeginInit();
                    bitmap.CacheOption = BitmapCacheOption.OnLoad;
                    bitmap.UriSource = new Uri(filePath);
                    bitmap.EndInit();
                    bitmap.Freeze();
                }
                catch (Exception)
                {
                    return;
                }
                lock (sync)
                {
                    if (current != generation)
                        return;
                    refreshers.Add(productImage.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // Only the newest request for this control is shown.
                        if (Equals(productImage.Tag, filePath))
                            productImage.Source = bitmap;
                    })));
                }
            });
        }

        /// <summary>Drops the loads not shown yet (the page is closing).</summary>
        public void StopImageRefresher()
        {
            lock (sync)
            {
                generation++;
                foreach (var refresher in refreshers)
                {
                    if (refresher.Status == DispatcherOperationStatus.Pending)
                        refresher.Abort();
                }
                refreshers.Clear();
            }
        }
    }
}
