/*
 * Declares a read of the shopping card basis entries that belong to one rule uid.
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
