using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 发送快速登录短信验证码
    /// </summary>
    public class SendQuickSignInValidateCodeRequest : BaseApiModel
    {
        /// <summary>
        /// 收银员工号
        /// </summary>
        public string cashierJobNumber { get; set; }

        /// <summary>
        /// 发送短信验证码事件UID
        /// </summary>
        public long sendValidateCodeEventUid { get; set; }

    }

    /// <summary>
    /// 发送登录短信验证码响应
    /// </summary>
    public class SendQuickSignInValidateCodeResponse
    {
        /// <summary>
        /// 	收银员UID
        /// </summary>
        public long cashierUid { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime createTime { get; set; }
        /// <summary>
        /// 过期时间
        /// </summary>
        public DateTime expireDate { get; set; }
        /// <summary>
        /// 短信验证码ID
        /// </summary>
        public int id { get; set; }

        /// <summary>
        /// 发送短息事件UID
        /// </summary>
        public long sendValidateCodeEventUid { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public int status { get; set; }

        /// <summary>
        /// 用户ID
        /// </summary>
        public long userId { get; set; }
    }
}
