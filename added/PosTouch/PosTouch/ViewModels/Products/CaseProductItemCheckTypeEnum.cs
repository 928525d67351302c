namespace PosTouch.ViewModels.Products
{
    /// <summary>
    /// ProductPackViewModel.OpType, the selected tab of ProductPackView: 0 unpacks (the scanned product is a case:
    /// find its item product), 1 packs (the scanned product is an item: find the case that holds it).
    /// </summary>
    public enum CaseProductItemCheckTypeEnum
    {
        CheckItemProduct = 0,
        CheckCaseproduct = 1
    }
}
