/*
 * Marks cart lines, combos or the whole cart as packed at a fixed charge, then refreshes the cart.
 * Every change sets IsProductPacked and FixedChargePack together, raises OnShoppingcartChanged,
 * and then checks the cart out again in the caller's mode. Because the charge does not depend on
 * quantity, the repack calls change nothing. msg is always returned empty.
 */
using System.Linq;
using PeltaLin.Domain.Objects;

namespace PosTouch._Model
{
    /// <summary>
    /// Packing (打包) of cart lines at a fixed charge: a packed line or combo is marked packed and
    /// keeps its charge whatever its quantity becomes, so repacking after a quantity change has
    /// nothing to redo. Whole-cart packing marks every line and checks out in the given mode.
    /// </summary>
    internal class ProductPackageFixedChargeInput : IPackageProductInput
    {
        private readonly ShoppingcartInstance shoppingcartInstance;

        public ProductPackageFixedChargeInput(ShoppingcartInstance shoppingcartInstance)
        {
            this.shoppingcartInstance = shoppingcartInstance;
        }

        public bool OnPack(ShoppingcartCheckoutMode shoppingcartCheckoutMode, out string msg)
        {
            return SetAllPacked(true, shoppingcartCheckoutMode, out msg);
        }

        public bool OnUnpack(ShoppingcartCheckoutMode shoppingcartCheckoutMode, out string msg)
        {
            return SetAllPacked(false, shoppingcartCheckoutMode, out msg);
        }

        public bool OnPackItem(V_TicketItem shoppingcartItem, ShoppingcartCheckoutMode shoppingcartCheckoutMode, out string msg)
        {
            return SetItemPacked(shoppingcartItem, true, shoppingcartCheckoutMode, out msg);
        }

        public bool OnUnpackItem(V_TicketItem shoppingcartItem, ShoppingcartCheckoutMode shoppingcartCheckoutMode, out string msg)
        {
            return SetItemPacked(shoppingcartItem, false, shoppingcartCheckoutMode, out msg);
        }

        /// <summary>
        /// A quantity change needs no work under a fixed charge, so this only reports whether a
        /// line was given. oldQuantity and newQuantity are ignored.
        /// </summary>
        public bool OnRepackItem(V_TicketItem shoppingcartItem, decimal oldQuantity, decimal newQuantity, ShoppingcartCheckoutMode shoppingcartCheckoutMode, out string msg)
        {
            msg = string.Empty;
            return shoppingcartItem != null;
        }

        public bool OnPackGroup(TicketItemPackage packageInfo, ShoppingcartCheckoutMode shoppingcartCheckoutMode, out string msg)
        {
            return SetGroupPacked(packageInfo, true, shoppingcartCheckoutMode, out msg);
        }

        public bool OnUnpackGroup(TicketItemPackage packageInfo, ShoppingcartCheckoutMode shoppingcartCheckoutMode, out string msg)
        {
            return SetGroupPacked(packageInfo, false, shoppingcartCheckoutMode, out msg);
        }

        public bool OnRepackGroup(TicketItemPackage packageInfo, decimal oldQuantity, decimal newQuantity, ShoppingcartCheckoutMode shoppingcartCheckoutMode, out string msg)
        {
            msg = string.Empty;
            return packageInfo != null;
        }

        private bool SetItemPacked(V_TicketItem shoppingcartItem, bool packed, ShoppingcartCheckoutMode shoppingcartCheckoutMode, out string msg)
        {
            msg = string.Empty;
            // A null line returns false before any flag is set or any checkout is run.
            if (shoppingcartItem == null) return false;
            shoppingcartItem.IsProductPacked = packed;
            shoppingcartItem.FixedChargePack = packed;
            // The change notice is raised before Checkout, so the checkout runs on a cart that
            // already carries the new flags.
            shoppingcartInstance.OnShoppingcartChanged();
            shoppingcartInstance.Checkout(shoppingcartCheckoutMode);
            return true;
        }

        private bool SetGroupPacked(TicketItemPackage packageInfo, bool packed, ShoppingcartCheckoutMode shoppingcartCheckoutMode, out string msg)
        {
            msg = string.Empty;
            if (packageInfo == null) return false;
            // The combo's own flag is set once. Then every cart line whose Package compares equal
            // to packageInfo gets both line flags, and lines of other combos are left alone.
            packageInfo.IsProductPacked = packed;
            shoppingcartInstance.ForEach((ticket, item, index) =>
            {
                if (item.Package == packageInfo)
                {
                    item.IsProductPacked = packed;
                    item.FixedChargePack = packed;
                }
            });
            shoppingcartInstance.OnShoppingcartChanged();
            shoppingcartInstance.Checkout(shoppingcartCheckoutMode);
            return true;
        }

        private bool SetAllPacked(bool packed, ShoppingcartCheckoutMode shoppingcartCheckoutMode, out string msg)
        {
            msg = string.Empty;
            // Every line is changed. A line that belongs to a combo also sets that combo's flag,
            // once per member line, always to the same value.
            shoppingcartInstance.ForEach((ticket, item, index) =>
            {
                item.IsProductPacked = packed;
                item.FixedChargePack = packed;
                if (item.Package != null) item.Package.IsProductPacked = packed;
            });
            shoppingcartInstance.OnShoppingcartChanged();
            shoppingcartInstance.Checkout(shoppingcartCheckoutMode);
            // The whole-cart path has no failure case: it returns true even for an empty cart.
            return true;
        }
    }
}
