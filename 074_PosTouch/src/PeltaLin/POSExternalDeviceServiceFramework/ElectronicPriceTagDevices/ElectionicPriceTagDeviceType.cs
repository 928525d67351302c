/*
 * Selects the electronic price tag device kind; None is zero, the enum default.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.ElectronicPriceTagDevices
{
    public enum ElectionicPriceTagDeviceType
    {
        None = 0,
        /// <summary>
        /// 瀚示牌
        /// </summary>
        HanShowElectionicPriceTagDevice = 1
    }


}
