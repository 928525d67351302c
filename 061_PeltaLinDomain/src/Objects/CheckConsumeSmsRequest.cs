using System;
using PeltaLin.Infrastructure.Data;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 择校验消费短信确认请求模型
    /// </summary>
    [Serializable]
    public class CheckConsumeSmsRequest : BaseApiModel
    {
        /// <summary>
        /// 会员uid
        /// </summary>
        public long customerUid { get; set; }

        /// <summary>
        /// 购物券uid
        /// </summary>
        public long uid { get; set; }

        /// <summary>
        /// 客户输入的验证码
        /// </summary>
        public string clientInputValidateCode { get; set; }

    }
}
