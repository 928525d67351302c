namespace PeltaLin.HostExtension
{
    /// <summary>
    /// State of a stock occupation detail (productStockOccupationDetail.state): a new local
    /// occupation not yet uploaded to the server (uploaded ones are marked 1, see the Domain's
    /// ProductStockOccupationService).
    /// </summary>
    public enum ProductStockOccupationDetailState : short
    {
        Normal = 0
    }
}
