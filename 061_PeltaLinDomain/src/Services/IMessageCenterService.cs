using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// 消息中心服务
    /// </summary>
    public interface IMessageCenterService
    {
        /// <summary>
        ///  获取已加载的消息列表
        /// </summary>
        /// <returns></returns>
        List<IMessageComponent> Get();

        /// <summary>
        /// 注册消息组件
        /// </summary>
        /// <param name="messageComponent"></param>
        void Register(IMessageComponent messageComponent);

        /// <summary>
        /// 清空组件
        /// </summary>
        void ClearRegisteredMessageComponent();

        /// <summary>
        /// 消息通知
        /// </summary>
        /// <param name="notification"></param>
        void Notify(Notification notification);
    }
}
