/*
 * Wraps one CustomerBaby in babyInfo as the request body, alongside any members inherited from
 * BaseApiModel.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 客户宝宝信息请求模型（POST /customerBaby/editCustomerBaby）参数
    /// </summary>
    [Serializable]
    public class CustomerBabyInfoRequestModel : BaseApiModel
    {
        public CustomerBaby babyInfo { get; set; }
    }
}
