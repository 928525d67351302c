namespace PeltaLin.HostExtension.DataServices
{
    /// <summary>
    /// 数据同步配置类型
    /// </summary>
    public enum HostSettingType
    {
        /// <summary>
        /// 全量
        /// </summary>
        FullSync = 0,

        /// <summary>
        /// 自助点单
        /// </summary>
        SelfServiceOrder = 1
    }
}
