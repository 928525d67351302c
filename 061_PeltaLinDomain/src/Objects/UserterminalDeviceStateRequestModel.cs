/*
 * Request that reports the connection state of terminal devices as a list of log items. Each item
 * gives a state, device uid, type, description, IP, report version and an optional cashier uid of
 * the reporter.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;
using PeltaLin.Infrastructure.Extensions;
namespace PeltaLin.Domain.Objects
{
    public class UserterminalDeviceStateRequestModel:BaseApiModel
    {
        public List<LogItem> logs { get; set; }

    }
    public class LogItem
    {
        public int connectState { get; set; }
        public string deviceUid { get; set; }
        public int deviceType { get; set; }
        public string deviceDesc { get; set; }
        public string deviceIp { get; set; }
        public long reportVersion { get; set; }
        public long? reportDeviceCahiserUid { get; set; }
    }
}
