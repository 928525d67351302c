/*
 * Subclasses ShoppingcartInstance without adding fields, overrides or setup beyond an empty
 * constructor.
 */
using Newtonsoft.Json;
using PeltaLin.Domain;
using PeltaLin.ApplicationServices;
using PeltaLin.CheckoutManage;
using PeltaLin.Infrastructure;
namespace PosTouch._Model.Shoppingcart.Industry
{
    public class FreshShoppingcartInstance : ShoppingcartInstance
    {
        /// <summary>
        /// The empty body means construction runs only the base parameterless constructor.
        /// </summary>
        public FreshShoppingcartInstance()
        {

        }
    }
}
