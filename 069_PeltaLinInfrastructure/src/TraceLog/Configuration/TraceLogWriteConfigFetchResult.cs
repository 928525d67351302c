namespace PeltaLin.Infrastructure.TraceLog.Configuration
{
    /// <summary>
    /// 本地日志黑名单拉取结果
    /// </summary>
    public sealed class TraceLogWriteConfigFetchResult
    {
        /// <summary>是否成功获取</summary>
        public bool Success { get; set; }

        /// <summary>本地日志黑名单配置</summary>
        public TraceLogWriteConfig Config { get; set; }

        /// <summary>失败原因（当Success=false时可能返回）</summary>
        public string ErrorMessage { get; set; }
    }
}
