namespace PeltaLin.HostExtension.Objects
{
    public partial class QueryPendingOrderRequestModel
    {
        /// <summary>
        /// The table session whose order is asked for.
        /// </summary>
        public long TableStatusUid { get; set; }
    }
}
