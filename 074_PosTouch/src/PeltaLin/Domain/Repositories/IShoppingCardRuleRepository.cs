/*
 * Declares shopping card rule reads, either one rule by uid or every rule.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public interface IShoppingCardRuleRepository
    {
        ShoppingCardRule GetShoppingCardRuleByUId(long uid);

        IEnumerable<ShoppingCardRule> GetAllShoppingCardRule();
    }
}
