using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Sends an SMS code for a cashier operation. The event type selects the operation, and tel is
    /// the receiving number.
    /// </summary>
    [Serializable]
    /// <summary>
    /// 发送操作短信验证码请求
    /// </summary>
    public class SendOperateSmsValidateCodeRequest : BaseApiModel
    {
        /// <summary>
        /// 收银员ID
        /// </summary>
        public long cashierUid { get; set; }

        /// <summary>
        /// 发送短信验证码事件UID
        /// </summary>
        public long sendValidateCodeEventUid { get; set; }

        /// <summary>
        /// 事件类型
        /// </summary>
        public short eventType { get; set; }

        /// <summary>
        /// 手机号
        /// </summary>
        public string tel { get; set; }
    }
}
