namespace PeltaLin.POSExternalDeviceServiceFramework.ElectronicPriceTagDevices
{
    /// <summary>
    /// 电子价签类型。
    /// </summary>
    public enum ElectionicPriceTagDeviceType
    {
        /// <summary>
        /// None is 0, the default when no price tag device is set.
        /// </summary>
        None=0,

        /// <summary>
        /// 汉朔电子价签设备。
        /// </summary>
        HanShowElectionicPriceTagDevice=1,
    }
}
