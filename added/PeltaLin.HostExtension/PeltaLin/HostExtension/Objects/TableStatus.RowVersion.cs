namespace PeltaLin.HostExtension.Objects
{
    public partial class TableStatus
    {
        /// <summary>
        /// The version of the table session the till read (the table lock of the coupon-and-normal order
        /// compares it; HostTableStatusConversions carries it from the till's record).
        /// </summary>
        public long RowVersion { get; set; }

        /// <summary>
        /// The device that last changed the session (stamped by the host from the request's device).
        /// </summary>
        public string UpdatedBy { get; set; }
    }
}
