namespace PeltaLin.HostExtension.Objects
{
    /// <summary>
    /// How a held order's dishes take their stock when the host works out the stock change
    /// (InventoryLockCaculateServices.SetProductStockOccupationDetails, whose operation type becomes
    /// the stock change rows' OperationType that the stock server and the till read: 0 occupy,
    /// 1 release). SpecSuit, the online payment of a table's held order (SelfServicePayOnlineAction),
    /// occupies like every held order: against the stored order only the changed dishes are written.
    /// </summary>
    public enum ProductStockOccupateableMode : short
    {
        SpecSuit = 0
    }
}
