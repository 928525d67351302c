/*
 * Prepares the read-only detail view for one split log entry. The constructor copies the header
 * values already resolved on the log row and asks whether the cashier may see buy prices. It then
 * builds one detail row per logged item, looking up each finished product by uid for its name,
 * unit and image.
 */
using System.Collections.Generic;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using System.Windows.Media;
using PosTouch;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using PeltaLin;

namespace Peltalin.ProductSeparableModule.ViewModels
{
    public class SeparableDetailLogsViewModel : Bindable
    {
        internal SeparableDetailLogsViewModel(SeparableLogsItemViewModel logsItemViewModel)
        {
            // The title joins the log time, the localized operator label and the cashier text. A
            // null CashierString leaves only the time and the label.
            this.TitleString = logsItemViewModel.SeperateDatatime + LocalizeExtensions.Localize(" 操作员 ", "Peltalin.ProductSeparableModule") + logsItemViewModel.CashierString;
            var productRepository = InstanceFactory.Current.GetInstance<PeltaLin.Domain.Repositories.IProductRepository>();
            this.ProductName = logsItemViewModel.productName;
            this.UseQuantity = logsItemViewModel.UseQuantity;
            this.BaseUnitName = logsItemViewModel.BaseUnitName;

            this.ProductImageSource = ProductImage.GetProductImageSourceWithIndustryVersion(logsItemViewModel.ImageSourcePath);

            // The check is repeated for each detail view opened, with cashier switching disabled.
            // TotalBuyPrice is filled whatever the result.
            this.IsShowBuyPrice = ViewController.Current.CashierAuthentication(false,
                                                                                new CashierAuthVerify(CashierAuthKey.ShowBuyPrice,
                                                                                        false,
                                                                                        1));
            this.TotalBuyPrice = logsItemViewModel.TotalBuyPrice;

            List<SeparableDetailLogsItemViewModel> detailLogsItemViewModels = new List<SeparableDetailLogsItemViewModel>();
            // A null item list gives an empty detail list, never null.
            if (logsItemViewModel.LogItemList != null)
            {
                foreach (var item in logsItemViewModel.LogItemList)
                {
                    SeparableDetailLogsItemViewModel viewModel = new SeparableDetailLogsItemViewModel();
                    viewModel.Quantity = item.quantity;

                    // A finished product that cannot be found still gets a row with its quantity,
                    // but no name, unit or image.
                    var product = productRepository.GetProductByUId(item.finishProductUid);
                    if (product != null)
                    {
                        viewModel.ProductImageSource = ProductImage.GetProductImageSourceWithIndustryVersion(product.path);
                        viewModel.ProductName = product.name;
                        viewModel.BaseUnitName = product.baseUnitName;
                    }
                    detailLogsItemViewModels.Add(viewModel);
                }
            }

            this.DetailItemViewModels = new List<SeparableDetailLogsItemViewModel>(detailLogsItemViewModels);
        }

        public string TitleString { get; set; }

        private ImageSource productImageSource;
        /// <summary>
        /// 产品图片资源名称
        /// </summary>
        public ImageSource ProductImageSource
        {
            get { return this.productImageSource; }
            set
            {
                this.productImageSource = value;
                this.RaiseNotifyPropertyChanged("ProductImageSource");
            }
        }

        public string ProductName { get; set; }

        public decimal UseQuantity { get; set; }
        /// <summary>
        /// 基础单位
        /// </summary>
        public string BaseUnitName { get; set; }

        /// <summary>
        /// 成本
        /// </summary>
        public bool IsShowBuyPrice { get; set; }
        /// <summary>
        /// 成本价
        /// </summary>
        public decimal TotalBuyPrice { get; set; }

        public List<SeparableDetailLogsItemViewModel> DetailItemViewModels { get; set; }
    }

    /// <summary>
    /// One finished-product line of a log. Only the image raises a change notification.
    /// </summary>
    public class SeparableDetailLogsItemViewModel : Bindable
    {
        private ImageSource productImageSource;
        /// <summary>
        /// 产品图片资源名称
        /// </summary>
        public ImageSource ProductImageSource
        {
            get { return this.productImageSource; }
            set
            {
                this.productImageSource = value;
                this.RaiseNotifyPropertyChanged("ProductImageSource");
            }
        }

        public string ProductName { get; set; }

        public decimal Quantity { get; set; }
        /// <summary>
        /// 基础单位
        /// </summary>
        public string BaseUnitName { get; set; }
        
    }
}
