using System;
using PeltaLin.Infrastructure.Data;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 发送消费短信确认-返回模型
    /// </summary>
    [Serializable]
    public class SendConsumeSmsResponse : ApiResult
    {
        /// <summary>
        /// 会员uid
        /// </summary>
        public long customerUid { get; set; }

        /// <summary>
        /// 过期时间
        /// </summary>
        public DateTime? expirDate { get; set; }

        /// <summary>
        /// 购物券uid
        /// </summary>
        public long uid { get; set; }
    }
}
