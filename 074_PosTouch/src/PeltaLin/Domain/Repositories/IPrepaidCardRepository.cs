/*
 * Checks whether any prepaid card rule exists and fetches one rule by uid.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface IPrepaidCardRepository
    {
        bool HasRule();
        PrepaidCardRule GetPrepaidCardRuleByUId(long ruleUId);
    }
}
