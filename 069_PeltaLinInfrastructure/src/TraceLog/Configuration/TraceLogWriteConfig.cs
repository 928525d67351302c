/*
 * Holds the local-log write blacklist and a process-wide cached copy of it. The static members
 * keep one configuration in _current, guarded by _lock. Current or Initialize loads it through the
 * loader's local read, then starts an asynchronous remote fetch whose callback swaps in a new
 * configuration when one arrives. IsWriteAllowed asks each TraceLogWriteRule in turn. A rule
 * matches only when its event list, its time range and every field matcher all agree, with
 * FieldMatcher and EventTimeRange supplying the comparisons and parsed bounds.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Infrastructure.TraceLog.Abstractions;
using PeltaLin.Infrastructure.TraceLog.Models;
using PeltaLin.Infrastructure.TraceLog.Configuration.Loaders;

namespace PeltaLin.Infrastructure.TraceLog.Configuration
{
    /// <summary>
    /// 本地日志黑名单（写入拒绝）配置模型
    /// </summary>
    public sealed class TraceLogWriteConfig
    {
        // 线程安全的单例缓存与延迟加载器
        private static readonly object _lock = new object();
        /// <summary>
        /// This field is replaced wholesale, never edited in place, so a caller holding an earlier
        /// instance keeps seeing that old rule set.
        /// </summary>
        private static TraceLogWriteConfig _current;
        /// <summary>
        /// EnsureLoader creates this lazily with no API. Initialize creates it with the injected
        /// API, replacing any earlier loader.
        /// </summary>
        private static TraceLogWriteConfigLoader _loader;

        /// <summary>是否启用黑名单过滤</summary>
        public bool Enabled { get; set; }

        /// <summary>拒绝规则列表：命中任一规则则不落全局日志</summary>
        public List<TraceLogWriteRule> DenyRules { get; set; }

        /// <summary>构造函数，初始化集合</summary>
        public TraceLogWriteConfig()
        {
            Enabled = false;
            DenyRules = new List<TraceLogWriteRule>();
        }

        /// <summary>
        /// 获取当前配置（从缓存）
        /// 首次访问读取本地配置，并触发后台异步远程更新
        /// </summary>
        public static TraceLogWriteConfig Current
        {
            get
            {
                // Double-checked: the unlocked test skips the lock once a configuration exists,
                // and the test inside the lock stops two first callers from both loading.
                if (_current == null)
                {
                    lock (_lock)
                    {
                        if (_current == null)
                        {
                            EnsureLoader();
                            // 先读取本地缓存（若有），随后始终后台更新；因此此处不再做同步远程白名单请求
                            _current = _loader.LoadConfig();
                            // 异步后台更新配置（若远程）
                            UpdateConfigFromRemoteAsync();
                        }
                    }
                }
                // The remote callback may replace this later, so callers that re-read Current see
                // updates and callers that keep the returned instance do not.
                return _current;
            }
        }

        /// <summary>
        /// 初始化并指定 API 提供者（由应用启动注入）
        /// 先本地 -> 异步更新缓存
        /// </summary>
        public static void Initialize(ITraceConfigApi configApi = null)
        {
            lock (_lock)
            {
                // Calling Initialize after Current has already loaded discards the earlier loader
                // and reloads, so the injected API is used from here on.
                _loader = new TraceLogWriteConfigLoader(configApi);

                // 1) 先读取本地缓存（若有）
                _current = _loader.LoadConfig();

                // 2) 后台异步拉取并更新缓存
                UpdateConfigFromRemoteAsync();
            }
        }

        /// <summary>
        /// Creates an API-less loader when neither Current nor Initialize has run yet, so the
        /// update methods never see a null loader.
        /// </summary>
        private static void EnsureLoader()
        {
            if (_loader == null)
            {
                lock (_lock)
                {
                    if (_loader == null)
                    {
                        _loader = new TraceLogWriteConfigLoader(null);
                    }
                }
            }
        }

        /// <summary>
        /// 异步从远程更新配置并写入缓存
        /// </summary>
        public static void UpdateConfigFromRemoteAsync()
        {
            EnsureLoader();
            _loader.UpdateFromRemoteAsync(cfg =>
            {
                // A null result keeps the existing configuration instead of clearing it.
                if (cfg != null)
                {
                    lock (_lock)
                    {
                        _current = cfg;
                    }
                }
            });
        }

        /// <summary>
        /// 同步从远程更新配置并返回（用于初始化等场景）
        /// </summary>
        public static TraceLogWriteConfig UpdateConfigFromRemote()
        {
            EnsureLoader();
            // Blocks the caller until the loader returns. A null result leaves _current unchanged
            // and is returned as null.
            var cfg = _loader.UpdateFromRemote();
            if (cfg != null)
            {
                lock (_lock)
                {
                    _current = cfg;
                }
            }
            return cfg;
        }

        /// <summary>
        /// 规则判断：是否允许写入
        /// 若任一拒绝规则命中，则不允许写入
        /// </summary>
        public bool IsWriteAllowed(TraceLogEntry entry)
        {
            // Writes are allowed when the entry is null, the config is disabled, there are no
            // rules, or any matcher throws. Rules combine as OR, so the first matching rule denies
            // the write.
            try
            {
                if (entry == null) return true;
                if (!Enabled) return true;
                var denies = DenyRules;
                if (denies == null || denies.Count == 0) return true;
                for (int i = 0; i < denies.Count; i++)
                {
                    if (denies[i].Matches(entry)) return false; // 命中黑名单
                }
                return true;
            }
            catch { return true; }
        }
    }

    /// <summary>
    /// 本地日志写入黑名单规则（命中即拒绝）
    /// </summary>
    public sealed class TraceLogWriteRule
    {
        /// <summary>事件名集合（枚举名或数值均可），空/缺省表示匹配任意事件</summary>
        public List<string> Events { get; set; }

        /// <summary>业务字段匹配器集合</summary>
        public List<FieldMatcher> BizFields { get; set; }

        /// <summary>本地字段匹配器集合</summary>
        public List<FieldMatcher> LocalFields { get; set; }

        /// <summary>事件时间范围（UTC）</summary>
        public EventTimeRange EventTime { get; set; }

        /// <summary>构造函数，初始化集合</summary>
        public TraceLogWriteRule()
        {
            Events = new List<string>();
            BizFields = new List<FieldMatcher>();
            LocalFields = new List<FieldMatcher>();
        }

        /// <summary>判定日志项是否匹配该黑名单规则</summary>
        public bool Matches(TraceLogEntry entry)
        {
            // Conditions within a rule combine as AND, and each block below returns false as soon
            // as its condition fails.
            if (Events != null && Events.Count > 0)
            {
                string evtName = entry.Event.ToString();
                bool hit = false;
                for (int i = 0; i < Events.Count; i++)
                {
                    var key = Events[i];
                    // Empty keys are skipped, so an Events list holding only empty strings never
                    // hits and the rule never matches.
                    if (string.IsNullOrEmpty(key)) continue;
                    if (evtName.Equals(key, StringComparison.OrdinalIgnoreCase))
                    {
                        hit = true;
                        break;
                    }
                    int v;
                    // Numeric keys match by value, so a key "3" hits an event whose integer value
                    // is 3 whatever its name.
                    if (int.TryParse(key, out v) && (int)entry.Event == v)
                    {
                        hit = true;
                        break;
                    }
                }
                if (!hit) return false;
            }

            // 事件时间范围（使用事件记录时间）
            if (EventTime != null)
            {
                // StartUtc and EndUtc are filled by Normalize or set directly. While both are
                // null, any event time passes. Both bounds are inclusive.
                DateTime et = entry.EventTime.UtcDateTime;
                if (EventTime.StartUtc.HasValue && et < EventTime.StartUtc.Value) return false;
                if (EventTime.EndUtc.HasValue && et > EventTime.EndUtc.Value) return false;
            }

            // 业务字段匹配
            if (BizFields != null && BizFields.Count > 0)
            {
                for (int i = 0; i < BizFields.Count; i++)
                {
                    var m = BizFields[i];
                    // A null BizFields dictionary makes every matcher fail, so a rule with field
                    // matchers never matches such an entry.
                    if (!m.IsMatch(entry.BizFields)) return false;
                }
            }

            // 本地字段匹配（例如 SQL、ErrorLevel、ErrorCategory 等）
            if (LocalFields != null && LocalFields.Count > 0)
            {
                for (int i = 0; i < LocalFields.Count; i++)
                {
                    var m = LocalFields[i];
                    if (!m.IsMatch(entry.LocalFields)) return false;
                }
            }

            return true;
        }
    }

    /// <summary>
    /// 字段匹配器：对字典中的指定字段执行比较操作
    /// </summary>
    public sealed class FieldMatcher
    {
        /// <summary>字段名（如 Duration、StatusCode、SQL、ErrorLevel、ErrorCategory）</summary>
        public string Key { get; set; }
        /// <summary>操作符：exists、notexists、equals、notequals、contains、startswith、endswith、gt、gte、lt、lte</summary>
        public string Op { get; set; }
        /// <summary>比较值，字符串/数字/布尔/null 级别</summary>
        public object Value { get; set; }

        /// <summary>
        /// 判定字段是否满足匹配条件
        /// </summary>
        public bool IsMatch(Dictionary<string, object> fields)
        {
            if (fields == null) return false;
            // Op is trimmed and lower-cased, so " GTE " works. A null, empty or unknown Op falls
            // through to the equals comparison below.
            var op = (Op ?? "").Trim().ToLowerInvariant();
            // A null Key makes the dictionary lookup throw ArgumentNullException, which
            // IsWriteAllowed catches and treats as allowing the write.
            bool has = fields.ContainsKey(Key);

            if (op == "exists") return has;
            if (op == "notexists") return !has;

            object actual;
            // Every operator except exists and notexists needs the key present. A missing key
            // yields false, even for notequals.
            if (!fields.TryGetValue(Key, out actual)) return false;

            // Both sides must convert to double. With gt, a stored "1500" against Value 1000 gives
            // true, while text like "abc" makes any numeric operator false.
            if (op == "gt" || op == "gte" || op == "lt" || op == "lte")
            {
                double a, b;
                if (!TryToDouble(actual, out a)) return false;
                if (!TryToDouble(Value, out b)) return false;
                if (op == "gt") return a > b;
                if (op == "gte") return a >= b;
                if (op == "lt") return a < b;
                if (op == "lte") return a <= b;
                return false;
            }

            // Both sides compare as their ToString text, ignoring case, so a stored 200 equals
            // Value "200". Equals on two nulls is true, and contains, startswith and endswith need
            // both sides non-null.
            string s = actual == null ? null : actual.ToString();
            string t = Value == null ? null : Value.ToString();
            switch (op)
            {
                case "equals": return string.Equals(s, t, StringComparison.OrdinalIgnoreCase);
                case "notequals": return !string.Equals(s, t, StringComparison.OrdinalIgnoreCase);
                case "contains": return s != null && t != null && s.IndexOf(t, StringComparison.OrdinalIgnoreCase) >= 0;
                case "startswith": return s != null && t != null && s.StartsWith(t, StringComparison.OrdinalIgnoreCase);
                case "endswith": return s != null && t != null && s.EndsWith(t, StringComparison.OrdinalIgnoreCase);
                default: return string.Equals(s, t, StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>辅助方法：尝试将对象转换为双精度</summary>
        private static bool TryToDouble(object obj, out double val)
        {
            try
            {
                if (obj == null) { val = 0; return false; }
                if (obj is double d) { val = d; return true; }
                if (obj is float f) { val = Convert.ToDouble(f); return true; }
                if (obj is long l) { val = Convert.ToDouble(l); return true; }
                if (obj is int i) { val = Convert.ToDouble(i); return true; }
                if (obj is decimal m) { val = Convert.ToDouble(m); return true; }
                // Other types go through their text. double.TryParse uses the current culture, so
                // the decimal separator in strings follows it.
                var str = obj.ToString();
                return double.TryParse(str, out val);
            }
            catch { val = 0; return false; }
        }
    }

    /// <summary>
    /// 事件时间范围（UTC）
    /// </summary>
    public sealed class EventTimeRange
    {
        /// <summary>起始时间字符串（ISO8601/RFC3339，UTC），可空</summary>
        public string Start { get; set; }
        /// <summary>结束时间字符串（ISO8601/RFC3339，UTC），可空</summary>
        public string End { get; set; }

        /// <summary>解析后的UTC起始时间</summary>
        public DateTime? StartUtc { get; set; }
        /// <summary>解析后的UTC结束时间</summary>
        public DateTime? EndUtc { get; set; }

        /// <summary>将字符串时间解析为UTC时间</summary>
        public void Normalize()
        {
            // Matches reads only StartUtc and EndUtc, so this must run after Start and End are set
            // for the range to take effect.
            StartUtc = ParseUtc(Start);
            EndUtc = ParseUtc(End);
        }

        /// <summary>解析任意可解析的时间，输出UTC时间</summary>
        private static DateTime? ParseUtc(string s)
        {
            if (string.IsNullOrEmpty(s)) return null;
            try
            {
                // Text without an offset is read in the local time zone before conversion.
                // Unparseable text yields null, which leaves that bound open.
                var dto = DateTimeOffset.Parse(s);
                return dto.UtcDateTime;
            }
            catch { return null; }
        }
    }
}
