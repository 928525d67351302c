using System;
using System.Collections.Generic;

using Newtonsoft.Json;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 留言请求对象
    /// </summary>
    [Serializable]
    public class NotifyDataRequestModel : BaseApiModel
    {
        /// <summary>
        /// 用户通知消息id
        /// </summary>
        public long userId { get; set; }
        /// <summary>
        /// 消息类型
        /// </summary>
        public int messageType { get; set; }

        /// <summary>
        /// 要标记已读取的消息列表
        /// </summary>
        public List<string> messageIds { get; set; }
    }
}
