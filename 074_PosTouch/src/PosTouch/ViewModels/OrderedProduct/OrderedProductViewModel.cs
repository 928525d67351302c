/*
 * Builds the ordered-products view for a table status group. It loads that group's pending orders
 * and keeps only those that are occupied or printed, then splits their items into batches keyed by
 * each item's batch creation time. Product records for all items are fetched in one repository
 * call, and each batch receives the records matching its own items. The quantities of all batched
 * items are summed into TotalCount.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;

namespace PosTouch.ViewModels.OrderedProduct
{
    public class OrderedProductViewModel : Bindable
    {
        private ObservableCollection<BatchViewModel> batchViewModels;

        public OrderedProductViewModel(long tableStatusGroupUid)
        {
            InitData(tableStatusGroupUid);
        }

        public void InitData(long tableStatusGroupUid)
        {
            // If the repository returns null, the null-conditional skips the filter and the method
            // returns early. BatchViewModels and TotalCount then keep their previous values, which
            // after construction are null and 0.
            var pendingExtends = InstanceFactory.Current.GetInstance<IPendingOrderRepository>().GetPendinOrderExtendByTableStatusGroupUid(tableStatusGroupUid)?
                .Where(T => T.Order != null && (T.Order.State == PendingOrderState.Occupied || T.Order.State == PendingOrderState.Printed));
            if (pendingExtends == null || pendingExtends.Count() == 0)
            {
                return;
            }
            List<long> productUids = new List<long>();
            List<IGrouping<System.DateTime, PendingOrderItem>> grouping = new List<IGrouping<System.DateTime, PendingOrderItem>>();
            foreach (var item in pendingExtends)
            {
                if (item.Items == null || item.Items.Count() == 0)
                {
                    continue;
                }
                // The product uids of all items are collected, including the two uids excluded
                // from batching on the next line. The product lookup can therefore return records
                // that no batch uses.
                productUids.AddRange(item.Items.Select(T => T.ProductUid));
                // Items are grouped separately for each pending order, so items from two orders
                // with the same batch time form two separate batches.
                var pendingItemGroup = item.Items.Where(T => T.ProductUid != 999912388869479999L && T.ProductUid != 88881238886947888L).GroupBy(T => T.OrderBatch.CreatedDateTime);
                if (pendingItemGroup == null || pendingItemGroup.Count() == 0)
                {
                    continue;
                }
                grouping.AddRange(pendingItemGroup);
            }
            var products = InstanceFactory.Current.GetInstance<IProductRepository>().GetPoductListByUids(productUids.Distinct()) ?? new List<Product>();
            decimal totalCount = 0;
            List<BatchViewModel> batchViewModels = new List<BatchViewModel>();
            foreach (var item in grouping)
            {
                var pendingProductUids = item.Select(T => T.ProductUid);
                // Only batched items are counted. For example, quantities 2 and 1.5 in one batch
                // plus 3 in another give a TotalCount of 6.5.
                totalCount += item.Sum(T => T.Quantity);
                batchViewModels.Add(new BatchViewModel(item, products.Where(T => pendingProductUids.Contains(T.uId))));
            }

            BatchViewModels = new ObservableCollection<BatchViewModel>(batchViewModels);
            TotalCount = totalCount;
        }

        public ObservableCollection<BatchViewModel> BatchViewModels
        {
            get => batchViewModels;
            set
            {
                batchViewModels = value;
                RaiseNotifyPropertyChanged("BatchViewModels");
            }
        }

        public decimal TotalCount { get; set; }
    }
}
