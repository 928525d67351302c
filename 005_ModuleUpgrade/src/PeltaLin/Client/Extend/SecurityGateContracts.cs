using System;

namespace PeltaLin.Client.Extend
{
    /// <summary>
    /// Guard 对接所需的最小接口（IL 层可引用）。
    /// 保持接口纯净，避免引用 Guard 程序集造成构建耦合。
    /// </summary>
    public interface ISecurityGate
    {
        /// <summary>
        /// 等待网关进入 Ready 状态。
        /// </summary>
        bool WaitReady(int timeoutMs);

        /// <summary>
        /// 获取当前网关状态。
        /// </summary>
        GuardRuntimeStatus GetStatus();
    }

    /// <summary>
    /// IL 侧安全事件最小模型。
    /// </summary>
    public sealed class SecurityEvent
    {
        /// <summary>
        /// 事件唯一编号。
        /// </summary>
        public string EventId { get; set; }

        /// <summary>
        /// 触发模块路径。
        /// </summary>
        public string ModulePath { get; set; }

        /// <summary>
        /// 签名信息。
        /// </summary>
        public string SignInfo { get; set; }

        /// <summary>
        /// 被拦截的目标。
        /// </summary>
        public string HookTarget { get; set; }

        /// <summary>
        /// 处理动作。
        /// </summary>
        public string Action { get; set; }

        /// <summary>
        /// 事件发生时间（本地时间）。
        /// </summary>
        public DateTime Timestamp { get; set; }

        /// <summary>
        /// Timestamp uses local time, not UTC, so compare events only with other local-time values.
        /// </summary>
        public SecurityEvent()
        {
            this.Timestamp = DateTime.Now;
        }
    }
}
