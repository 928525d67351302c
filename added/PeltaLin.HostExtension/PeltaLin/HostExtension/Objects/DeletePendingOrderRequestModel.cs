namespace PeltaLin.HostExtension.Objects
{
    /// <summary>
    /// The keys of the order to delete as the sync models and the operation log read them: the
    /// order and its table session with the row versions the terminal saw, and the reason given.
    /// </summary>
    public partial class DeletePendingOrderRequestModel
    {
        public long PendingOrderUid { get; set; }

        public long TableStatusUid { get; set; }

        public long PendingOrderRowVersion { get; set; }

        public long TableStatusRowVersion { get; set; }

        public string Remark { get; set; }
    }
}
