namespace PeltaLin.POSExternalDeviceServiceFramework.PayDevices
{
    /// <summary>
    /// 刷卡模式。
    /// </summary>
    public enum PayDeviceEntryType
    {
        /// <summary>
        /// Values 0 to 2, one per card source.
        /// </summary>
        UnionPay=0,

        PrepaidCard =1,

        ControllingCompanyPrepaidCard =2,

        BCCard = 3,
        BCUnionPayQRCode = 4,
        BCDigitalRMB = 5,
        BCO2O = 6,

        /// <summary>
        /// 收银员在设备上手工操作
        /// </summary>
        Manual = 7,
        // Members the ticket module (063) names.
        None = 27001,
        挥卡 = 27002,
    }
}
