/*
 * Response body that carries one integer result alongside the fields ApiResult contributes.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 订单退款中数量返回值
    /// </summary>
    [Serializable]
    public class OrderRefundingQuanitityResponseModel : ApiResult
    {
        public int result { get; set; }
    }
}
