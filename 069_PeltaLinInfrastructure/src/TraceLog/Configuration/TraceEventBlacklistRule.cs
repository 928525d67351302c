/*
 * Defines one event-level blacklist rule and decides whether it applies to a given device, version
 * and event right now. IsEffectiveFor checks the time window first, then each non-empty filter
 * field, and returns true only when every filter set on the rule agrees with the supplied context.
 */
using System;

namespace PeltaLin.Infrastructure.TraceLog.Configuration
{
    /// <summary>
    /// 事件级黑名单规则
    /// 作用范围：TraceEvent/DeviceId/Version/BuildNum 为 null 或空 表示不限制
    /// 时间维度：以 当前时间 >= StartTime 且 当前时间 <= EndTime 作为生效区间
    /// </summary>
    public class TraceEventBlacklistRule
    {
        /// <summary>主键ID</summary>
        public long Id { get; set; }
        /// <summary>事件名（如 QueryServiceRun），null 表示不限制</summary>
        public string TraceEvent { get; set; }
        /// <summary>设备ID，null 表示不限制</summary>
        public string DeviceId { get; set; }
        /// <summary>版本，null 表示不限制</summary>
        public string Version { get; set; }
        /// <summary>构建号，取版本号第四位（Revision），null 或空 表示不限制</summary>
        public string BuildNum { get; set; }
        /// <summary>生效开始时间，null 表示无下界</summary>
        public DateTime? StartTime { get; set; }
        /// <summary>失效时间，null 表示长期生效</summary>
        public DateTime? EndTime { get; set; }
        /// <summary>备注，可为空</summary>
        public string Remark { get; set; }
        /// <summary>最新更新时间</summary>
        public DateTime? UpdateTime { get; set; }

        /// <summary>
        /// 判断是否对当前上下文生效
        /// </summary>
        public bool IsEffectiveFor(string deviceId, string version, string traceEvent)
        {
            // DateTime.Now is local time, so both bounds are compared as local times, and a moment
            // equal to either bound still counts as effective.
            var now = DateTime.Now;
            if (StartTime.HasValue && now < StartTime.Value) return false;
            if (EndTime.HasValue && now > EndTime.Value) return false;

            // These comparisons are exact and case-sensitive. A null argument fails against any
            // non-empty rule field.
            if (!string.IsNullOrEmpty(TraceEvent) && TraceEvent != traceEvent) return false;
            if (!string.IsNullOrEmpty(DeviceId) && DeviceId != deviceId) return false;
            if (!string.IsNullOrEmpty(Version) && Version != version) return false;

            // 支持按构建号过滤（构建号 = 版本号的第四位）
            if (!string.IsNullOrEmpty(BuildNum))
            {
                string actualBuildNum = null;
                try
                {
                    // new Version throws on null or malformed text. The catch below turns that
                    // into "no build number", so the rule does not match.
                    var verObj = new Version(version);
                    // Version.Revision 返回 -1 表示未指定
                    int rev = verObj.Revision;
                    if (rev >= 0)
                        actualBuildNum = rev.ToString();
                }
                catch
                {
                    // 版本号格式非法时视为无构建号
                    actualBuildNum = null;
                }

                // 无法解析出构建号时视为不匹配
                if (string.IsNullOrEmpty(actualBuildNum))
                    return false;

                // This is a plain string comparison, so a rule BuildNum of "045" does not equal
                // "45".
                if (BuildNum != actualBuildNum)
                    return false;
            }

            return true;
        }
    }
}
