/*
 * Item states for a stock flow line: Normal, QuantityDifferent, Delete or Add, numbered 0 to 3.
 */
namespace PosTouch
{
    public enum StockFlowItemState
    {
        Normal,
        QuantityDifferent,
        Delete,
        Add
    }
}
