/*
 * Looks up a LocalDevice from an integer device type code.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    public interface ILocalDevice
    {
        LocalDevice GetDeviceByDeviceType(int deviceType);
    }
}
