namespace PeltaLin.POSExternalDeviceServiceFramework.ElectronicPriceTagDevices
{
    /// <summary>
    /// 设置键值对中的键。
    /// </summary>
    public enum ElectronicPriceTagDeviceSettingKey
    {
        /// <summary>
        /// 未知键值。
        /// </summary>
        None,

        /// <summary>
        /// 平台入口的URL。
        /// </summary>
        URL,

        /// <summary>
        /// 汉朔商家编码。
        /// </summary>
        HanShowStoreCode,

        /// <summary>
        /// 汉朔终端编码。
        /// </summary>
        HanShowCustomerStoreCode,

        /// <summary>
        /// 设备类型
        /// </summary>
        DeviceType,
    }
}
