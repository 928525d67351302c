/*
 * Backs the dialog for entering how much of each stock-flow batch of one product arrived. The
 * constructor loads the batches for obj.stockFlowId and converts the stored amounts into the
 * selected unit. It prefills each row from any earlier entry in obj.productBatchArrivals and sums
 * a total, and after that the rows call RefreshTotalStock whenever a quantity changes. The view
 * assigns windowService once it has loaded. SureCommand or BackCommand then closes the window with
 * DialogResult true or false, and ModuleMain uses that to decide what to copy back.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Objects.ProductArrival;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit.Controls;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace PeltaLin.ProductBatchModule.ViewModels
{
    public class ProductBatchArrivalViewModel : Bindable
    {
        private ObservableCollection<BatchArrivalItemViewModel> productBatchs;
        /// <summary>
        /// The divisor for the selected unit; it stays 1 when no unit is given or no exchange
        /// record is found.
        /// </summary>
        private decimal ExchangeQuantity;

        private decimal totalStock;

        public INavigationWindowService windowService { get; set; }

        public ProductBatchArrivalViewModel(Domain.Events.ProductBatchModuleArgs obj)
        {
            long productUid = obj.ProductUid;
            Dictionary<string, decimal[]> inBatchs = obj.productBatchArrivals;
            List<StockFlowItemBatch> batchs = ObjectsContainer.GetObject<IProductArrivalRepository>().GetStockFlowItemBatchs(obj.stockFlowId, new[] { productUid });
            var batchModels = new List<BatchArrivalItemViewModel>();
            decimal TotalCount = 0;
            totalStock = 0;
            ExchangeQuantity = 1;
            if (obj.ProductUnitUid != null)
            {
                var productUnitExchange = InstanceFactory.Current.GetInstance<IProductUnitExchangeRepository>().GetProductUnitExchange(productUid, obj.ProductUnitUid.Value);
                if (productUnitExchange != null)
                    ExchangeQuantity = productUnitExchange.ExchangeQuantity;
            }

            if (inBatchs == null)
            {
                inBatchs = new Dictionary<string, decimal[]>();
            }
            foreach (var item in batchs)
            {
                BatchArrivalItemViewModel vm = new BatchArrivalItemViewModel();
                vm.BatchNo = item.batchNO;
                vm.ProductionDate = item.productionDate;
                vm.ExpiryDate = item.expiryDate;
                // Stored amounts are divided into the selected unit: for example, updateStock 24
                // with ExchangeQuantity 12 gives UpdateStock 2.
                vm.UpdateStock = item.updateStock / ExchangeQuantity;
                vm.OrgGiftQuantity = item.giftQuantity.GetValueOrDefault() / ExchangeQuantity;
                // A batch found in the earlier entry keeps its entered values from indexes 0 and
                // 1; otherwise the full stock and gift amounts are proposed.
                vm.Quantity = inBatchs.ContainsKey(item.batchNO) ? inBatchs[item.batchNO][0] : vm.UpdateStock;
                vm.GiftQuantity = inBatchs.ContainsKey(item.batchNO) ? inBatchs[item.batchNO][1] : vm.OrgGiftQuantity;
                TotalCount++;
                // The total is summed by hand because RefreshTotalStock is attached only on the
                // next line, so the setters above fire no callback yet.
                totalStock += vm.Quantity + vm.GiftQuantity;
                vm.RefreshTotalStock = RefreshTotalStock;
                batchModels.Add(vm);
            }
            // IsEnabled and TotalCount raise no change notification, so later changes would not
            // reach the view; they are set only here.
            this.IsEnabled = obj.isEditProductBatchArrivals;
            this.ProductBatchs = new ObservableCollection<BatchArrivalItemViewModel>(batchModels);
            this.TotalCount = TotalCount;
            this.TotalStock = totalStock;
            var product = ObjectsContainer.GetObject<IProductRepository>().GetProductByUId(productUid);
            ProductName = product?.name;
        }
        public ObservableCollection<BatchArrivalItemViewModel> ProductBatchs
        {
            get
            {
                return productBatchs;
            }
            set
            {
                productBatchs = value;
                RaiseNotifyPropertyChanged("ProductBatchs");
            }
        }
        public decimal TotalCount
        {
            get;set;
        }

        public decimal TotalStock
        {
            get
            {
                return totalStock;
            }
            set
            {
                totalStock = value;
                RaiseNotifyPropertyChanged("TotalStock");
            }
        }

        public string ProductName
        {
            get; set;
        }

        public bool IsEnabled
        {
            get;set;
        }

        internal void RefreshTotalStock()
        {
            // The total is recomputed from every row rather than adjusted by the change: rows with
            // 2+1 and 3+0 give 6.
            TotalStock = ProductBatchs.Sum(T => T.Quantity) + ProductBatchs.Sum(T => T.GiftQuantity);
        }

        public IViewCommand BackCommand
        {
            get
            {
                // Each get builds a new command. Before the view has loaded, windowService is null
                // and both commands do nothing.
                return new ActionCommand(obj =>
                {
                    if (windowService != null)
                    {
                        // The rows are cleared, and DialogResult false makes ModuleMain set
                        // productBatchArrivals to null.
                        ProductBatchs = null;
                        windowService.CurrentWindow.DialogResult = false;
                        windowService.CloseWindow();
                    }
                });
            }
        }

        public IViewCommand SureCommand
        {
            get
            {
                return new ActionCommand(() =>
                {
                    if (windowService == null) return;
                    var caption = "提示".Localize("PeltaLin.ProductBatchModule");
                    foreach (var batch in ProductBatchs)
                    {
                        // Each entry must lie between 0 and that row's own limit: with UpdateStock
                        // 5, an entry of 6 is rejected. The first bad row shows a message and
                        // returns, so the window stays open.
                        if (batch.Quantity < 0 || batch.Quantity > batch.UpdateStock)
                        {
                            windowService.ShowMessageBox(string.Format("批次号{0}：数量输入有误，请确认！".Localize(), batch.BatchNo), caption, MessageBoxButton.OK);
                            return;
                        }
                        if (batch.GiftQuantity < 0 || batch.GiftQuantity > batch.OrgGiftQuantity)
                        {
                            windowService.ShowMessageBox(string.Format("批次号{0}：赠品数量输入有误，请确认！".Localize(), batch.BatchNo), caption, MessageBoxButton.OK);
                            return;
                        }
                    }
                    windowService.CurrentWindow.DialogResult = true;
                    windowService.CloseWindow();
                });
            }
        }
    }
}
