using System;
using Newtonsoft.Json;
using PeltaLin.Infrastructure.Data.Json;
using PeltaLin.Core;
namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 客户验证信息
    /// </summary>
    /// <remarks>
    /// 于2017-07-13更新
    /// 新需求增加客户查询同时返回允许的【短信校验方式】以及【密码校验方式】
    /// 对应字段为customer的 signPosCustomerDemand 以及 enterprise的smsVerifyCustomer、smsVerifyCustomerByGuider、passwordVerifyCustomer、passwordVerifyCustomerByGuider
    /// </remarks>
    public class PassWordForCustomer
    {
        /// <summary>
        /// 密码方式：从键盘输入
        /// </summary>
        public int? fromInput { get; set; }

        /// <summary>
        /// 密码方式：从智能卡上获取
        /// </summary>
        public int? fromCard { get; set; }
    }

    /// <summary>
    /// SMS verification channels. Null means that channel is not offered.
    /// </summary>
    public class SendSmsForCustomer
    {
        /// <summary>
        /// 短信方式：从键盘输入
        /// </summary>
        public int? fromInputSms { get; set; }

        /// <summary>
        /// 短信方式：从智能卡上获取
        /// </summary>
        public int? fromCardSms { get; set; }
    }

    /// <summary>
    /// Which verification methods apply to a customer. Each field is nullable, and null means the
    /// method was not returned.
    /// </summary>
    [Serializable]
    public class CustomerValidateType
    {
        /// <summary>
        /// 短信验证方式
        /// </summary>
        public int? verifyPhoneCode { get; set; }

        /// <summary>
        /// 读卡验证方式
        /// </summary>
        public int? verifyCustomerCode { get; set; }

        /// <summary>
        /// 密码验证方式
        /// </summary>
        public int? verifyCustomerPassword { get; set; }
    }
}
