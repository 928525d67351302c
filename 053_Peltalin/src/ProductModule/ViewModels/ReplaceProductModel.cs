/*
 * Holds one product row for the replace-product search list: name and price with change
 * notifications, the underlying Product, and an image path. ProductImg is recomputed on every read
 * by CheckProductImage. With no path it returns the default image. Otherwise it looks for a local
 * 200x200 thumbnail under the application path, and if the file is missing it starts a background
 * download and notifies ProductImg once the file exists, so the view reads it again.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Helpers;
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;

namespace PeltaLin.ProductModule.ViewModels
{
    public class ReplaceProductModel : Bindable
    {
        private string productName;
        private decimal productPrice;
        private string imagePath;

        public Product Product { get; set; }
        public string ProductName
        {
            get { return productName; }
            set
            {
                productName = value;
                RaiseNotifyPropertyChanged("ProductName");
            }
        }

        public decimal ProductPrice
        {
            get { return productPrice; }
            set
            {
                productPrice = value;
                RaiseNotifyPropertyChanged("ProductPrice");
            }
        }

        public string ProductImagePath
        {
            get { return imagePath; }
            set
            {
                // No change notification is raised, so a new path shows only when ProductImg is
                // next read.
                imagePath = value;
            }
        }

        public BitmapImage ProductImg
        {
            get { return CheckProductImage(ProductImagePath); }
        }

        private BitmapImage CheckProductImage(string ProductImagePath)
        {
            try
            {
                if (!string.IsNullOrEmpty(ProductImagePath))
                {
                    var fileExtendsion = Path.GetExtension(ProductImagePath);
                    // For example, "img/apple.jpg" becomes "img/apple_200x200.jpg". A path without
                    // an extension makes Replace throw on the empty old value, and the catch below
                    // turns that into null.
                    string imageName = ProductImagePath.Replace(fileExtendsion, "_200x200" + fileExtendsion);
                    string filePath = PathHelper.Combine(PosClientContext.ApplicationPath, imageName);
                    Uri bimapsource = new Uri(filePath);
                    if (!File.Exists(filePath))
                    {
                        //产品图片不存在，再下载图片
                        var downloadTask = Task.Factory.StartNew(() =>
                        {
                            string productDirPath = Path.GetDirectoryName(filePath);
                            if (!Directory.Exists(productDirPath))
                            {
                                Directory.CreateDirectory(productDirPath);
                            }
                            var fileName = Path.GetFileName(filePath);
                            // The file is saved to the same filePath checked above, so the next
                            // read of ProductImg finds it.
                            InstanceFactory.Current.GetInstance<IDownloadServices>().DownloadFile(PathHelper.Combine("https://storeimg.example/", imageName), fileName, filePath, (step) => { });
                            if (File.Exists(filePath))
                            {
                                // Raising the notification makes the binding read ProductImg
                                // again, which now takes the file-exists branch.
                                RaiseNotifyPropertyChanged("ProductImg");
                            }
                        });

                        // The view shows no image until the download finishes and the notification
                        // fires.
                        return null;
                    }
                    else
                    {
                        return ProductImage.GetProductImageSourceWithIndustryVersion(filePath, false,true) as BitmapImage;
                    }
                }
                else
                {
                    return ProductImage.GetDefaultImageSourceWithIndustryVersion(false) as BitmapImage;
                }
            }
            catch
            {
                // Any failure, such as a bad path or an image that cannot be loaded, yields null.
                return null;
            }
        }
    }
}
