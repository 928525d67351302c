namespace PeltaLin.HostExtension.Objects
{
    /// <summary>
    /// Names the table by its status Uid and a mark number.
    /// </summary>
    public class CheTaiRequestModel
    {
        public long TableStatusUid { get; set; }

        public string MarkNo { get; set; }

        /// <summary>The row version of the table status the till cleared (the host checks it is still current).</summary>
        public long TableStatusRowVersion { get; set; }
    }
}
