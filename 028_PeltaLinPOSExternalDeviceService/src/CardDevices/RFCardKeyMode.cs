/*
 * Two RF card key modes; STAR_PCB reading always sets AKey.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.CardDevices
{
    /// <summary>
    /// 射频卡密钥模式。
    /// </summary>
    public enum RFCardKeyMode
    {
        AKey = 0,

        BKey = 4
    }
}
