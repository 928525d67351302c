/*
 * Reads a number from a card using the given settings, with any error text in msg.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.CardDevices
{
    public interface ICardDevice
    {
        string ReadNumber(out string msg, CardDeviceSetting setting);
    }
}
