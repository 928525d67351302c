namespace PosTouch
{
    /// <summary>
    /// 挂单操作类型
    /// </summary>
    public enum HangOrderOperateTypeEnum
    {
        /// <summary>
        /// 挂单
        /// </summary>
        HangOrder = 0,
        /// <summary>
        /// 取单
        /// </summary>
        TakeOrder = 1,
        /// <summary>
        /// 开台
        /// </summary>
        StartUsingTable = 2
    }
}
