namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// The gaps between the values are deliberate; TableInStatusUtil maps each member to these same
    /// numbers.
    /// </summary>
    public enum TableInStatus : int
    {
        /// <summary>
        /// 正常
        /// </summary>
        Normal = 0,
        /// <summary>
        /// 已预订
        /// </summary>
        BookedUp = 10,
        /// <summary>
        /// 在座
        /// </summary>
        Ordered = 20,
        /// <summary>
        /// 已埋单
        /// </summary>
        Paid = 30,
        /// <summary>
        /// 待清台
        /// </summary>
        ToBeCleared = 50
    }
}
