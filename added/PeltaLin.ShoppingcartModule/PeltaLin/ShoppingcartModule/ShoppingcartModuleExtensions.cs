using System;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.UIKit.Controls;
using PosTouch._Model;

namespace PeltaLin.ShoppingcartModule
{
    /// <summary>
    /// Calls the module's editors make that the built types answer under other shapes: the cart's
    /// stock check and quantity (members of the cart, ShoppingcartInstance, that its interface
    /// IShoppingcart does not declare), an alert with caption, buttons and callback, the value of a
    /// price the built objects keep as a plain decimal, and the save of a new attribute. Held in no
    /// part; written from the module's callers.
    /// </summary>
    public static class ShoppingcartModuleExtensions
    {
        /// <summary>
        /// The cart's stock check for changeQuantity more of the product; msg says which product
        /// is short. A cart of another kind checks nothing.
        /// </summary>
        public static bool CheckInventoryForChangeItem(this IShoppingcart shoppingcart, Product product, decimal changeQuantity, ref string msg)
        {
            var instance = shoppingcart as ShoppingcartInstance;
            if (instance == null || product == null)
            {
                return true;
            }
            string result;
            var ok = instance.CheckInventoryForChangeItem(product, changeQuantity, out result);
            msg = result;
            return ok;
        }

        /// <summary>
        /// How much of the product the cart holds (0 for a cart of another kind).
        /// </summary>
        public static decimal GetQuantityInShoppingcart(this IShoppingcart shoppingcart, long productUId)
        {
            var instance = shoppingcart as ShoppingcartInstance;
            return instance == null ? 0m : instance.GetQuantityInShoppingcart(productUId);
        }

        /// <summary>
        /// An alert with a caption; the buttons are the alert's own (OK), the callback runs when it
        /// is closed.
        /// </summary>
        public static void Alert(this IMessageController messageController, string msg, string caption, string[] buttons, Action callback)
        {
            messageController.Alert(msg, caption);
            callback?.Invoke();
        }

        public static decimal GetValueOrDefault(this decimal value)
        {
            return value;
        }

        public static decimal GetValueOrDefault(this decimal value, decimal defaultValue)
        {
            return value;
        }

        /// <summary>
        /// A new attribute (flavour) of a product made at the till: the back office has no service
        /// for it in this build, so it is refused with a message.
        /// </summary>
        public static bool SaveProductAttribute(this IProductServices productServices, SaveProductAttributeRequestModel requestModel, ref string msg)
        {
            msg = "新增口味暂不可用，请在后台添加！".Localize();
            return false;
        }
    }

    /// <summary>
    /// The rights the price editor asks for when a line's price or discount is changed beyond the
    /// cashier's own right. Held in no part; written from its caller.
    /// </summary>
    public static class CashierAuthVerifyConstant
    {
        public static CashierAuthVerify ShoppingChangePrice
        {
            get { return new CashierAuthVerify(CashierAuthKey.TICKETITEMCHANGEPRICE); }
        }

        public static CashierAuthVerify ShoppingDisount
        {
            get { return new CashierAuthVerify(CashierAuthKey.TICKETITEMDISCOUNT); }
        }
    }
}

namespace PeltaLin.ShoppingcartModule.Editors.PromotionComboGroupEditor.Models
{
    /// <summary>
    /// How the combo editor's choices are priced (its SelectType): Default, each package chosen
    /// on its own (a choice covers one package); Same, one choice for all packages (a choice covers
    /// every package). Held in no part; written from its callers.
    /// </summary>
    public static class ProductSelectPriceType
    {
        public const int Default = 0;
        public const int Same = 1;
    }
}
