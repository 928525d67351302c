/*
 * Reads, saves in batches and checks the display flag of shopping-cart bar item configs, each
 * keyed by an editor bar item id.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public interface IShoppingcartBarItemConfigRepositoy
    {
        List<ShoppingcartBarItemConfig> GetAll();

        ShoppingcartBarItemConfig Get(int shoppingcartEditorBarItemId);

        void SaveItems(IEnumerable<ShoppingcartBarItemConfig> items);

        bool CheckBarItemDisplay(int shoppingcartEditorBarItemId);
    }
}
