/*
 * Looks up and saves the peripheral devices registered on this machine, keyed by DeviceId, through
 * PosDbRows.
 */
using System;
using System.Data.SQLite;
using System.Linq;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories.Implementations
{
    /// <summary>本机登记的周边设备 (table LocalDevice: DeviceId, SafeKey, Ip, Port, DeviceType).</summary>
    public class LocalDeviceRepository : ILocalDeviceRepository
    {
        public LocalDevice GetDeviceById(String deviceId)
        {
            // Returns null when no device has that id.
            return PosDbRows.Query<LocalDevice>("SELECT * FROM LocalDevice WHERE DeviceId = @DeviceId", new SQLiteParameter("@DeviceId", deviceId)).FirstOrDefault();
        }

        /// <summary>Saves the device, replacing the row of the same DeviceId.</summary>
        public bool SaveDevice(LocalDevice device)
        {
            if (device == null || string.IsNullOrEmpty(device.DeviceId))
            {
                return false;
            }
            // The old row is deleted first so each DeviceId keeps one row. The insert runs only
            // when the delete call reports success.
            return PosDbRows.Execute("DELETE FROM LocalDevice WHERE DeviceId = @DeviceId", new SQLiteParameter("@DeviceId", device.DeviceId))
                && PosDbRows.Insert("LocalDevice", device);
        }
    }
}
