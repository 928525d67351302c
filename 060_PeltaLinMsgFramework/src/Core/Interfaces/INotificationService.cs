namespace PeltaLin.MsgFramework.Core.Interfaces
{
    using System;
    using PeltaLin.MsgFramework.Core.Models;

    /// <summary>
    /// 封装通知的响应逻辑.
    /// </summary>
    public interface INotificationService
    {
        /// <summary>
        /// 注册消息处理器.
        /// </summary>
        void RegisterHandler(string type, string subType, IMessageHandler handler);

        /// <summary>
        /// 注销消息处理器.
        /// </summary>
        void UnregisterHandler(string type, string subType, IMessageHandler handler);

        /// <summary>
        /// 发送消息，并传递发布选项<param name="options" />
        /// </summary>
        void Publish(Message message, PublishOptions options);

        /// <summary>
        /// 忽略消息.
        /// </summary>
        void Ignore(Guid id);

        /// <summary>
        /// 处理完消息.
        /// </summary>
        void Process(Guid id);

        /// <summary>
        /// 提示选项.
        /// </summary>
        NotificationOptions Options { get; set; }

        // ================= 显示 / 语音 规则管理 =================

        /// <summary>
        /// 注册显示与语音播报规则。
        /// </summary>
        void RegisterDisplayRule(string type, string subType, DisplayTtsRule rule);

        /// <summary>
        /// 取消注册显示与语音播报规则。
        /// </summary>
        void UnregisterDisplayRule(string type, string subType);

        // ================= 重新提醒（Snooze） =================

        /// <summary>
        /// 将消息加入重新提醒冷却。
        /// </summary>
        void Snooze(Guid id, TimeSpan delay);

        /// <summary>
        /// 将消息加入重新提醒冷却。
        /// </summary>
        void Snooze(Guid id);

        // ================= Handler 查询 =================

        /// <summary>
        /// 是否存在处理器。
        /// </summary>
        bool HasHandler(string type, string subType);
    }
}
