namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Normal is 0, so a handler whose Mode was never set behaves as Normal.
    /// </summary>
    public enum HangOrderOperateMode
    {
        Normal = 0,
        /// <summary>
        /// TakeOrder and Append match the IHangOrderHandler methods of the same names.
        /// </summary>
        TakeOrder = 1,
        Append = 2,
        /// <summary>
        /// 暂时只用于 “可开房” 功能模式
        /// </summary>
        HangorderByStartedTable = 3,
        // the mode of a handler no hang-order event has set yet (HangOrderHandler)
        None = 4,
    }
}
