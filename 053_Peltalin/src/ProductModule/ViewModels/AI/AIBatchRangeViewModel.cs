/*
 * Backs one group of AI-scanned batch items, carrying its rows, subtotal, total quantity and batch
 * id. Its remove command asks the selector's handler to drop the whole batch, identified only by
 * the group's batch id.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;

namespace PeltaLin.ProductModule.ViewModels.AI
{
    public class AIBatchRangeViewModel : Bindable
    {
        AiProductSelector aiProductSelector;
        public AIBatchRangeViewModel(AiProductSelector aiProductSelector)
        {
            this.aiProductSelector = aiProductSelector;
            RemoveCommand = new ActionCommand(Remove);
        }

        public List<AIBatchRangeItemViewModel> GroupItems { get; set; }
        public decimal GroupSubtotal { get; set; }

        public decimal GroupItemsQuantity { get; set; }
        public Guid GroupBatchId { get; set; }

        public IViewCommand RemoveCommand { get; set; }
        void Remove()
        {
            var handler = aiProductSelector?.Handler;
            // With no selector or no handler attached, removal does nothing.
            if (handler == null)
                return;
            handler.OnRemoved(aiProductSelector.FunctionEntry, ProductSelectorEntry.AiBatch, new AiProductSelectedResult { AiScanBatchId = GroupBatchId });
        }
    }
}
