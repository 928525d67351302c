using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.Domain.Services.Implementations
{
    /// <summary>
    /// Collects several data-report figures over one piece of work and sends them when disposed:
    /// counts added with AddReportCount, and the milliseconds between Start and Stop of each key.
    /// Keys passed to ToLocal also have their time written to the log. Nothing is sent when
    /// disableReport is set.
    /// </summary>
    public class MultipleDataReportCounter : IDisposable
    {
        private readonly Dictionary<DataReportKey, int> counts = new Dictionary<DataReportKey, int>();
        private readonly Dictionary<DataReportKey, ulong> started = new Dictionary<DataReportKey, ulong>();
        private readonly Dictionary<DataReportKey, long> elapsed = new Dictionary<DataReportKey, long>();
        private readonly HashSet<DataReportKey> local = new HashSet<DataReportKey>();
        private readonly object syncRoot = new object();
        private bool disposed;

        public bool disableReport { get; set; }

        public void AddReportCount(DataReportKey key, int count = 1)
        {
            lock (syncRoot)
            {
                int current;
                counts.TryGetValue(key, out current);
                counts[key] = current + count;
            }
        }

        public void Start(DataReportKey[] keys)
        {
            ulong now = DataReportServicesFactory.DataReportService.SafeGetTickCount();
            lock (syncRoot)
            {
                foreach (var key in keys) started[key] = now;
            }
        }

        /// <summary>
        /// A key never started is ignored; stopping again replaces the time.
        /// </summary>
        public void Stop(DataReportKey[] keys)
        {
            ulong now = DataReportServicesFactory.DataReportService.SafeGetTickCount();
            lock (syncRoot)
            {
                foreach (var key in keys)
                {
                    ulong begin;
                    if (started.TryGetValue(key, out begin)) elapsed[key] = (long)(now - begin);
                }
            }
        }

        public void ToLocal(DataReportKey[] keys)
        {
            lock (syncRoot)
            {
                foreach (var key in keys) local.Add(key);
            }
        }

        public void Dispose()
        {
            lock (syncRoot)
            {
                if (disposed) return;
                disposed = true;
            }
            foreach (var pair in elapsed)
            {
                if (local.Contains(pair.Key)) LoggerFactory.GetLogger().InfoFormat("{0}: {1} ms", pair.Key, pair.Value);
            }
            if (disableReport) return;
            var service = DataReportServicesFactory.DataReportService;
            foreach (var pair in counts) service.ReportCounter(pair.Key, (short)pair.Value);
            foreach (var pair in elapsed) service.ReportValue(pair.Key, pair.Value);
        }
    }
}
