namespace PeltaLin.HostExtension.Objects
{
    /// <summary>
    /// The held-order request's stock lock flag, as the other table requests carry it (BaseRequestModel,
    /// TableRowModel): set when the order's dishes hold their stock on the host (the linked-table cancel check
    /// sets it from the stock lock setting).
    /// </summary>
    public partial class AddPendingOrderRequestModel
    {
        public bool IsUseInventoryLock { get; set; }
    }
}
