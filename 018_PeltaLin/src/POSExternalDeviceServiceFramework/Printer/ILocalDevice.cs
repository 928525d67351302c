/*
 * Declares lookup of a locally configured device by its numeric device type.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    public interface ILocalDevice
    {
        LocalDevice GetDeviceByDeviceType(int deviceType);
    }
}
