namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Default is 0, so an unset type counts as a normal parked order rather than a temporary one.
    /// </summary>
    public enum HangOrderType
    {
        /// <summary>
        /// 默认
        /// </summary>
        Default = 0,
        /// <summary>
        /// 临时
        /// </summary>
        Temporary = 1
    }
}
