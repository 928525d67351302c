/*
 * Loads a LocalDevice by string id and saves one, reporting success.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface ILocalDeviceRepository
    {
        LocalDevice GetDeviceById(string deviceId);

        bool SaveDevice(LocalDevice device);
    }
}
