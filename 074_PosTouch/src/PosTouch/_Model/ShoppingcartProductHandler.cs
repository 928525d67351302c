/*
 * Routes a product-selector result into the shopping cart instance passed to the constructor,
 * picking how to add items from the kind of result. A combo group is added in one call with the
 * configured checkout mode. Product lists are added item by item with checkout suppressed, and a
 * single checkout follows only when every add succeeds. All of this runs inside a thread database
 * connection scope.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;

namespace PosTouch._Model
{
    internal partial class ShoppingcartProductHandler : IProductHandler
    {
        ShoppingcartInstance _shoppingcartInstance;
        public ShoppingcartProductHandler(ShoppingcartInstance shoppingcartInstance)
        {
            _shoppingcartInstance = shoppingcartInstance;
        }
        /// <summary>
        /// Checkout mode applied to combo-group adds and to the single checkout after a product
        /// list.
        /// </summary>
        public ShoppingcartCheckoutMode CheckoutMode { get; set; } = ShoppingcartCheckoutMode.OpenReceipt;

        public virtual void OnSelected(ProductSelectorFunctionEntry functionEntry, ProductSelectorEntry entry, NodeSelectedResult productSelected)
        {
            // The scope is disposed only after all adds and the final checkout have run.
            using (DBThreadConnection.GetThreadConnection())
            {
                if (productSelected is PromotionComboGroupSelectedResult promotionComboGroupSelectedResult)
                {
                    // Each combo-group selection always adds a quantity of 1.
                    _shoppingcartInstance.AddPromotionComboGroup(new AddPromotionComboGroupModel()
                    {
                        PromotionComboGroup = promotionComboGroupSelectedResult.PromotionComboGroup,
                        Quantity = 1
                    }, CheckoutMode);
                }
                else if (productSelected is AiProductSelectedResult aiProductSelectedResult)
                {
                    foreach (var product in aiProductSelectedResult.Products)
                    {
                        var addProductModel = new AddProductModel(product)
                        {
                            AiScanBatchId = aiProductSelectedResult.AiScanBatchId
                        };
                        // Mode None keeps each add from checking out on its own. A false result
                        // returns at once, so later products and the checkout are skipped, and
                        // this method does not undo items already added.
                        if (!_shoppingcartInstance.AddProductWithDefaultQuantity(addProductModel, ShoppingcartCheckoutMode.None))
                            return;
                    }
                    _shoppingcartInstance.Checkout(CheckoutMode);
                }
                else if (productSelected is ProductSelectedResult productSelectedResult)
                {
                    foreach (var product in productSelectedResult.Products)
                    {
                        var addProductModel = new AddProductModel(product)
                        {
                            Owner = new BaseWindowOwner(MenuRegisterManager.GetOwnerHandle())
                        };

                        // MixAndMatch entries add through the ticket item editor, and every other
                        // entry uses the plain default-quantity add.
                        if (entry == ProductSelectorEntry.MixAndMatch)
                        {
                            if (!_shoppingcartInstance.AddProductWithTicketItemEditorWithDefaultQuantity(addProductModel, ShoppingcartCheckoutMode.None))
                                return;
                        }
                        else
                        {
                            if (!_shoppingcartInstance.AddProductWithDefaultQuantity(addProductModel, ShoppingcartCheckoutMode.None))
                                return;
                        }
                    }
                    _shoppingcartInstance.Checkout(CheckoutMode);
                }
            }
        }
    }
}
