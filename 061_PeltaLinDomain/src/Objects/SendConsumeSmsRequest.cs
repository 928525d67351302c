using System;
using PeltaLin.Infrastructure.Data;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 发送消费短信确认请求模型
    /// </summary>
    [Serializable]
    public class SendConsumeSmsRequest : BaseApiModel
    {
        /// <summary>
        /// 会员uid
        /// </summary>
        public long customerUid { get; set; }

        /// <summary>
        /// 购物券uid
        /// </summary>
        public long uid { get; set; }
    }
}
