/*
 * Keys for the settings dictionary that DownloadProducts receives, with None as the zero default.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.ElectronicPriceTagDevices
{
    public enum ElectronicPriceTagDeviceSettingKey
    {
        None = 0,
        URL = 1,
        HanShowStoreCode = 2,
        HanShowCustomerStoreCode = 3,
        DeviceType = 4
    }
}
