using System.Collections.Generic;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// A component shown in the message center, registered through IMessageCenterService.Register.
    /// </summary>
    public interface IMessageComponent
    {
        /// <summary>
        /// Identifies the component among the registered ones.
        /// </summary>
        string Id { get; }

        string Name { get; }

        /// <summary>
        /// 消息图标
        ///  Key 全部icon
        ///  Value icon name
        /// </summary>
        IDictionary<string, string> Icons { get; }

        /// <summary>
        /// Count shown for this component. It is updated by RefreshMessageCount.
        /// </summary>
        int MessageCount { get; }

        /// <summary>
        /// 更新消息数量
        /// </summary>
        void RefreshMessageCount();

        /// <summary>
        /// 获取详情
        /// 一般在组件被打开时由组件自身调用
        /// </summary>
        void LoadMessageData();

        /// <summary>
        ///  组件可见性ture 可见 false 不可见 null 不做限制
        /// </summary>
        bool? IsVisible { get; }
    }
}
