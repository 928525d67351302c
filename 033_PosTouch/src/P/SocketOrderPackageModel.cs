/*
 * Summarises one package for a print template, starting from a single order line of that package.
 * The constructor resolves name, unit price, quantity, total and cart name once. It looks first in
 * the global combo-group product map and otherwise uses the first matching entry in the supplied
 * package items. The overridden getters only return these stored values.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;
using System.Linq;

namespace PosTouch.P
{
    class SocketOrderPackageModel : PackageModel
    {
        /// <summary>
        /// 下单明细
        /// </summary>
        SocketOrderItem item;
        /// <summary>
        /// 套餐里面的下单明细
        /// </summary>
        private List<SocketOrderItem> packageItems;

        string name;
        decimal? itemPrice;
        decimal? qty;
        decimal? totalPrice;
        string cartName;
        /// <summary>
        /// If neither source matches, name, price, quantity and total stay null, and the cart name
        /// is only the line's own.
        /// </summary>
        public SocketOrderPackageModel(SocketOrderItem item, List<SocketOrderItem> packageItems)
        {
            cartName = item.CartName;
            if (GlobalProperty.CURRENTCOMBOGROPRODUCT.ContainsKey(item.PackageComboGroupUid))
            {
                var product = GlobalProperty.CURRENTCOMBOGROPRODUCT[item.PackageComboGroupUid];
                this.name = product.name;
                this.itemPrice = product.sellPrice;
                this.qty = (decimal)item.PackageCount;
                // For example, a sell price of 20 with a package count of 3 gives a total of 60.
                this.totalPrice = itemPrice * qty;
            }
            else if (packageItems != null && packageItems.Any(T => T.PackageComboGroupUid == item.PackageComboGroupUid))
            {
                SocketOrderItem combo = packageItems.FirstOrDefault(T => T.PackageComboGroupUid == item.PackageComboGroupUid);
                if (combo != null)
                {
                    this.name = combo.ProductName;
                    this.itemPrice = combo.ProductPrice;
                    // A null combo quantity counts as 1; the total is null when the combo line has
                    // no price.
                    this.qty = combo.ProductQuantity == null ? 1 : (decimal)combo.ProductQuantity;
                    this.totalPrice = itemPrice * qty;
                    // Only this branch falls back to the combo line's cart name when the order
                    // line has none.
                    if (string.IsNullOrEmpty(cartName))
                    {
                        cartName = combo.CartName;
                    }
                }
            }
        }

        protected override string GetCartName()
        {
            return cartName;
        }

        protected override decimal? GetItemPrice()
        {
            return itemPrice;
        }

        protected override string GetName()
        {
            return name;
        }

        protected override decimal? GetQty()
        {
            return qty;
        }

        protected override decimal? GetTotalPrice()
        {
            return totalPrice;
        }

    }
}
