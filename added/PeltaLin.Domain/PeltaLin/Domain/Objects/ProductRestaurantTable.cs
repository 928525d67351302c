namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// A product linked to a restaurant table (synced as SyncProductRestaurantTable, "商品关联桌台").
    /// IRestaurantTableRepository hands these out; no part reads a member.
    /// </summary>
    public class ProductRestaurantTable
    {
    }
}
