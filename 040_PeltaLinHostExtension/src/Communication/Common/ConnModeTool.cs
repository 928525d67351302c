/*
 * Caches values in a per-instance dictionary keyed by string, each entry expiring two minutes
 * after it was stored. GetHostConnMode caches the connection mode string per user, and each Is*
 * method maps that string to a flag. "0" enables offline; "1" enables online; "2" and "3" enable
 * both plus the agent sync, with "2" preferring online and "3" preferring offline. Any other value
 * makes every flag false. The base DB readers return empty strings, so the base class yields "0"
 * unless a subclass overrides them.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.HostExtension.Communication.Common
{
    public class ConnModeTool
    {
        /// <summary>
        /// 缓存当前用户配置，避免频繁访问
        /// </summary>
        protected Dictionary<string, ConnModeCache> cacheDict = new Dictionary<string, ConnModeCache>();

        /// <summary>
        /// Pairs a cached value with an expiry time fixed when the entry is created. The expiry is
        /// not extended on reads.
        /// </summary>
        protected class ConnModeCache
        {
            public Object Data { get; set; }
            public DateTime ExpireDateTime { get; set; }

            public ConnModeCache(Object Data)
            {
                this.Data = Data;
                // For example, an entry created at 10:00:00 is served until 10:02:00 and reloaded
                // on the first read after that.
                ExpireDateTime = DateTime.Now.AddMinutes(2);
            }
        }

        /// <summary>
        /// 获取数据
        /// </summary>
        /// <param name="key"></param>
        /// <param name="callback"></param>
        /// <param name="useCache"></param>
        /// <returns></returns>
        protected T GetData<T>(String key, Func<T> callback, bool useCache = true)
        {
            // Bypassing the cache calls the loader directly and does not store the result, so a
            // cached entry keeps its older value.
            if (!useCache)
            {
                return callback();
            }

            // The loader runs while the lock is held, so concurrent callers wait on any database
            // read triggered by another key.
            lock (cacheDict)
            {
                T value;
                ConnModeCache tmp;

                // A missing key and an expired entry both end in a fresh loader call, and the new
                // entry replaces the old one.
                if (cacheDict.TryGetValue(key, out tmp))
                {
                    // 如果缓存过期，重新从数据库获取
                    if (tmp.ExpireDateTime < DateTime.Now)
                    {
                        value = callback();
                        tmp = new ConnModeCache(value);
                        cacheDict[key] = tmp;
                    }
                    else
                    {
                        // 否则使用缓存
                        value = (T)tmp.Data;
                    }
                }
                else
                {
                    // 如果缓存不存在，从数据库获取
                    value = callback();
                    // Entries are only removed by ClearHostConnModeCache; expired entries stay
                    // until the next read replaces them.
                    tmp = new ConnModeCache(value);
                    cacheDict[key] = tmp;
                }

                return value;
            }
        }

        /// <summary>
        /// 从数据库获取系统配置
        /// </summary>
        protected virtual string GetSystemSettingFromDB(int userId, SystemSettingKey key)
        {
            // The base returns empty so a derived class chooses the source.
            return string.Empty;
        }

        /// <summary>
        /// 从数据库获取用户配置
        /// </summary>
        protected virtual string GetUserConfigFromDB(int userId, UserConfigKeys configType)
        {
            // An empty string here makes GetHostConnMode fall back to "0".
            return string.Empty;
        }

        /// <summary>
        /// 主机通讯状态的缓存key
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        protected string GetHostConnModeCacheKey(int userId)
        {
            // One cache slot per user; for example, userId 42 maps to "UserConfig250:42".
            return "UserConfig250:" + userId;
        }

        /// <summary>
        /// 更新通讯模式
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="value"></param>
        public virtual void UpdateConnMode(int userId, string value)
        {
            // The base keeps no stored setting, so updating only invalidates the cache and the
            // value is ignored.
            ClearHostConnModeCache(userId);
        }

        /// <summary>
        /// 清楚主机通讯状态的缓存
        /// </summary>
        /// <param name="userId"></param>
        public virtual void ClearHostConnModeCache(int userId)
        {
            // Uses the same lock as GetData so removal cannot interleave with a refresh.
            lock (cacheDict)
            {
                this.cacheDict.Remove(GetHostConnModeCacheKey(userId));
            }
        }

        /// <summary>
        /// 获取链接模式
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="useCache"></param>
        /// <returns></returns>
        public virtual string GetHostConnMode(int userId, bool useCache = true)
        {
            // The base uses the user config only, and an empty or null value becomes "0".
            return GetData<string>(GetHostConnModeCacheKey(userId), () =>
            {
                string connMode = GetUserConfigFromDB(userId, UserConfigKeys.HostConnMode);
                return string.IsNullOrEmpty(connMode) ? "0" : connMode;
            }, useCache);
        }

        /// <summary>
        /// 判断是否开启离线连接
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="useCache"></param>
        /// <returns></returns>
        public virtual bool IsOpenOfflineConn(int userId, bool useCache = true)
        {
            // True for "0", "2" and "3"; for example, "1" gives false.
            var value = GetHostConnMode(userId, useCache);
            return "0" == value || "2" == value || "3" == value;
        }

        /// <summary>
        /// 在线连接
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="useCache"></param>
        /// <returns></returns>
        public virtual bool IsOpenOnlineConn(int userId, bool useCache = true)
        {
            // True for "1", "2" and "3"; "0" gives false.
            var value = GetHostConnMode(userId, useCache);
            return "1" == value || "2" == value || "3" == value;
        }

        /// <summary>
        /// 离线连接和云服务连接其中一个，离线连接优先
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="useCache"></param>
        /// <returns></returns>
        public virtual bool IsOpenOfflineSync(int userId, bool useCache = true)
        {
            // True for "0" and "3"; offline is preferred in these modes.
            var value = GetHostConnMode(userId, useCache);
            return "0" == value || "3" == value;
        }

        /// <summary>
        /// 在线连接和云服务连接其中一个，在线连接优先
        /// </summary>
        /// <param name="userId"></param>
        public virtual bool IsOpenOnlineSync(int userId)
        {
            // True for "1" and "2". This overload has no useCache parameter, so it always reads
            // through the cache.
            var value = GetHostConnMode(userId);
            return "1" == value || "2" == value;
        }

        /// <summary>
        /// 同时开启了了云服务和其中任意一种连接
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public virtual bool IsOpenAgentSync(int userId)
        {
            // True only in the two combined modes, "2" and "3".
            var value = GetHostConnMode(userId);
            return "2" == value || "3" == value;
        }

        /// <summary>
        /// 主机离线连接
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public virtual bool IsOpenOfflineAgentSync(int userId)
        {
            // True only for "2".
            var value = GetHostConnMode(userId);
            return "2" == value;
        }

        /// <summary>
        /// 主机在线连接
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public virtual bool IsOpenOnlineAgentSync(int userId)
        {
            // True only for "3".
            var value = GetHostConnMode(userId);
            return "3" == value;
        }
    }
}
