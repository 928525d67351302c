/*
 * Looks up a brand number rule by short rule type, and is cacheable.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;

namespace PeltaLin.Domain.Repositories
{
    public interface IUserBrandNoRuleRepository : ICacheable
    {
        UserBrandNoRule GetBrandNoRule(short ruleType);
    }
}
