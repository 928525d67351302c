/*
 * Supplies device identity from PosClientContext, returning its device id and name, and always
 * reports no short device number.
 */
namespace PeltaLin.Domain
{
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Repositories;
    using PeltaLin.Infrastructure;
    using PeltaLin.Infrastructure.Device;

    public class PosClientDeviceInfoProvider : IDeviceInfoProvider
    {
        public string GetDeviceId()
        {
            return PosClientContext.DeviceId;
        }

        public string GetDeviceName()
        {
            return PosClientContext.DeviceName;
        }

        public int? GetShortDeviceNumber()
        {
            return null;
        }
    }
}
