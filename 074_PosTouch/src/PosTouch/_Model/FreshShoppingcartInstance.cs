/*
 * A shopping cart instance that adds nothing to ShoppingcartInstance besides its own type.
 */
namespace PosTouch._Model
{
    public class FreshShoppingcartInstance : ShoppingcartInstance
    {
        public FreshShoppingcartInstance()
            : base()
        { }
    }
}
