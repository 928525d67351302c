using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    /// 消息提醒设置类
    /// </summary>
    public interface IMessageNoticeSettingRepository
    {

        /// <summary>
        /// 获取所有的消息通知设置
        /// </summary>
        /// <returns></returns>
        List<MessageNoticeSetting> GetAll();

        /// <summary>
        /// 根据消息Uid获取消息通知设置
        /// </summary>
        /// <returns></returns>
        MessageNoticeSetting GetByUid(long uid);

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="messageNoticeSettings"></param>
        /// <returns></returns>
        bool Set(params MessageNoticeSetting[] messageNoticeSettings);
    }
}
