/*
 * Sets the default quantity of a timing product in the leisure shopping cart. Products that are
 * not timing products get zero and false. For timing products, the take-order mark decides whether
 * the take-order copies or zero-minute copies are used.
 */
using PeltaLin.Domain.Objects;

namespace PosTouch._Model
{
    public class LeisureShoppingcartInstance : ShoppingcartInstance
    {
        protected override bool TryGetTimingProductDefaultQuantity(long productUid, out decimal quantity)
        {
            V_TimingProduct timingProduct;
            if (!IsTimingProduct(productUid, out timingProduct))
            {
                quantity = decimal.Zero;
                return false;
            }

            // A mark of 0 or 11 falls through to getCopies(0). Any other mark uses the take-order
            // copy count.
            if (GlobalProperty.CURRENTTAKEORDERMARKNO != 0 && GlobalProperty.CURRENTTAKEORDERMARKNO != 11)
            {
                quantity = timingProduct.getCopiesByTakeOrder();
            }
            else
            {
                quantity = timingProduct.getCopies(0);
            }

            return true;
        }
    }
}
