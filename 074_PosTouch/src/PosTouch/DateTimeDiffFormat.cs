namespace PosTouch
{
    /// <summary>
    /// TimeDiff的返回格式
    /// </summary>
    public enum DateTimeDiffFormat
    {
        /// <summary>
        /// 转为年月
        /// </summary>
        yymm,
        /// <summary>
        /// 转为年（浮点数）
        /// </summary>
        yy,
        /// <summary>
        /// 转为月
        /// </summary>
        mm,
        /// <summary>
        /// 转为天
        /// </summary>
        dd
    }
}
