using System;

namespace PeltaLin.HostExtension.Communication.Entity
{
    /// <summary>
    /// Envelope for every message; Data holds the gzipped payload.
    /// </summary>
    public partial class BaseRequest
    {
        //设备ID
        public string DeviceId;
        //是否加密，默认只是zip压缩
        public bool IsEnc;
        //请求时间UTC
        public DateTime TimestampUtc;
        //实际数据
        public byte[] Data;

    }
}
