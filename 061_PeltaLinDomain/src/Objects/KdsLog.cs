/*
 * Log entry for one KDS send, with begin, sent and end times, a numeric state, and the device
 * name, content and IP.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    public class KdsLog
    {
        public DateTime BeginTime { get; set; }

        public DateTime SentTime { get; set; }

        public DateTime EndTime { get; set; }

        public int State { get; set; }

        public string KdsDeviceName { get; set; }

        public string KdsContent { get; set; }

        public string KdsIp { get; set; }
    }
}
