namespace PeltaLin.HostExtension.Objects
{
    public partial class PendingOrderPayment
    {
        /// <summary>
        /// The table session the payment was taken on (stamped by the host from the order's session; carried
        /// to and from the till's record by the record conversions).
        /// </summary>
        public long TableStatusUid { get; set; }
    }
}
