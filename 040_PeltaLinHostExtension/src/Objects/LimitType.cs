namespace PeltaLin.HostExtension.Objects
{
    /// <summary>
    /// 限流类型
    /// </summary>
    public enum LimitType
    {
        /// <summary>
        /// 方法
        /// </summary>
        Method = 0,

        /// <summary>
        /// 用户
        /// </summary>
        User = 1,

        /// <summary>
        /// 设备
        /// </summary>
        Device = 2,

        /// <summary>
        /// Ip
        /// </summary>
        Ip = 3
    }
}
