/*
 * Plain data row holding one product's identifier, name and quantity within a batch.
 */
namespace PeltaLin.ProductModule.ViewModels.AI
{
    public class AIBatchRangeItemViewModel
    {
        public long ProductUid { get; set; }
        public string ProductName { get; set; }
        public decimal Quantity { get; set; }
    }
}
