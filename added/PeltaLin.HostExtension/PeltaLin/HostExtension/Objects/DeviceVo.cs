using System;

namespace PeltaLin.HostExtension.Objects
{
    /// <summary>
    /// A device connected to this host, as the device-state query reports it.
    /// </summary>
    public class DeviceVo
    {
        public int UserId { get; set; }

        public string DeviceUid { get; set; }

        public bool IsHost { get; set; }

        public DateTime LoginDatetime { get; set; }
    }
}
