/*
 * Receives notify messages that announce sync data packages, stores the packages through
 * ISyncPackageRepository, and downloads them one at a time on a background task. Process saves the
 * packages and calls TryStart, and the one-shot timer also calls TryStart when it fires. TryStart
 * lets only one download loop run across all instances and keeps asking the repository for the
 * next package until none is returned. After each attempt it writes the outcome, time and retry
 * count back. Packages already tried wait 15 seconds per earlier attempt; if one is not due yet,
 * the loop reschedules the timer and stops.
 */
using cn.dalrerio.peltalin.sync;
using Newtonsoft.Json;
using PeltaLin.Core;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;
using FenlaTra.Entity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 更新数据包 订阅者
    /// </summary>
    public class SyncPackageNotifySubscriber : INotifySubscriber
    {
        /// <summary>
        /// 重试间隔毫秒数
        /// </summary>
        private const int RetryTimeout = 15000;
        /// <summary>
        /// Repository for the package queue; package reads, writes and state updates go through it.
        /// </summary>
        private readonly ISyncPackageRepository ruleRepository;
        /// <summary>
        /// One-shot timer created with no due time; only Start arms it, and its period is infinite.
        /// </summary>
        private readonly Timer timer;
        private DateTime lastClearDate = DateTime.MinValue;
        /// <summary>
        /// True until the packages queued at the first run have all been attempted; while it is
        /// true, retry delays are ignored so that backlog is worked through at once.
        /// </summary>
        private bool startCheck = true;


        /// <summary>
        /// Static, so the guard covers every instance of the subscriber, not just this one.
        /// </summary>
        static bool isRunning = false;
        static readonly object asyncState = new object();
        public SyncPackageNotifySubscriber()
        {
            ruleRepository = InstanceFactory.Current.GetInstance<ISyncPackageRepository>();
            timer = new Timer(OnMonitor);
            // Arms the timer for five minutes only if the repository already returns a package at
            // construction.
            Start(TimeSpan.FromMinutes(5));
        }

        private void OnMonitor(object state)
        {
            TryStart();
        }

        private void Start(TimeSpan time)
        {

            var package = ruleRepository.GetNextPackage();
            if (package != null)
            {
                // Fires once after the given delay; calling Change again replaces any earlier
                // schedule.
                timer.Change((int)time.TotalMilliseconds, Timeout.Infinite);
            }

        }

        /// <summary>
        /// 消息类型
        /// </summary>
        public int type => 10001;

        /// <summary>
        /// 消息处理
        /// </summary>
        /// <param name="message"></param>
        /// <param name="syncContents"></param>
        public void Process(NotifyMessage message, IEnumerable<SyncContent> syncContents)
        {
            // Only detail messages carry package data; other message types are ignored, and
            // syncContents is not used.
            if (message is NotifyMessageDetail detailMessage)
            {
                foreach (var item in detailMessage.DetailData)
                {
                    // Each detail item holds a JSON array of packages.
                    var packages = JsonHelper.ToObject<IEnumerable<SyncPackage>>(item.messageContent);
                    // All packages from one item share a fresh GUID as packageId, which sets them
                    // apart from packages of other items.
                    var packageId = Guid.NewGuid().ToString();
                    foreach (var package in packages)
                    {
                        package.packageId = packageId;
                    }
                    // Stored before TryStart so the download loop finds them through the
                    // repository.
                    ruleRepository.AddRange(packages);
                }
                TryStart();
            }
        }

        /// <summary>
        /// 尝试开始
        /// </summary>
        public void TryStart()
        {
            // Check and set are atomic under the lock; a concurrent call returns at once, and the
            // running loop picks up new packages through its next GetNextPackage call.
            lock (asyncState)
            {
                if (isRunning) return;
                isRunning = true;
            }
            Task.Factory.StartNew(() =>
            {
                SyncPackage package = null;
                try
                {
                    var now = DateTime.Now;
                    // Snapshot of the queued package uids at start; once it is empty, startCheck
                    // turns off.
                    var packageQueue = ruleRepository.GetPackageQueue().ToList();
                    package = ruleRepository.GetNextPackage();
                    while (package != null)
                    {
                        // DownloadPackage catches and logs its own exceptions, so a failed package
                        // still lets the loop move on.
                        DownloadPackage(package);
                        packageQueue.Remove(package.uId);
                        package = ruleRepository.GetNextPackage();

                        if (package == null) break;

                        // Once every startup package has been attempted, retry delays start to
                        // apply.
                        if (startCheck && packageQueue.Count == 0)
                        {
                            startCheck = false;
                        }

                        if (!startCheck && package.retryCount > 0)
                        {
                            // The delay grows with attempts: a package updated at time T with
                            // retryCount 2 is due at T + 30 s. If that is still in the future, the
                            // timer is set for the remainder and this loop stops.
                            var lastTime = package.updatedTime.AddMilliseconds(RetryTimeout * package.retryCount);
                            var time = lastTime - DateTime.Now;
                            if (time > TimeSpan.Zero)
                            {
                                Start(time);
                                break;
                            }
                        }
                    }
                    // Reached whenever the loop ends without an exception, including after a
                    // reschedule.
                    ruleRepository.Clear();
                }
                catch (Exception ex)
                {
                    LoggerFactory.GetLogger().Error("【PeltaLin.SystemModule】更新同步数据包失败！", ex);
                }
                finally
                {
                    // Reset under the lock so a waiting TryStart sees a consistent state.
                    // startCheck turns off even if the loop failed, so the startup exemption
                    // applies only to the first run.
                    lock (asyncState)
                    {
                        startCheck = false;
                        isRunning = false;
                    }
                }
            });
        }

        /// <summary>
        /// 下载数据包
        /// </summary>
        /// <param name="package"></param>
        void DownloadPackage(SyncPackage package)
        {
            try
            {
                if (package != null)
                {
                    // The sync service is resolved from InstanceFactory on each call.
                    var syncServices = InstanceFactory.Current.GetInstance<ISyncServices>();
                    string message;
                    // The service reports success plus a message; the message is kept as
                    // lastMessage for either outcome.
                    var result = syncServices.DownloadSyncPackage(package, out message);
                    // retryCount rises on every attempt, success included, while state 0 marks the
                    // package as not done.
                    if (result)
                    {
                        package.state = 1;
                    }
                    else
                    {
                        package.state = 0;
                    }
                    package.updatedTime = DateTime.Now;
                    package.retryCount++;
                    package.lastMessage = message;
                    // Persisted so the next GetNextPackage call and the retry delay see the new
                    // state; an exception here is logged and not rethrown.
                    ruleRepository.Update(package);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().Error("【PeltaLin.SystemModule】更新同步数据包状态失败！", ex);
            }

        }

        /// <summary>
        /// 更新数据包
        /// </summary>
        public class SyncPackage
        {
            /// <summary>
            /// A new package gets a generated uid, equal created and updated times, state 0 and no
            /// retries; Process assigns packageId afterwards.
            /// </summary>
            public SyncPackage()
            {
                uId = UIdGenerator.CreateNew();
                createdTime = DateTime.Now;
                updatedTime = createdTime;
                state = 0;
                retryCount = 0;
            }

            /// <summary>
            /// 唯一ID
            /// </summary>
            public long uId { get; set; }
            /// <summary>
            /// 数据包ID，唯一
            /// </summary>
            public string packageId { get; set; }
            /// <summary>
            /// 数据表
            /// </summary>
            public string tableName { get; set; }
            /// <summary>
            /// 同步版本
            /// </summary>
            public string syncVersion { get; set; }
            /// <summary>
            /// 业务类型
            /// simple：按表时间版本检索数据；complex：按规则检索数据
            /// </summary>
            public int businessType { get; set; }
            /// <summary>
            /// 复合条件
            /// </summary>
            public IEnumerable<SyncPackageConditionRuleItem> condition { get; set; }
            /// <summary>
            /// 重试次数
            /// </summary>
            public int retryCount { get; set; }
            /// <summary>
            /// 状态
            /// 0：未开始/失败；1：完成
            /// </summary>
            public int state { get; set; }
            /// <summary>
            /// 创建时间
            /// </summary>
            public DateTime createdTime { get; set; }
            /// <summary>
            /// 更新时间
            /// </summary>
            public DateTime updatedTime { get; set; }
            /// <summary>
            /// 上一次消息
            /// </summary>
            public string lastMessage { get; set; }
            /// <summary>
            /// 创建对象
            /// </summary>
            /// <param name="row"></param>
            /// <returns></returns>
            internal static SyncPackage Create(System.Data.DataRow row) => new SyncPackage()
            {
                uId = row.GetValue("uid", 0L),
                packageId = row.GetValue<string>("packageId", null),
                tableName = row.GetValue<string>("tableName", null),
                syncVersion = row.GetValue<string>("syncVersion", null),
                businessType = row.GetValue("businessType", 0),
                condition = row.GetJsonValue<IEnumerable<SyncPackageConditionRuleItem>>("condition", null),
                retryCount = row.GetValue("retryCount", 0),
                state = row.GetValue("state", 0),
                createdTime = row.GetValue("createdTime", DateTime.MinValue),
                updatedTime = row.GetValue("updatedTime", DateTime.MinValue),
                lastMessage = row.GetValue<string>("lastMessage", null)
            };

            /// <summary>
            /// 获取动态条件
            /// </summary>
            /// <returns></returns>
            public DynamicCondition GetDynamicCondition()
            {
                // condition must not be null here, because Select is called on it directly; each
                // rule becomes one MultipleValuesCondition.
                return new DynamicCondition
                {
                    multipleValuesConditions = condition.Select(o => o.MultipleValuesCondition()).ToList()
                };
            }

            /// <summary>
            /// 获取参数
            /// </summary>
            /// <returns></returns>
            internal System.Data.SQLite.SQLiteParameter[] ToParameters() => new[] {
                new System.Data.SQLite.SQLiteParameter("@uid",uId),
                new System.Data.SQLite.SQLiteParameter("@packageId",packageId),
                new System.Data.SQLite.SQLiteParameter("@tableName",tableName),
                new System.Data.SQLite.SQLiteParameter("@syncVersion",syncVersion),
                new System.Data.SQLite.SQLiteParameter("@businessType",businessType),
                new System.Data.SQLite.SQLiteParameter("@condition",condition.ToJson()),
                new System.Data.SQLite.SQLiteParameter("@retryCount",retryCount),
                new System.Data.SQLite.SQLiteParameter("@state",state),
                new System.Data.SQLite.SQLiteParameter("@createdTime",createdTime),
                new System.Data.SQLite.SQLiteParameter("@updatedTime",updatedTime),
                new System.Data.SQLite.SQLiteParameter("@lastMessage",lastMessage)
            };
        }

        /// <summary>
        /// 更新条件规则列表
        /// </summary>
        public class SyncPackageConditionRuleItem
        {
            /// <summary>
            /// 字段名
            /// </summary>
            public string filedName { get; set; }
            /// <summary>
            /// 匹配值
            /// </summary>
            public IEnumerable<object> values { get; set; }

            /// <summary>
            /// Copies the field name and turns each value into text with ToString; for example,
            /// values 1 and "a" become "1" and "a".
            /// </summary>
            public MultipleValuesCondition MultipleValuesCondition()
            {
                return new MultipleValuesCondition
                {
                    filedName = filedName,
                    values = values.Select(o => o.ToString()).ToList()
                };
            }
        }
    }
}
