/*
 * Reads the shopping card basis entries for one shopping card rule uid.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface IShoppingCardRepository
    {
        List<ShoppingCardBasis> GetShoppingCardBasisByRuleId(long shoppingCardRuleUid);
    }
}
