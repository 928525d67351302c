/*
 * Cart item control that adds nothing to the Button it derives from.
 */
namespace PeltaLin.ShoppingcartModule.Shoppingcart.Views.Controls
{
    using System.Windows.Controls;

    public class ShoppingcartItemControl : Button
    {
        public ShoppingcartItemControl()
        {
        }
    }
}
