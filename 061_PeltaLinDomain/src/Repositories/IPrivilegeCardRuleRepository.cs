/*
 * Declares privilege card rule lookups: a list whose isEnable flag defaults to true, one rule by
 * UId, and the items of one rule.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface IPrivilegeCardRuleRepository
    {
        IEnumerable<PrivilegeCardRule> GetPrivilegeCardRule(bool isEnable = true);
        PrivilegeCardRule GetPrivilegeCardRuleByUid(long uid);
        IEnumerable<PrivilegeCardRuleItem> GetPrivilegeCardRuleItems(long cardRuleUid);
    }
}
