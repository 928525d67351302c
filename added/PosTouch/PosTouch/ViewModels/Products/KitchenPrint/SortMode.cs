namespace PosTouch.ViewModels.Products.KitchenPrint
{
    /// <summary>
    /// Order of the items in the wait-call / kitchen-print window; stored in SystemSettingKey.SetKitchenPrintSortMode
    /// as "0" (ByOrder) or "1" (ByCategory) by SetKitchenPrintViewModel.
    /// </summary>
    public enum SortMode
    {
        ByOrder,
        ByCategory
    }
}
