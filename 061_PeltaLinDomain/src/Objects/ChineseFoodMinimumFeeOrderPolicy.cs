/*
 * Decides when a Chinese-food order falls below its minimum fee and must be blocked.
 */
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    public static class ChineseFoodMinimumFeeOrderPolicy
    {
        public static bool ShouldBlockOrder(decimal? minimumFee, decimal currentAmount, bool forbidBelowMinimumFee, bool hasOverridePermission)
        {
            // A null or zero minimum never blocks, and the short-circuit keeps minimumFee.Value
            // from being read when it is null.
            return forbidBelowMinimumFee
                   && !hasOverridePermission
                   && minimumFee.GetValueOrDefault() > 0
                   && currentAmount < minimumFee.Value;
        }
    }
}
