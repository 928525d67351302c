/*
 * Declares prepaid card rule lookups: whether a rule exists, one rule by UId, and its product
 * selection items for one rule or several.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public interface IPrepaidCardRepository
    {
        bool HasRule();

        PrepaidCardRule GetPrepaidCardRuleByUId(long ruleUId);
        IEnumerable<PrepaidCardProductSelectionRuleItem> GetProductSelectionRuleItems(long ruleUid);
        /// <summary>
        /// The params array lets callers pass any number of rule UIds in one call.
        /// </summary>
        IEnumerable<PrepaidCardProductSelectionRuleItem> GetProductSelectionRuleItemsByRuleUids(params long[] ruleUids);
    }
}
