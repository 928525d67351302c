/*
 * A read-only view of one discarded stock item, giving its product, reason, quantity and prices;
 * any of the amounts may be absent.
 */
namespace PosTouch.P
{
    public interface IDiscardInventoryItem
    {
        string Name { get; }
        string Reason { get; }
        long productUid { get; }
        decimal? quantity { get; }
        decimal? buyPrice { get; }
        decimal? sellPrice { get; }
    }
}
