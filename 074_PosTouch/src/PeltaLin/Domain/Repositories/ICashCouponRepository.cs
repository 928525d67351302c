/*
 * Declares read access to cash coupon rules: one rule by uid, the full list, and whether any rule
 * exists.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public interface ICashCouponRepository
    {
        /// <summary>
        /// 获取现金券活动
        /// </summary>
        /// <returns></returns>
        CashCouponRule GetCashCouponRuleByUid(long Uid);

        List<CashCouponRule> GetCashCouponRuleList();
        
        bool IsExistCashCouponRule();
    }
}
