using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    public partial interface ICustomerServices
    {
        /// <summary>
        /// 分页查询会员用券记录（054 CustomerCouponHistoryViewModel）：total 为记录总数，totalUseCount 为已用张数；
        /// 失败时返回 null，msg 为原因。
        /// </summary>
        IEnumerable<CustomerPromotionCouponCodeVO> QueryCustomerCouponCodePage(QueryCustomerCouponCodePageRequestModel requestModel, out int total, out int totalUseCount, out string msg);
    }
}
