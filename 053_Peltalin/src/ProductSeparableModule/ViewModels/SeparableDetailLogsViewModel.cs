/*
 * Builds the read-only detail view of one split log entry. The constructor copies the header
 * fields from a SeparableLogsItemViewModel and turns each logged finished item into a
 * SeparableDetailLogsItemViewModel. For each item it looks the product up locally to get its name,
 * unit and image.
 */
using System.Collections.Generic;
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using System.Windows.Media;

namespace Peltalin.ProductSeparableModule.ViewModels
{
    public class SeparableDetailLogsViewModel : Bindable
    {
        internal SeparableDetailLogsViewModel(SeparableLogsItemViewModel logsItemViewModel)
        {
            // Joins the split time, the localized operator label and the cashier name with job
            // number, all already formatted by SeparableLogsViewModel.
            TitleString = logsItemViewModel.SeperateDatatime + " 操作员 ".Localize("Peltalin.ProductSeparableModule") + logsItemViewModel.CashierString;
            IProductRepository productRepository = InstanceFactory.Current.GetInstance<IProductRepository>();
            ProductName = logsItemViewModel.productName;
            UseQuantity = logsItemViewModel.UseQuantity;
            BaseUnitName = logsItemViewModel.BaseUnitName;
            ProductImageSource = ProductImage.GetProductImageSourceWithIndustryVersion(logsItemViewModel.ImageSourcePath, false, true);
            // Runs the same cashier permission check as the split screen, which decides whether
            // the buy price is shown here.
            IsShowBuyPrice = ViewController.Current.CashierAuthentication(false, new CashierAuthVerify(CashierAuthKey.后台管理_是否显示进价_可编辑, false, 1L));
            this.TotalBuyPrice = logsItemViewModel.TotalBuyPrice;
            var itemList = new List<SeparableDetailLogsItemViewModel>();
            // A log without an item list still yields an empty DetailItemViewModels rather than
            // null.
            if (logsItemViewModel.LogItemList != null)
            {              
                foreach (var queryProductSeparateItemitem in logsItemViewModel.LogItemList)
                {
                    SeparableDetailLogsItemViewModel separableDetailLogsItemViewModel = new SeparableDetailLogsItemViewModel();
                    separableDetailLogsItemViewModel.Quantity = queryProductSeparateItemitem.quantity;
                    Product currentProduct = productRepository.GetProductByUId(queryProductSeparateItemitem.finishProductUid);
                    // When the finished product is not found locally, the row keeps its quantity
                    // but its name, unit and image stay unset.
                    if (currentProduct != null)
                    {
                        separableDetailLogsItemViewModel.ProductImageSource = ProductImage.GetProductImageSourceWithIndustryVersion(currentProduct.path, false, true);
                        separableDetailLogsItemViewModel.ProductName = currentProduct.name;
                        separableDetailLogsItemViewModel.BaseUnitName = currentProduct.baseUnitName;
                    }
                    itemList.Add(separableDetailLogsItemViewModel);
                }
            }
            this.DetailItemViewModels = new List<SeparableDetailLogsItemViewModel>(itemList);
        }
        public string TitleString { set; get; }
        private ImageSource productImageSource;
        public ImageSource ProductImageSource
        {
            get
            {
                return productImageSource;
            }
            set
            {
                productImageSource = value;
                RaiseNotifyPropertyChanged("ProductImageSource");
            }
        }
        public string ProductName { set; get; }
        public decimal UseQuantity { set; get; }
        public string BaseUnitName { set; get; }
        public bool IsShowBuyPrice { set; get; }
        public decimal TotalBuyPrice { set; get; }
        public List<SeparableDetailLogsItemViewModel> DetailItemViewModels { set; get; }

    }

    /// <summary>
    /// One detail row filled by the constructor above; only the image raises a change notification.
    /// </summary>
    public class SeparableDetailLogsItemViewModel : Bindable
    {
        private ImageSource productImageSource;
        public ImageSource ProductImageSource
        {
            get
            {
                return productImageSource;
            }
            set
            {
                productImageSource = value;
                RaiseNotifyPropertyChanged("ProductImageSource");
            }
        }
        public string ProductName { set; get; }
        public decimal Quantity { set; get; }
        public string BaseUnitName { set; get; }
    }

}
