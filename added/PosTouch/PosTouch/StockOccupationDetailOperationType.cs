namespace PosTouch
{
    /// <summary>
    /// The operation of a stock occupation row (ProductStockOccupationDetail.OperationType): 0 holds stock for
    /// an order's dishes, 1 releases it (the product module's occupation list shows 0 as 占用, 1 as 解除).
    /// </summary>
    public enum StockOccupationDetailOperationType : short
    {
        AddCookingOccupation = 0,
        ReleaseCookingOccupation = 1
    }
}
