/*
 * Declares the assemble-product event and its argument bag, which carries the product, the edit
 * page type, two display flags for discard reasons and assembled-product stock, and an optional
 * new stock quantity and discard reason.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.Domain.Events
{
    public class AssembleProductModuleEvent : BaseEvent<AssembleProductModuleArgs>
    {
    }

    public class AssembleProductModuleArgs : BaseWindowOwner
    {
        public Product Product { get; set; }
        public EditPageTypeEx EditPageType { get; set; }
        public bool IsShowDiscardReasons { get; set; }
        public bool IsShowStockAssembProduct { get; set; }
        public decimal? NewStock { get; set; }
        public long? DiscardReasonUid { get; set; }
        public string DiscardReason { get; set; }

    }

}
