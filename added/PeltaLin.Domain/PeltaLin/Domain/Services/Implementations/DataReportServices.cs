/*
 * Report items are queued in memory by the Report methods and sent in protobuf batches, both on a
 * timer and by explicit flushes on start and stop. CreateItem stamps each item with its key, local
 * time and a device header, and Upload drains the queue into serialized batches, one request per
 * batch. One lock guards both the start/stop state and the upload pass, so only one upload runs at
 * a time, and a rejected batch goes back into the queue for a later attempt.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Objects.DataReport;
using DataReportKey = PeltaLin.Domain.Objects.DataReportKey;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.TraceLog.Upload;
using ProtoBuf;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace PeltaLin.Domain.Services.Implementations
{
    /// <summary>
    /// 数据上报服务：上报项先进入内存队列，由定时器批量以protobuf上传
    /// </summary>
    public class DataReportServices : IDataReportServices
    {
        private const string ReportUrl = "https://reportapi.example" + HttpTraceUploadApi.ApiPath;
        private const int UploadInterval = 60 * 1000;
        private const int UploadTimeout = 30000;
        private const int MaxBatchSize = 500;

        /// <summary>
        /// Producers may enqueue from any thread without taking uploadLock.
        /// </summary>
        private readonly ConcurrentQueue<SimpleDataObject> queue = new ConcurrentQueue<SimpleDataObject>();
        private readonly object uploadLock = new object();
        private Timer uploadTimer;
        private volatile bool initialized;

        public void InitService(bool async = true)
        {
            lock (uploadLock)
            {
                // Repeated InitService calls return here, so only one timer is ever created per
                // start.
                if (initialized)
                {
                    return;
                }
                initialized = true;
                // The first tick comes a full interval after start, so the upload below is what
                // sends data queued before initialization.
                uploadTimer = new Timer(o => Upload(), null, UploadInterval, UploadInterval);
            }
            if (async)
            {
                Task.Run(() => Upload());
            }
            else
            {
                Upload();
            }
        }

        public void UninitService()
        {
            lock (uploadLock)
            {
                if (!initialized)
                {
                    return;
                }
                // Items reported after this point stay queued until InitService runs again.
                initialized = false;
                uploadTimer?.Dispose();
                uploadTimer = null;
            }
            // This final flush runs after the timer is disposed. If a timer-driven upload still
            // holds the lock, TryEnter fails and this call returns without sending anything.
            Upload();
        }

        public void ReportCounter(DataReportKey reportKey, short count = 1)
        {
            var item = CreateItem(reportKey);
            item.count = count;
            queue.Enqueue(item);
        }

        public void ReportValue(DataReportKey reportKey, string value)
        {
            var item = CreateItem(reportKey);
            item.stringValue = value;
            queue.Enqueue(item);
        }

        public void ReportValue(DataReportKey reportKey, long value)
        {
            var item = CreateItem(reportKey);
            item.longValue = value;
            queue.Enqueue(item);
        }

        public void ReportValue(DataReportKey reportKey, decimal value)
        {
            var item = CreateItem(reportKey);
            // Invariant culture keeps the separator a dot, so 1234.5 is sent as "1234.5" even
            // where the local culture writes "1234,5".
            item.decimalValue = value.ToString(System.Globalization.CultureInfo.InvariantCulture);
            queue.Enqueue(item);
        }

        /// <summary>
        /// The result is in milliseconds: with a Frequency of 10,000,000 and a timestamp of
        /// 25,000,000, it returns 2500.
        /// </summary>
        public ulong SafeGetTickCount()
        {
            // Environment.TickCount wraps after 24.9 days; the Stopwatch timestamp does not
            return (ulong)(System.Diagnostics.Stopwatch.GetTimestamp() * 1000 / System.Diagnostics.Stopwatch.Frequency);
        }

        /// <summary>
        /// Header values are read at the moment of reporting, not at upload time.
        /// </summary>
        private static SimpleDataObject CreateItem(DataReportKey reportKey)
        {
            return new SimpleDataObject
            {
                reportKey = (int)reportKey,
                produceTime = DateTime.Now,
                header = new CommonHeader
                {
                    deviceUid = PosClientContext.DeviceId,
                    version = PosClientContext.ApplicationVersion,
                    channel = PosClientContext.ApplicationEdition
                }
            };
        }

        /// <summary>
        /// 上传队列中的数据，上传失败的批次放回队列等待下次上传
        /// </summary>
        private void Upload()
        {
            // Upload skips rather than waits when another pass or a start/stop section holds the
            // lock, so timer callbacks never pile up.
            if (!Monitor.TryEnter(uploadLock))
            {
                return;
            }
            try
            {
                while (!queue.IsEmpty)
                {
                    var batch = new List<SimpleDataObject>();
                    SimpleDataObject item;
                    // Each batch takes at most MaxBatchSize items, so 1,200 queued items go out as
                    // requests of 500, 500 and 200.
                    while (batch.Count < MaxBatchSize && queue.TryDequeue(out item))
                    {
                        batch.Add(item);
                    }

                    byte[] detail;
                    using (var stream = new MemoryStream())
                    {
                        Serializer.Serialize(stream, new SimpleDataList { data = batch.ToArray() });
                        detail = stream.ToArray();
                    }

                    var result = this.DoDataReport(ReportUrl, null, true, detail, UploadTimeout);
                    // A null result and a non-zero errorCode are both treated as failure.
                    if (result == null || result.errorCode != 0)
                    {
                        // The failed batch is appended behind anything reported since, so ordering
                        // is not preserved. Breaking out stops the same batch from being retried
                        // at once; the next tick tries again.
                        batch.ForEach(queue.Enqueue);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("数据上报失败: " + ex.Message);
            }
            finally
            {
                Monitor.Exit(uploadLock);
            }
        }
    }
}
