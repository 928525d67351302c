/*
 * Reads shopping card rules, one by uid or all at once, along with their product selection rules.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface IShoppingCardRuleRepository
    {
        ShoppingCardRule GetShoppingCardRuleByUId(long uid);

        IEnumerable<ShoppingCardRule> GetAllShoppingCardRule();
        /// <summary>
        /// Takes a list of shopping card uids.
        /// </summary>
        IEnumerable<ShoppingCardProductSelectionRule> GetShoppingCardProductSelectionRules(List<long> shoppingCardUids);
    }
}
