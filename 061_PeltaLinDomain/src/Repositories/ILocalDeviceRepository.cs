/*
 * Reads a local device by its string id and saves a device.
 */
using System;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface ILocalDeviceRepository
    {
        LocalDevice GetDeviceById(String deviceId);

        bool SaveDevice(LocalDevice device);
    }
}
