namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// One delivery cancel reason as returned by the platform.
    /// </summary>
    public class CancelReasonsItem
    {
        /// <summary>
        /// 原因Id
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 原因名称
        /// </summary>
        public string Reason { get; set; }
    }
}
