/*
 * Collects request and response counts and byte totals for a fixed set of command numbers, grouped
 * in memory by user, device, command and action code. A timer at each 15-minute clock boundary
 * swaps out the dictionary and upserts its rows into hostinterfacemetric, at most 900 rows per
 * statement. A second timer at each 6-hour boundary deletes rows whose window started more than 32
 * days ago, 900 at a time. The single instance starts both timers in its private constructor.
 * m_metrics and m_windowStart are shared under m_lock, and interlocked flags stop overlapping runs
 * of either timer callback.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Text;
using System.Threading;
using PeltaLin.HostExtension.Common;
using PeltaLin.Persistence;

namespace PeltaLin.HostExtension.Communication
{
    /// <summary>
    /// 主分机接口统计聚合服务
    /// </summary>
    public sealed class HostInterfaceMetricsService : BaseDataService
    {
        /// <summary>
        /// 聚合窗口分钟数
        /// </summary>
        private const int WindowMinutes = 15;

        /// <summary>
        /// 批量落库大小
        /// </summary>
        private const int BatchSize = 900;

        /// <summary>
        /// 清理任务执行间隔小时数
        /// </summary>
        private const int CleanupIntervalHours = 6;

        /// <summary>
        /// 统计数据保留天数。按 32 天保留，覆盖 1/7/30 天统计可能的跨自然月情况。
        /// </summary>
        private const int DataRetentionDays = 32;

        /// <summary>
        /// 单例实例
        /// </summary>
        private static readonly HostInterfaceMetricsService s_instance = new HostInterfaceMetricsService();

        /// <summary>
        /// 内存聚合字典。Lock读写，Flush时交换。
        /// </summary>
        private Dictionary<MetricKey, MetricValue> m_metrics;

        /// <summary>
        /// 当前聚合窗口开始时间
        /// </summary>
        private DateTime m_windowStart;

        /// <summary>
        /// 聚合字典读写锁
        /// </summary>
        private readonly object m_lock = new object();

        /// <summary>
        /// Flush计时器
        /// </summary>
        private readonly Timer m_flushTimer;

        /// <summary>
        /// 清理计时器
        /// </summary>
        private readonly Timer m_cleanupTimer;

        /// <summary>
        /// 标记Flush任务是否正在执行。防止上一次落库慢导致同一桶被并发Flush。
        /// </summary>
        private int m_isFlushing;

        /// <summary>
        /// 标记清理任务是否正在执行
        /// </summary>
        private int m_isCleaning;

        /// <summary>
        /// 私有构造，初始化聚合字典和定时器
        /// </summary>
        private HostInterfaceMetricsService()
        {
            // The first window starts at the current aligned boundary; for example, starting at
            // 10:07 gives 10:00.
            m_metrics = new Dictionary<MetricKey, MetricValue>();
            m_windowStart = AlignWindow(DateTime.Now);

            // Fires first at the next boundary, then every 15 minutes. For example, at 10:07:30
            // the first flush comes 7m30s later, at 10:15.
            TimeSpan dueTime = GetDueTime(DateTime.Now);
            // The timers are held in fields of the static singleton, so they stay referenced and
            // keep firing for the life of the process.
            m_flushTimer = new Timer(FlushCallback, null, dueTime, TimeSpan.FromMinutes(WindowMinutes));

            // For example, at 10:07 the first cleanup runs at 12:00, then every six hours.
            TimeSpan cleanupDueTime = GetCleanupDueTime(DateTime.Now);
            m_cleanupTimer = new Timer(CleanupCallback, null, cleanupDueTime, TimeSpan.FromHours(CleanupIntervalHours));
        }

        /// <summary>
        /// 获取单例实例
        /// </summary>
        public static HostInterfaceMetricsService Instance
        {
            // The singleton is created in a static field initializer, so both timers start when
            // the type is initialized.
            get { return s_instance; }
        }

        /// <summary>
        /// 判断命令是否需要纳入接口统计
        /// </summary>
        /// <param name="command">交互命令号</param>
        private bool ShouldRecordMetricCommand(int command)
        {
            // Only the listed command numbers are recorded; every other command is ignored before
            // any lock is taken.
            switch (command)
            {
                case 110:
                case 120:
                case 121:
                case 130:
                case 131:
                case 140:
                case 141:
                case 150:
                case 151:
                case 160:
                case 170:
                case 200:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// 记录一次请求
        /// </summary>
        /// <param name="token">当前连接用户令牌</param>
        /// <param name="command">命令号</param>
        /// <param name="actionCode">业务动作码</param>
        /// <param name="bytes">请求流量</param>
        public void RecordRequest(AsyncUserToken token, int command, int actionCode, int bytes)
        {
            // The user and device come from the connection token, so the same command from
            // different devices is counted separately.
            if (ShouldRecordMetricCommand(command))
            {
                Record(token.UserId, token.DeviceId, command, actionCode, bytes, true);
            }
        }

        /// <summary>
        /// 记录一次响应
        /// </summary>
        /// <param name="token">当前连接用户令牌</param>
        /// <param name="command">命令号</param>
        /// <param name="actionCode">业务动作码</param>
        /// <param name="bytes">响应流量</param>
        public void RecordResponse(AsyncUserToken token, int command, int actionCode, int bytes)
        {
            if (ShouldRecordMetricCommand(command))
            {
                // Responses share the same key as requests and only fill the response counters.
                Record(token.UserId, token.DeviceId, command, actionCode, bytes, false);
            }
        }

        /// <summary>
        /// 记录请求或响应到内存聚合字典
        /// </summary>
        /// <param name="userId">用户Id</param>
        /// <param name="deviceId">被访问分机编号</param>
        /// <param name="command">命令号</param>
        /// <param name="actionCode">业务动作码</param>
        /// <param name="bytes">流量字节数</param>
        /// <param name="isRequest">是否为请求</param>
        private void Record(int userId, string deviceId, int command, int actionCode, int bytes, bool isRequest)
        {
            // The key is built outside the lock. A null or empty device id becomes "-".
            MetricKey key = new MetricKey(userId, deviceId, command, actionCode);

            lock (m_lock)
            {
                MetricValue value;
                // The first call for a key creates a zeroed entry that later calls add to.
                if (!m_metrics.TryGetValue(key, out value))
                {
                    value = new MetricValue();
                    m_metrics[key] = value;
                }

                if (isRequest)
                {
                    value.RequestCount++;
                    // The int byte count is added to a long total, so a window holds sums beyond
                    // int range.
                    value.RequestBytes += bytes;
                }
                else
                {
                    value.ResponseCount++;
                    value.ResponseBytes += bytes;
                }
            }
        }

        /// <summary>
        /// 定时器回调，按15分钟桶落库
        /// </summary>
        /// <param name="state">定时器状态对象</param>
        private void FlushCallback(object state)
        {
            // Exchange returns the previous flag. If a flush is still running, this tick is
            // skipped, and records keep accumulating in m_metrics for the next flush.
            if (Interlocked.Exchange(ref m_isFlushing, 1) == 1)
            {
                return;
            }

            Dictionary<MetricKey, MetricValue> snapshot = null;
            try
            {
                DateTime windowStart;
                DateTime windowEnd;

                // Record touches the dictionary only inside this lock, so after the swap the
                // snapshot is no longer changed and can be saved without holding the lock.
                lock (m_lock)
                {
                    windowStart = m_windowStart;
                    // Normally the end is the boundary just reached; for example, start 10:00 and
                    // a tick at 10:15:00.02 give end 10:15. A tick at 10:14:59.9 aligns to 10:00,
                    // so the end is forced to 10:15. After a skipped tick, a flush at 10:30 writes
                    // one window from 10:00 to 10:30, still labelled 15 minutes.
                    windowEnd = AlignWindow(DateTime.Now);
                    if (windowEnd <= windowStart)
                    {
                        windowEnd = windowStart.AddMinutes(WindowMinutes);
                    }

                    snapshot = m_metrics;
                    m_metrics = new Dictionary<MetricKey, MetricValue>();
                    // The next window starts exactly where this one ends, so windows are
                    // contiguous.
                    m_windowStart = windowEnd;
                }

                // With no data, nothing is written but the window has still advanced. The finally
                // block clears the flag on this return too.
                if (snapshot.Count <= 0)
                {
                    return;
                }

                // If saving throws, the swapped-out snapshot is only logged and not merged back,
                // so those counts are not written later.
                SaveMetrics(windowStart, windowEnd, snapshot);
                LoggerFactory.GetLogger().Info(string.Format("【主分机接口统计】保存完成." +
                    "WindowStart:{0:yyyy-MM-dd HH:mm:ss},WindowEnd:{1:yyyy-MM-dd HH:mm:ss},Count:{2}", windowStart, windowEnd, snapshot.Count));
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().Error("【主分机接口统计】保存统计数据失败", ex);
            }
            finally
            {
                Interlocked.Exchange(ref m_isFlushing, 0);
            }
        }

        /// <summary>
        /// 批量落库
        /// </summary>
        /// <param name="windowStart">聚合窗口开始时间</param>
        /// <param name="windowEnd">聚合窗口结束时间</param>
        /// <param name="snapshot">窗口内聚合数据快照</param>
        private void SaveMetrics(DateTime windowStart, DateTime windowEnd, Dictionary<MetricKey, MetricValue> snapshot)
        {
            // Rows are sorted by command, action code, user and device, so batches and row order
            // are stable for the same data.
            List<KeyValuePair<MetricKey, MetricValue>> items = snapshot
                .OrderBy(i => i.Key.Command)
                .ThenBy(i => i.Key.ActionCode)
                .ThenBy(i => i.Key.UserId)
                .ThenBy(i => i.Key.DeviceId)
                .ToList();

            // All batches share one connection, and each batch runs as its own statement. If a
            // later batch throws, earlier batches have already run.
            using (ConnectionWrapper connWrapper = CreateHostConn())
            {
                // For example, 2000 items give batches starting at 0, 900 and 1800, with 900, 900
                // and 200 rows.
                for (int index = 0; index < items.Count; index += BatchSize)
                {
                    List<KeyValuePair<MetricKey, MetricValue>> batchItems = items
                        .Skip(index)
                        .Take(BatchSize)
                        .ToList();

                    // Each row adds 11 parameters, so a full batch binds 9900 parameters in one
                    // statement.
                    StringBuilder sqlBuilder = new StringBuilder();
                    List<DbParameter> parameters = new List<DbParameter>();

                    sqlBuilder.Append("INSERT INTO `hostinterfacemetric` " +
                                      "(`windowStartDateTime`,`windowEndDateTime`,`windowMinutes`,`userId`,`deviceId`," +
                                      "`command`,`actionCode`,`requestCount`,`requestBytes`,`responseCount`,`responseBytes`) VALUES ");

                    for (int itemIndex = 0; itemIndex < batchItems.Count; itemIndex++)
                    {
                        if (itemIndex > 0)
                        {
                            sqlBuilder.Append(",");
                        }

                        // The suffix keeps parameter names unique within a statement; for example,
                        // batch start 900 and row 5 give "@userId900_5".
                        string suffix = index.ToString() + "_" + itemIndex.ToString();
                        KeyValuePair<MetricKey, MetricValue> item = batchItems[itemIndex];
                        MetricKey key = item.Key;
                        MetricValue metric = item.Value;

                        sqlBuilder.Append("(@windowStartDateTime").Append(suffix)
                            .Append(",@windowEndDateTime").Append(suffix)
                            .Append(",@windowMinutes").Append(suffix)
                            .Append(",@userId").Append(suffix)
                            .Append(",@deviceId").Append(suffix)
                            .Append(",@command").Append(suffix)
                            .Append(",@actionCode").Append(suffix)
                            .Append(",@requestCount").Append(suffix)
                            .Append(",@requestBytes").Append(suffix)
                            .Append(",@responseCount").Append(suffix)
                            .Append(",@responseBytes").Append(suffix)
                            .Append(")");

                        parameters.Add(CreateHostDbParameter("@windowStartDateTime" + suffix, windowStart, false));
                        parameters.Add(CreateHostDbParameter("@windowEndDateTime" + suffix, windowEnd, false));
                        parameters.Add(CreateHostDbParameter("@windowMinutes" + suffix, WindowMinutes, false));
                        parameters.Add(CreateHostDbParameter("@userId" + suffix, key.UserId, false));
                        parameters.Add(CreateHostDbParameter("@deviceId" + suffix, key.DeviceId));
                        parameters.Add(CreateHostDbParameter("@command" + suffix, key.Command, false));
                        parameters.Add(CreateHostDbParameter("@actionCode" + suffix, key.ActionCode, false));
                        parameters.Add(CreateHostDbParameter("@requestCount" + suffix, metric.RequestCount, false));
                        parameters.Add(CreateHostDbParameter("@requestBytes" + suffix, metric.RequestBytes, false));
                        parameters.Add(CreateHostDbParameter("@responseCount" + suffix, metric.ResponseCount, false));
                        parameters.Add(CreateHostDbParameter("@responseBytes" + suffix, metric.ResponseBytes, false));
                    }

                    // When a row collides with a unique key defined on the table, counts and bytes
                    // are added to the stored totals and windowEndDateTime is replaced, so
                    // repeated flushes of one window sum instead of failing.
                    sqlBuilder.Append(" ON DUPLICATE KEY UPDATE ");
                    sqlBuilder.Append("`requestCount`=`requestCount`+VALUES(`requestCount`),");
                    sqlBuilder.Append("`requestBytes`=`requestBytes`+VALUES(`requestBytes`),");
                    sqlBuilder.Append("`responseCount`=`responseCount`+VALUES(`responseCount`),");
                    sqlBuilder.Append("`responseBytes`=`responseBytes`+VALUES(`responseBytes`),");
                    sqlBuilder.Append("`windowEndDateTime`=VALUES(`windowEndDateTime`),");
                    sqlBuilder.Append("`updatedDateTime`=VALUES(`updatedDateTime`)");

                    // One statement per batch: a multi-row VALUES list followed by the upsert
                    // clause.
                    connWrapper.ExecuteNonQuery(sqlBuilder.ToString(), parameters.ToArray());
                }
            }
        }

        /// <summary>
        /// 定时清理回调，删除超保留期的旧数据
        /// </summary>
        /// <param name="state">定时器状态对象</param>
        private void CleanupCallback(object state)
        {
            // Same guard as the flush: a cleanup that overruns six hours causes the next tick to
            // be skipped.
            if (Interlocked.Exchange(ref m_isCleaning, 1) == 1)
            {
                return;
            }

            try
            {
                CleanupExpiredMetrics();
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().Error("【主分机接口统计】清理过期统计数据失败", ex);
            }
            finally
            {
                Interlocked.Exchange(ref m_isCleaning, 0);
            }
        }

        /// <summary>
        /// 分批删除超保留期的统计数据
        /// </summary>
        private void CleanupExpiredMetrics()
        {
            // The cutoff is relative to the run time. For example, a run at 12:00 deletes windows
            // that started before 12:00 thirty-two days earlier.
            DateTime cutoff = DateTime.Now.AddDays(-DataRetentionDays);
            int totalDeleted = 0;

            using (ConnectionWrapper connWrapper = CreateHostConn())
            {
                // Each DELETE removes at most 900 rows. The loop stops only when one removes
                // nothing, so a large backlog is cleared in one run.
                while (true)
                {
                    int affectedRows = connWrapper.ExecuteNonQuery(
                        "DELETE FROM `hostinterfacemetric` WHERE `windowStartDateTime` < @cutoff LIMIT " + BatchSize,
                        new DbParameter[] { CreateHostDbParameter("@cutoff", cutoff, false) });

                    if (affectedRows <= 0)
                    {
                        break;
                    }

                    // The running total is used only for the log message below.
                    totalDeleted += affectedRows;
                }
            }

            // Logged only when every batch succeeds. An exception skips this line, and
            // CleanupCallback logs the error instead.
            LoggerFactory.GetLogger().Info(string.Format(
                "【主分机接口统计】清理过期数据完成." +
                "窗口开始时间早于:{0:yyyy-MM-dd HH:mm:ss},共删除:{1}条", cutoff, totalDeleted));
        }

        /// <summary>
        /// 将任意时间点对齐到15分钟窗口
        /// </summary>
        /// <param name="time">时间</param>
        private static DateTime AlignWindow(DateTime time)
        {
            // Integer division rounds the minute down to a multiple of 15; for example, 37 / 15 =
            // 2, so minute 30. Seconds and fractions are dropped and Kind is kept.
            int minute = time.Minute / WindowMinutes * WindowMinutes;
            return new DateTime(time.Year, time.Month, time.Day, time.Hour, minute, 0, time.Kind);
        }

        /// <summary>
        /// 计算下一次15分钟桶的延迟时间
        /// </summary>
        /// <param name="now">当前时间</param>
        private static TimeSpan GetDueTime(DateTime now)
        {
            // Exactly on a boundary, for example 10:15:00.000, the next boundary is 10:30, so the
            // delay is a full 15 minutes.
            DateTime next = AlignWindow(now).AddMinutes(WindowMinutes);
            TimeSpan dueTime = next - now;
            // next is always later than now, so this is a guard that returns a full interval.
            if (dueTime <= TimeSpan.Zero)
            {
                return TimeSpan.FromMinutes(WindowMinutes);
            }

            return dueTime;
        }

        /// <summary>
        /// 计算下一次6小时任务的延迟时间
        /// </summary>
        /// <param name="now">当前时间</param>
        private static TimeSpan GetCleanupDueTime(DateTime now)
        {
            // Six-hour slots count from midnight. For example, hour 13 gives (13 / 6 + 1) * 6 =
            // 18, so 18:00. Hour 23 gives 24, which is the following midnight.
            DateTime next = now.Date.AddHours((now.Hour / CleanupIntervalHours + 1) * CleanupIntervalHours);
            TimeSpan dueTime = next - now;
            // As with GetDueTime, a guard that falls back to a full six-hour interval.
            if (dueTime <= TimeSpan.Zero)
            {
                return TimeSpan.FromHours(CleanupIntervalHours);
            }

            return dueTime;
        }

        /// <summary>
        /// 聚合维度键
        /// </summary>
        private sealed class MetricKey : IEquatable<MetricKey>
        {
            /// <summary>
            /// 用户Id
            /// </summary>
            public readonly int UserId;

            /// <summary>
            /// 被访问的分机编号
            /// </summary>
            public readonly string DeviceId;

            /// <summary>
            /// 命令号
            /// </summary>
            public readonly int Command;

            /// <summary>
            /// 业务动作码
            /// </summary>
            public readonly int ActionCode;

            /// <summary>
            /// 构造函数
            /// </summary>
            /// <param name="userId">用户Id</param>
            /// <param name="deviceId">访问方分机编号（源头分机）</param>
            /// <param name="command">命令号</param>
            /// <param name="actionCode">业务动作码</param>
            public MetricKey(int userId, string deviceId, int command, int actionCode)
            {
                UserId = userId;
                // Mapping null and "" to "-" merges them into one group and keeps DeviceId
                // non-null for GetHashCode and the insert.
                DeviceId = string.IsNullOrEmpty(deviceId) ? "-" : deviceId;
                Command = command;
                ActionCode = actionCode;
            }

            /// <summary>
            /// 比较是否相等（用于字典Key匹配）
            /// </summary>
            /// <param name="other">另一个MetricKey</param>
            public bool Equals(MetricKey other)
            {
                // Device ids are compared ordinally, so ids that differ only in case are separate
                // groups.
                return other != null &&
                    UserId == other.UserId &&
                    Command == other.Command &&
                    ActionCode == other.ActionCode &&
                    string.Equals(DeviceId, other.DeviceId, StringComparison.Ordinal);
            }

            /// <summary>
            /// 重写Equals
            /// </summary>
            public override bool Equals(object obj)
            {
                // Any object that is not a MetricKey becomes null and compares unequal.
                return Equals(obj as MetricKey);
            }

            /// <summary>
            /// 重写GetHashCode（UserId*397异或Command*397异或ActionCode*397异或DeviceId哈希）
            /// </summary>
            public override int GetHashCode()
            {
                // Multiplication binds tighter than ^, so each step is (hash * 397) ^ next field.
                // Overflow wraps in the default unchecked context.
                int hash = UserId;
                hash = hash * 397 ^ Command;
                hash = hash * 397 ^ ActionCode;
                // DeviceId cannot be null here because the constructor replaces null with "-".
                hash = hash * 397 ^ DeviceId.GetHashCode();
                return hash;
            }
        }

        /// <summary>
        /// 聚合数值
        /// </summary>
        private sealed class MetricValue
        {
            /// <summary>
            /// 请求次数
            /// </summary>
            public long RequestCount;

            /// <summary>
            /// 请求流量（字节）
            /// </summary>
            public long RequestBytes;

            /// <summary>
            /// 响应次数
            /// </summary>
            public long ResponseCount;

            /// <summary>
            /// 响应流量（字节）
            /// </summary>
            public long ResponseBytes;
        }
    }
}
