/*
 * Wraps one Product record as a bindable node for the fresh-produce learning screens, copying its
 * name, stock, price, unit, barcode and image into properties when it is built. It keeps a
 * reference to the FreshAIManageViewModel that created it, and both of its commands act on that
 * parent. Selecting opens the camera page and marks this node as the selected product. Removing
 * moves the node from the recognition-match list into the pending-delete list and refreshes the
 * match count. A node built with the parameterless constructor has no product and no parent, so
 * both commands do nothing on it.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Helpers;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;

namespace PeltaLin.AIModule.ViewModels
{
    /// <summary>生鲜学习匹配商品显示数据节点</summary>
    public class AIProductNodeViewModel : Bindable
    {
        /// <summary>生鲜学习VM</summary>
        private FreshAIManageViewModel _freshAIManageViewModel { get; set; }
        /// <summary>构造函数</summary>
        public AIProductNodeViewModel() { }
        /// <summary>构造函数</summary>
        public AIProductNodeViewModel(Product product, FreshAIManageViewModel freshAIManageViewModel)
        {
            // The parent reference is what both commands act on; when it is null they skip all
            // their work.
            _freshAIManageViewModel = freshAIManageViewModel;
            CurrentProduct = product;
            Stock = Convert.ToDecimal(product.stock);
            // Price uses atLeastAmount when it has a value and falls back to sellPrice otherwise;
            // for example, a null atLeastAmount with a sellPrice of 12.5 gives 12.5.
            Price = product.atLeastAmount ?? product.sellPrice;
            ProductName = product.name;
            ProductImagePath = product.path;
            Unit = product.baseUnitName;
            BarCode = product.barcode;
            // A path that is not blank is joined to the application path and wrapped as a Uri; a
            // blank or whitespace-only path uses the default product image instead.
            if (!string.IsNullOrWhiteSpace(product.path))
            {
                ProductImage = new Uri(Infrastructure.Helpers.PathHelper.Combine(PosClientContext.ApplicationPath, product.path));
            }
            else
            {
                ProductImage = PeltaLin.Domain.Objects.ProductImage.GetDefaultImageSourceWithIndustryVersion(false);
            }
        }
       
        /// <summary>当前商品对象</summary>
        internal Product CurrentProduct { get; set; }

        /// <summary>条码</summary>
        public string BarCode { get; set; }
        /// <summary>商品名称</summary>
        public string ProductName { get { return productName; } set { productName = value; RaiseNotifyPropertyChanged("ProductName"); } }
        private string productName;
        /// <summary>库存</summary>
        public decimal Stock { get { return stock; } set { stock = value; RaiseNotifyPropertyChanged("Stock"); } }
        private decimal stock;
        /// <summary>商品图片路径</summary>
        public string ProductImagePath { get; set; }
        /// <summary>
        /// 图片源
        /// </summary>
        public object ProductImage { get { return productImage; } set { productImage = value; RaiseNotifyPropertyChanged("ProductImage"); } }
        private object productImage;
        /// <summary>价格</summary>
        public decimal Price { get { return price; } set { price = value; RaiseNotifyPropertyChanged("Price"); } }
        private decimal price;
        /// <summary>单位</summary>
        public string Unit { get { return unit; } set { unit = value; RaiseNotifyPropertyChanged("Unit"); } }
        private string unit;
        /// <summary>选中商品命令</summary>
        public IViewCommand ProductSelectCommand
        {
            get
            {
                // Each read of the property builds a new command, and the command uses this node's
                // current state at execution time.
                return new ActionCommand(obj =>
                {
                    if (CurrentProduct != null && _freshAIManageViewModel != null)
                    {
                        // Navigation must run first because GoFreshStudyCameraPageCommand calls
                        // ClearStudyPageData, which replaces SelectAIProductNodeViewModel with an
                        // empty node; assigning this node afterwards keeps the selection.
                        _freshAIManageViewModel.GoFreshStudyCameraPageCommand.Execute(null);
                        _freshAIManageViewModel.SelectAIProductNodeViewModel = this;
                    }
                });
            }
        }

        public IViewCommand RemoveScanMappingCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    if (CurrentProduct != null && _freshAIManageViewModel != null)
                    {
                        // The node goes into the delete list so ScanMappingSaveCommand can later
                        // delete the mappings for its barcode. The count is then taken from the
                        // shortened list, so IsShowMappingTip turns true once the last node is
                        // removed.
                        _freshAIManageViewModel.DelMappingProductList.Add(this);
                        _freshAIManageViewModel.ScanMappingProductList.Remove(this);
                        _freshAIManageViewModel.MappingTotalCount = _freshAIManageViewModel.ScanMappingProductList.Count;
                    }
                });
            }
        }
    }
}
