using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.Domain.Events
{
    /// <summary>
    /// Carries the id of the most recently activated message component.
    /// </summary>
    public class MessageCenterModuleEventArgs : BaseWindowOwner
    {
        /// <summary>
        /// 当前激活的消息组件，最迟激活的
        /// </summary>
        public string ActivatedMessageComponentId { get; set; }

        /// <summary>
        /// What the message centre is asked to do (open itself, or a settings window).
        /// </summary>
        public MessageCenterModuleEventAction EventAction { get; set; }

        /// <summary>
        /// The print history status to open on (e.g. the failed jobs), or null for its default.
        /// </summary>
        public PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintState? ActivatedPrintHistoryStatus { get; set; }
    }

    /// <summary>
    /// 用于打开消息中心数据
    /// </summary>
    public class MessageCenterModuleEvent : BaseEvent<MessageCenterModuleEventArgs>
    {
        /// <summary>
        /// 全局实例
        /// </summary>
        public static readonly MessageCenterModuleEvent Current = new MessageCenterModuleEvent();
    }
}
