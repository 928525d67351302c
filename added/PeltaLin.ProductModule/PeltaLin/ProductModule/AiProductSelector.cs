using System;
using System.Collections.ObjectModel;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.ProductModule.ViewModels.AI;

namespace PeltaLin.ProductModule
{
    /// <summary>
    /// The selector of the AI scan view: the products of the cart grouped by the AI scan batch
    /// that added them, each batch removable as a whole.
    /// </summary>
    public class AiProductSelector : ProductSelector
    {
        public AiProductSelector()
        {
            BatchRanges = new ObservableCollection<AIBatchRangeViewModel>();
        }

        public ObservableCollection<AIBatchRangeViewModel> BatchRanges { get; private set; }

        /// <summary>
        /// Rebuilds the batch groups from the cart's items that carry a scan batch.
        /// </summary>
        public void RefreshRange(V_Ticket shoppingcart)
        {
            var ranges = (shoppingcart?.Items ?? Enumerable.Empty<V_TicketItem>())
                .Where(o => o.ScanBatch != Guid.Empty)
                .GroupBy(o => o.ScanBatch)
                .Select(g => new AIBatchRangeViewModel(this)
                {
                    GroupBatchId = g.Key,
                    GroupItems = g.Select(o => new AIBatchRangeItemViewModel
                    {
                        ProductUid = o.ProductUId,
                        ProductName = o.ProductName ?? o.Name,
                        Quantity = o.Quantity
                    }).ToList(),
                    GroupItemsQuantity = g.Sum(o => o.Quantity),
                    GroupSubtotal = g.Sum(o => o.Subtotal)
                })
                .ToList();

            BatchRanges = new ObservableCollection<AIBatchRangeViewModel>(ranges);
            RaiseNotifyPropertyChanged("BatchRanges");
        }
    }
}
