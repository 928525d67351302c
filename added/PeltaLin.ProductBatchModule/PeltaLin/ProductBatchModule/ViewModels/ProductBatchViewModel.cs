using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.UIKit.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace PeltaLin.ProductBatchModule.ViewModels
{
    /// <summary>
    /// 选择商品批次：the in-stock batches of one product, from which the sold quantity is taken.
    /// Written from ModuleMain's use (held in no part): RefreshData loads the batches and spreads
    /// the requested quantity over them oldest first; Sure turns the rows with a quantity into
    /// productBatchCostList.
    /// </summary>
    public class ProductBatchViewModel : Bindable
    {
        private readonly ProductBatchModuleArgs args;
        private ObservableCollection<ProductBatchItemViewModel> productBatchs;

        public ProductBatchViewModel(ProductBatchModuleArgs args)
        {
            this.args = args;
        }

        public INavigationWindowService windowService { get; set; }

        /// <summary>
        /// 批次和消耗数量（cost holds the quantity taken from the batch）
        /// </summary>
        public List<ProductBatchCost> productBatchCostList { get; private set; }

        public ObservableCollection<ProductBatchItemViewModel> ProductBatchs
        {
            get { return productBatchs; }
            set
            {
                productBatchs = value;
                RaiseNotifyPropertyChanged("ProductBatchs");
            }
        }

        /// <summary>
        /// 需要消耗的数量
        /// </summary>
        public decimal Quantity { get { return args.Quantity; } }

        /// <summary>
        /// 已分配的数量
        /// </summary>
        public decimal SelectedQuantity
        {
            get { return ProductBatchs?.Sum(o => o.SaleQuantity.GetValueOrDefault()) ?? 0; }
        }

        /// <summary>
        /// Loads the product's in-stock batches (the repository returns them in arrival order) and
        /// takes the quantity from the earliest first, each batch giving at most its current stock.
        /// </summary>
        public void RefreshData()
        {
            var batchs = InstanceFactory.Current.GetInstance<IProductBatchRepository>().GetByProductUid(args.ProductUid) ?? Enumerable.Empty<ProductBatch>();
            decimal rest = args.Quantity;
            var items = new List<ProductBatchItemViewModel>();
            foreach (var batch in batchs)
            {
                var item = new ProductBatchItemViewModel(batch);
                decimal stock = batch.currentStock ?? batch.stock;
                decimal take = Math.Min(rest, stock);
                if (take > 0)
                {
                    item.SaleQuantity = take;
                    rest -= take;
                }
                item.RefreshAction = () => RaiseNotifyPropertyChanged("SelectedQuantity");
                items.Add(item);
            }
            ProductBatchs = new ObservableCollection<ProductBatchItemViewModel>(items);
        }

        /// <summary>
        /// Confirms the selection: one entry per batch with a quantity above 0.
        /// </summary>
        public void Sure()
        {
            productBatchCostList = (ProductBatchs ?? new ObservableCollection<ProductBatchItemViewModel>())
                .Where(o => o.SaleQuantity > 0)
                .Select(o => new ProductBatchCost { productUid = args.ProductUid, batchUid = o.Batch.uid, batchNo = o.Batch.batchNO, cost = o.SaleQuantity.Value })
                .ToList();
        }

        public IViewCommand SureCommand
        {
            get
            {
                return new ActionCommand(() =>
                {
                    if (windowService == null) return;
                    Sure();
                    windowService.CurrentWindow.DialogResult = true;
                    windowService.CloseWindow();
                });
            }
        }

        public IViewCommand BackCommand
        {
            get
            {
                return new ActionCommand(() =>
                {
                    if (windowService == null) return;
                    windowService.CurrentWindow.DialogResult = false;
                    windowService.CloseWindow();
                });
            }
        }
    }
}
