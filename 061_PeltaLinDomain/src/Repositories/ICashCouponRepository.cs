/*
 * Reads cash coupon rules: one by uid, the full list, or whether any rule exists.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public interface ICashCouponRepository
    {
        CashCouponRule GetCashCouponRuleByUid(long Uid);

        List<CashCouponRule> GetCashCouponRuleList();

        bool IsExistCashCouponRule();

    }
}
