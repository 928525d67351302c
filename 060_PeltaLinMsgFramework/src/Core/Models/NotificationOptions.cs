/*
 * Holds the notification settings: global defaults in NotificationOptions, per-publish display
 * choices in PublishOptions, and MessageKey, a Type/SubType pair with value equality that can
 * serve as a dictionary key. Where a nullable PublishOptions value such as SnoozeDelayMs or
 * TtsPlayTimes is null, the service falls back to the matching NotificationOptions value.
 */
using System;
using PeltaLin.UIKit;

namespace PeltaLin.MsgFramework.Core.Models
{
    /// <summary>
    /// 整体通知配置。
    /// </summary>
    public class NotificationOptions
    {
        /// <summary>Toast 自动关闭毫秒。</summary>
        public int ToastAutoCloseMs { get; set; }
        /// <summary>弹窗倒计时毫秒，期间若有新消息将覆盖展示（Toast 不受影响）。</summary>
        public int PopupMinDisplayMsBeforeReplace { get; set; }
        /// <summary>是否启用 TTS。</summary>
        public bool EnableTts { get; set; }
        /// <summary>收到消息但没有注册处理器时的回退开关。</summary>
        public bool FallbackHandleWithoutHandler { get; set; }
        /// <summary>稍后提醒默认延迟毫秒（业务选中某条消息点击"稍后提醒"时使用）。</summary>
        public int SnoozeDefaultDelayMs { get; set; }
        public string ToastStyleName { get; set; }
        public string NotificationViewStyleName { get; set; }
        public string NotificationIcon { get; set; }
        /// <summary>
        /// Returns a new instance on every call, so callers can change it without affecting others.
        /// SnoozeDefaultDelayMs is 10 * 60 * 1000 = 600,000 ms, which is ten minutes. The popup
        /// countdown is 5,000 ms, and TTS plays once.
        /// </summary>
        public static NotificationOptions Default()
        {
            return new NotificationOptions
            {
                ToastAutoCloseMs = 5000,
                PopupMinDisplayMsBeforeReplace = 5000,
                EnableTts = true,
                FallbackHandleWithoutHandler = true,
                SnoozeDefaultDelayMs = 10 * 60 * 1000,
                ToastStyleName = null,
                NotificationViewStyleName = "Theme.NotificationView.Info.Style1",
                NotificationIcon = IconFont.Info.ToString(),
                TtsPlayTimes = 1
            };
        }
        public int TtsPlayTimes { get; set; }
    }
}

namespace PeltaLin.MsgFramework.Core.Models
{
    /// <summary>
    /// 用作字典键的消息标识（Type+SubType），实现值相等与哈希。
    /// </summary>
    public struct MessageKey : System.IEquatable<MessageKey>
    {
        public readonly string Type;
        public readonly string SubType;

        /// <summary>
        /// Null parts are stored as empty strings, so (null, "a") and ("", "a") compare equal and
        /// give the same hash.
        /// </summary>
        public MessageKey(string type, string subType)
        {
            Type = type ?? string.Empty;
            SubType = subType ?? string.Empty;
        }

        public bool Equals(MessageKey other)
        {
            return string.Equals(Type, other.Type) && string.Equals(SubType, other.SubType);
        }

        public override bool Equals(object obj)
        {
            return obj is MessageKey && Equals((MessageKey)obj);
        }

        /// <summary>
        /// default(MessageKey) skips the constructor and leaves both fields null, so nulls must
        /// hash to 0 here. Multiplying by 397 before the XOR means ("a","b") and ("b","a") do not
        /// simply collide. Overflow wraps in the default unchecked context.
        /// </summary>
        public override int GetHashCode()
        {
            var a = Type == null ? 0 : Type.GetHashCode();
            var b = SubType == null ? 0 : SubType.GetHashCode();
            return (a * 397) ^ b;
        }

        public override string ToString()
        {
            return Type + ":" + SubType;
        }
    }
}

namespace PeltaLin.MsgFramework.Core.Models
{
    /// <summary>
    /// 本次发布的展示选项（由调用方控制展示策略）。
    /// </summary>
    public class PublishOptions
    {
        /// <summary>是否显示 Toast。</summary>
        public bool ShowToast { get; set; }
        /// <summary>是否显示弹窗。</summary>
        public bool ShowPopup { get; set; } = true;
        /// <summary>是否播报 TTS。</summary>
        public bool PlayTts { get; set; } = true;
        /// <summary>点击“稍后提醒”的延迟毫秒数；为 null 时使用配置默认值。</summary>
        public int? SnoozeDelayMs { get; set; }
        /// <summary>TTS 播报次数；为 null 时使用 Display→Message→Options 级联。</summary>
        public int? TtsPlayTimes { get; set; }
        /// <summary>
        /// Null unless the caller sets them. These per-publish style values reach the presenter
        /// together with the global NotificationOptions.
        /// </summary>
        public int? ToastDurationMs { get; set; }
        public string ToastStyleName { get; set; }
        public string NotificationViewStyleName { get; set; }
        public string NotificationIcon { get; set; }
    }
}
