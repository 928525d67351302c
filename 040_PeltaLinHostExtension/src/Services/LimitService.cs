/*
 * Rate-limits named calls per key and keeps a short history of accepted calls. Limit models are
 * grouped by ClassMethod in configDict. CheckAndRecord builds a timestamped stat from the caller's
 * token, and Check tests it against every model for that name, appending it to each model's
 * per-key list. Only when all models pass does Record add the stat to statDict, which getStats
 * reads. A timer started in the constructor prunes old entries from both places, and the
 * constructor also registers the default login limit.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using PeltaLin.HostExtension.Common;
using PeltaLin.HostExtension.Communication;
using PeltaLin.HostExtension.Objects;

namespace PeltaLin.HostExtension.Services
{
    public class LimitService
    {
        private static readonly object statDictLock = new object();
        private static readonly object configDictLock = new object();

        public static LimitService Instance { get; } = new LimitService();

        private LimitService()
        {
            // The first prune runs 30 seconds after construction and then every 30 seconds. A
            // failure is logged and the next tick tries again.
            var interval = 30 * 1000;
            tmClear = new Timer((o) =>
            {
                try
                {
                    long minTicks;
                    Dictionary<string, List<LimitStat>> statDictCopy;
                    var now = DateTime.Now;
                    // Entries stamped more than 30 seconds before this tick are removed, so
                    // between ticks statDict can hold up to about a minute of history.
                    now = now.AddSeconds(-30);
                    minTicks = now.Ticks;
                    lock (statDictLock)
                    {
                        statDictCopy = new Dictionary<string, List<LimitStat>>(statDict);
                        foreach (var kv0 in statDict)
                        {
                            var value = kv0.Value;
                            for (int i = value.Count - 1; i >= 0; i--)
                            {
                                var stat = value[i];
                                if (stat.Ticks < minTicks)
                                {
                                    value.RemoveAt(i);
                                }
                            }
                        }
                    }

                    // The per-config lists are pruned under configDictLock and, as in Check,
                    // under a lock on each config list.
                    lock (configDictLock)
                    {
                        foreach (var kv0 in configDict)
                        {
                            var value = kv0.Value;
                            lock (value)
                            foreach (var limitModel in value)
                            {
                                foreach (var kv1 in limitModel.StatDict)
                                {
                                    var value2 = kv1.Value;
                                    for (int i = value2.Count - 1; i >= 0; i--)
                                    {
                                        var stat = value2[i];
                                        if (stat.Ticks < minTicks)
                                        {
                                            value2.RemoveAt(i);
                                        }
                                    }
                                }
                            }
                        }
                    }


                }
                catch (Exception ex)
                {
                    LoggerFactory.GetLogger().Error("删除无用数据失败", ex);
                }
            }, null, interval, interval);
            InitLogin();
        }

        private void InitLogin()
        {
            // Default rule for Server:Login: VisitCount 2 within a 200 ms Period, with Keys naming
            // UserId and DeviceId for GetKey.
            LimitModel config = new LimitModel()
            {
                Uid = UIdGenerator.CreateNew()
                ,
                Type = LimitType.Device
                ,
                Period = 200
                ,
                VisitCount = 2
                ,
                ClassMethod = "Server:Login"
                ,
                Keys = new List<string>() { "UserId", "DeviceId" }
                ,
                Desc = "200毫秒内只能登录2次"
            };
            SetConfig(config);
        }

        /// <summary>
        /// Models for the same ClassMethod accumulate, and a call is allowed only if it passes
        /// every model in the list.
        /// </summary>
        public void SetConfig(LimitModel config)
        {
            lock (configDictLock)
            {
                if (!configDict.TryGetValue(config.ClassMethod, out var configs))
                {
                    configs = new List<LimitModel>();
                    configDict[config.ClassMethod] = configs;
                }
                configs.Add(config);
            }
        }

        /// <summary>
        /// Removes only the first model found with this uid, then stops scanning. A ClassMethod
        /// whose list becomes empty stays in the dictionary, and Check then passes calls on it.
        /// </summary>
        public void DelConfig(long uid)
        {
            lock (configDictLock)
            {
                foreach (var kv in configDict)
                {
                    var flag = false;
                    var value = kv.Value;
                    for (int i = value.Count - 1; i >= 0; i--)
                    {
                        var item = value[i];
                        if (item.Uid == uid)
                        {
                            value.RemoveAt(i);
                            flag = true;
                            break;
                        }
                    }

                    if (flag)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Replaces a model by uid. Since SetConfig files it under config.ClassMethod, a saved
        /// model may move to a different name.
        /// </summary>
        public void SaveConfig(LimitModel config)
        {
            DelConfig(config.Uid);
            SetConfig(config);
        }

        public bool CheckAndRecord(string classMethod, AsyncUserToken token, out string msg)
        {
            var stat = new LimitStat()
            {
                ClassMethod = classMethod
                ,
                UserId = token.UserId
                ,
                DeviceId = token.DeviceId
                ,
                Ip = token.GetRemoteEndPoint()
                ,
                Ticks = DateTime.Now.Ticks
            };
            if (!Check(stat, out msg))
            {
                return false;
            }
            // Only calls that pass Check are recorded in statDict, so getStats reports accepted
            // calls.
            Record(stat);
            return true;
        }

        private bool Check(LimitStat stat, out string msg)
        {
            msg = String.Empty;
            List<LimitModel> configs;
            lock (configDictLock)
            {
                // A name with no models is always allowed, and the stat is stored in no model.
                if (!configDict.TryGetValue(stat.ClassMethod, out configs))
                {
                    return true;
                }
            }
            // configDictLock is released before the list lock is taken, so Check never holds both.
            // The timer takes them in the order configDictLock, then list.
            lock (configs)
            {
                foreach (var limit in configs)
                {
                    var key = limit.GetKey(stat);
                    // A key seen for the first time gets a new list, and the stat is added to it
                    // without counting.
                    if (!limit.StatDict.TryGetValue(key, out var lst))
                    {
                        lst = new List<LimitStat>();
                        limit.StatDict[key] = lst;
                    }
                    else
                    {
                        var validCount = limit.VisitCount;
                        // Period is in milliseconds and a tick is 100 ns, so 200 ms is 2,000,000
                        // ticks. With VisitCount 2, two entries inside the window take validCount
                        // from 2 to 0 and the check after the loop rejects the call. One entry
                        // leaves validCount at 1 and the stat is added, so at most VisitCount
                        // calls are accepted per Period.
                        var minTicks = stat.Ticks - limit.Period * 10000;
                        for (int i = lst.Count - 1; i >= 0; i--)
                        {
                            var item = lst[i];
                            if (item.Ticks < minTicks)
                            {
                                lst.RemoveAt(i);
                                continue;
                            }
                            // Rejecting inside the loop stops pruning early, so older expired
                            // entries at lower indexes stay until a later call or the timer
                            // removes them.
                            if (validCount - 1 < 0)
                            {
                                msg = limit.Desc;
                                return false;
                            }

                            validCount--;
                        }
                        if (validCount - 1 < 0)
                        {
                            msg = limit.Desc;
                            return false;
                        }
                    }
                    // The stat is added to each passing model's list before later models are
                    // checked, so a later rejection still leaves it counted in the earlier models.
                    lst.Add(stat);
                }
            }
            return true;
        }

        private Dictionary<string, List<LimitStat>> statDict = new Dictionary<string, List<LimitStat>>();

        private void Record(LimitStat stat)
        {
            lock (statDictLock)
            {
                if (!statDict.TryGetValue(stat.ClassMethod, out var lst))
                {
                    lst = new List<LimitStat>();
                    statDict[stat.ClassMethod] = lst;
                }

                lst.Add(stat);
            }
        }

        /// <summary>
        /// Collects accepted stats of all names stamped at or after minTicks. Within each name they
        /// come out in reverse of the order they were appended.
        /// </summary>
        public List<LimitStat> getStats(long minTicks)
        {
            List<LimitStat> stats = new List<LimitStat>();
            lock (statDictLock)
            {
                foreach (var kv in statDict)
                {
                    var value = kv.Value;
                    for (int i = value.Count - 1; i >= 0; i--)
                    {
                        var stat = value[i];
                        if (stat.Ticks >= minTicks)
                        {
                            stats.Add(stat);
                        }
                    }
                }
            }

            return stats;
        }

        private Dictionary<string, List<LimitModel>> configDict = new Dictionary<string, List<LimitModel>>();

        Timer tmClear;
    }
}
