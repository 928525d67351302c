using PeltaLin.Infrastructure.TraceLog.Configuration;

namespace PeltaLin.Infrastructure.TraceLog.Abstractions
{
    /// <summary>
    /// 收银机客户端诊断配置接口抽象。业务项目实现该接口，注入基础设施层使用。
    /// </summary>
    public interface ITraceConfigApi
    {
        /// <summary>
        /// 获取通用诊断日志上传配置。
        /// </summary>
        TraceLogUploadConfig FetchUploadConfig();

        /// <summary>
        /// 获取客户端 Trace 事件黑名单规则。
        /// </summary>
        TraceEventBlacklistFetchResult FetchTraceEventBlacklistRules();

        /// <summary>
        /// 获取客户端 Trace 本地落盘配置。
        /// </summary>
        TraceLogWriteConfigFetchResult FetchTraceLogWriteConfig();
    }
}
