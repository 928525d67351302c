/*
 * Carries the outcome of fetching event-level blacklist rules: a success flag, the rule array and
 * an error message.
 */
namespace PeltaLin.Infrastructure.TraceLog.Configuration
{
    /// <summary>
    /// 事件级黑名单拉取结果
    /// </summary>
    public class TraceEventBlacklistFetchResult
    {
        public bool Success { get; set; }
        public TraceEventBlacklistRule[] Rules { get; set; }
        public string ErrorMessage { get; set; }
    }
}
