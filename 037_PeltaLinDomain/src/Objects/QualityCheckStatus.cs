namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Stored as numbers, with 0 meaning not yet checked.
    /// </summary>
    public enum QualityCheckStatus
    {
        /// <summary>
        /// 未质检
        /// </summary>
        NotCheck = 0,
        /// <summary>
        /// 合格
        /// </summary>
        Qualified = 1,
        /// <summary>
        /// 不合格
        /// </summary>
        Unqualified = 2
    }
}
