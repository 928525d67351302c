using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 验证顾客
    /// </summary>
    [Serializable]
    public class CustomerValidateForBeverageDeposit
    {
        /// <summary>
        /// 验证码
        /// </summary>
        public int? verifyPhoneCode { get; set; }

        /// <summary>
        /// 验证码
        /// </summary>
        public int? verifyCustomerCode { get; set; }
    }
}
