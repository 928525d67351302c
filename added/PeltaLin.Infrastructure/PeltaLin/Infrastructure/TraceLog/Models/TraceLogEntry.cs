using System;
using System.Collections.Generic;
using PeltaLin.Infrastructure.AppInfo;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Device;
using PeltaLin.Infrastructure.Identity;
using PeltaLin.Infrastructure.TraceLog.Services;

namespace PeltaLin.Infrastructure.TraceLog.Models
{
    /// <summary>
    /// One trace log record. A new entry takes a fresh UId, the creation time, and the current
    /// account, device and app version.
    /// </summary>
    public class TraceLogEntry : IDisposable
    {
        public TraceLogEntry()
        {
            UId = UIdGenerator.CreateNew();
            CreatedAt = DateTimeOffset.Now;
            EventTime = CreatedAt;
            BizFields = new Dictionary<string, object>();
            LocalFields = new Dictionary<string, object>();
            try
            {
                var identity = IdentityManagerFactory.Default.Provider;
                Account = identity?.GetCurrentAccount();
                UserId = identity?.GetCurrentUserId();
                DeviceId = DeviceInfoManagerFactory.Default.GetDeviceId();
                DeviceName = DeviceInfoManagerFactory.Default.GetDeviceName();
                Version = AppInfoManager.GetVersion();
            }
            catch
            {
                // An entry is still built when the identity, device or app info is not set up.
            }
        }

        public long UId { get; set; }

        public string Account { get; set; }

        public string UserId { get; set; }

        public string DeviceId { get; set; }

        public string DeviceName { get; set; }

        public string Version { get; set; }

        public string TraceId { get; set; }

        public TraceEvent Event { get; set; }

        public TraceSubEvent? SubEvent { get; set; }

        public DateTimeOffset EventTime { get; set; }

        public string Message { get; set; }

        public bool Uploaded { get; set; }

        public int FailCount { get; set; }

        public bool UploadForbidden { get; set; }

        public DateTimeOffset CreatedAt { get; set; }

        /// <summary>
        /// Business fields; they are uploaded.
        /// </summary>
        public Dictionary<string, object> BizFields { get; private set; }

        /// <summary>
        /// Fields kept on this device only.
        /// </summary>
        public Dictionary<string, object> LocalFields { get; private set; }

        /// <summary>
        /// Records the elapsed milliseconds under the "cost" business field.
        /// </summary>
        public void SetCost(ulong cost)
        {
            BizFields["cost"] = cost;
        }

        private TraceCostRecorder costRecorder;
        private bool disposed;

        /// <summary>
        /// Starts timing this entry; the time is recorded as its cost when the recorder stops or
        /// the entry is disposed.
        /// </summary>
        public TraceCostRecorder StartCostRecorder()
        {
            costRecorder = new TraceCostRecorder(this);
            costRecorder.Start();
            return costRecorder;
        }

        /// <summary>
        /// Ends the entry opened with a using block: stops a running cost recorder and writes the
        /// entry through TraceLogger.Current, once.
        /// </summary>
        public void Dispose()
        {
            if (disposed)
            {
                return;
            }
            disposed = true;
            costRecorder?.Stop();
            TraceLogger.Current?.Log(this);
        }
    }
}
