/*
 * Wraps one Product for the common-product grid and exposes its checked state, an ordering number
 * and a thumbnail. The constructor resolves the thumbnail. It uses a local _200x200 file if one
 * exists, starts a background download otherwise and sets ProductImage once the file lands, or
 * uses the default image when the product has no path. Setting IsChecked calls selectedAction, and
 * unchecking also calls removeAction. A confirmed change in the number dialog is reported through
 * RefreshNumber.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure.Helpers;
using PeltaLin.UIKit.Controls;
using System;
using System.IO;
using System.Threading.Tasks;

namespace PeltaLin.CommonProductModule.ViewModels
{
    public class ProductItemViewModel : Bindable
    {
        private object productImage;
        private bool isChecked;
        private int number;
        public Action<ProductItemViewModel> selectedAction { get; set; }
        public Action<ProductItemViewModel> removeAction { get; set; }
        public Action<ProductItemViewModel> RefreshNumber { get; set; }

        public ProductItemViewModel(Product product)
        {
            this.Product = product;
            this.CheckProductImage(product?.path);
        }
        /// <summary>
        /// Each tile is 138 wide on screens wider than 1024 and 132 otherwise.
        /// </summary>
        public int Width { get { return ViewControllerFactory.Current?.Args?.Width > 1024 ? 138 : 132; } }
        public Product Product { get; private set; }

        public object ProductImage
        {
            get
            {
                return productImage;
            }
            set
            {
                this.productImage = value;
                this.RaiseNotifyPropertyChanged("ProductImage");
            }
        }

        public bool IsChecked
        {
            get { return isChecked; }
            set {
                this.isChecked = value;
                // selectedAction fires on every assignment, even when the value does not change,
                // so owners recount on each set.
                this.selectedAction?.Invoke(this);
                if(!isChecked)
                {
                    this.removeAction?.Invoke(this);
                }            
                this.RaiseNotifyPropertyChanged("IsChecked");
            }
        }
        public int Number
        {
            get
            {
                return this.number;
            }
            set
            {
                this.number = value;
                this.RaiseNotifyPropertyChanged("Number");
            }
        }
        public IViewCommand RemoveCommand
        {
            get { return new ActionCommand((obj) => {
                this.IsChecked = false;
            }); }
        }
        public IViewCommand OpenNumberCommand
        {
            get
            {
                return new ActionCommand((obj) => {
                   // The dialog opens showing the current Number. Only an OK result writes the new
                   // value back and notifies through RefreshNumber.
                   Views.NumberPage page = new Views.NumberPage() { Number = this.Number };
                    NavigationWindowService.ShowDialogWindow(page);
                    if (page.DialogResult == MessageBoxResult.OK)
                    {
                        this.Number = page.Number;
                        RefreshNumber?.Invoke(this);
                    }
                });
            }
        }

        private void CheckProductImage(string ProductImagePath)
        {
            try
            {
                if (!string.IsNullOrEmpty(ProductImagePath))
                {
                    string extension = System.IO.Path.GetExtension(ProductImagePath);
                    // The size suffix is inserted before the extension. For example, img/p1.jpg
                    // becomes img/p1_200x200.jpg.
                    string imageName = ProductImagePath.Replace(extension,"_200x200"+ extension);
                    // The thumbnail is stored under the application path with the same relative
                    // name it has on the image host.
                    string path = PathHelper.Combine(PosClientContext.ApplicationPath, imageName);
                    Uri uri = new Uri(path);
                    if (!System.IO.File.Exists(path))
                    {
                        // The download runs in the background, and ProductImage is set once the
                        // file is on disk.
                        Task.Factory.StartNew(() =>
                        {
                            string dir = System.IO.Path.GetDirectoryName(path);
                            if (!Directory.Exists(dir))
                            {
                                // The target folder is created before the download so the file can
                                // be written there.
                                Directory.CreateDirectory(dir);
                            }
                            // Downloads the thumbnail from the remote image host at the same
                            // relative name into the local path. The progress callback does
                            // nothing.
                            InstanceFactory.Current.GetInstance<IDownloadServices>().DownloadFile(PathHelper.Combine("https://productimages.example/", imageName), Path.GetFileName(path), path, (ProgressStep step) =>
                            {
                            });
                            // ProductImage is set only if the file exists after the download, so a
                            // failed download leaves it as it was.
                            if (System.IO.File.Exists(path))
                            {
                                this.ProductImage = Domain.Objects.ProductImage.GetProductImageSourceWithIndustryVersion(path, false, true);
                            }
                        });
                    }
                    else
                    {
                        this.ProductImage = Domain.Objects.ProductImage.GetProductImageSourceWithIndustryVersion(path, false, true);
                    }
                }
                else
                {
                    // A product with no image path gets the default image.
                    this.ProductImage = Domain.Objects.ProductImage.GetDefaultImageSourceWithIndustryVersion(false);
                }
            }
            catch
            {
            }
        }
    }
}
