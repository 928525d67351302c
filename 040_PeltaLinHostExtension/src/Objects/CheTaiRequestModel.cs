namespace PeltaLin.HostExtension.Objects
{
    /// <summary>
    /// Names the table by its status Uid and a mark number.
    /// </summary>
    public class CheTaiRequestModel
    {
        public long TableStatusUid { get; set; }

        public string MarkNo { get; set; }
    }
}
