using System.Linq;
using PeltaLin.Domain.Objects;

namespace PosTouch._Model
{
    /// <summary>
    /// The IProductHandler members ShoppingcartProductHandler.cs lacks: a product taken back in the
    /// selector takes one unit of it off the cart (its last line), then the cart checks out once;
    /// a search key is not handled here.
    /// </summary>
    internal partial class ShoppingcartProductHandler
    {
        public virtual void OnRemoved(ProductSelectorFunctionEntry functionEntry, ProductSelectorEntry entry, NodeSelectedResult productSelected)
        {
            var productSelectedResult = productSelected as ProductSelectedResult;
            if (productSelectedResult?.Products == null) return;

            foreach (var product in productSelectedResult.Products)
            {
                var shoppingcartItem = _shoppingcartInstance.Shoppingcart.Items?.LastOrDefault(o => o.ProductUId == product.uId);
                if (shoppingcartItem == null) continue;
                string msg;
                if (!_shoppingcartInstance.RemoveOneUnitProduct(shoppingcartItem, ShoppingcartCheckoutMode.None, out msg))
                {
                    if (!string.IsNullOrEmpty(msg)) _shoppingcartInstance.MessageController.Alert(msg);
                    return;
                }
            }
            _shoppingcartInstance.Checkout(CheckoutMode);
        }

        public bool OnSearchKeyChanged(string keyword)
        {
            return false;
        }
    }
}
