/*
 * Applies AI scan results from the product selector to a shopping cart. Selected results add a
 * batch of scanned products, optionally removing an earlier batch first, and removed results take
 * out a whole batch or one unit. Cart items carry AIScanItems entries tagged with a scan batch id,
 * which is how a batch is found again later. Each helper changes the cart with checkout mode None
 * per item and runs Checkout once, with the caller's mode, at the end.
 */
using PeltaLin;
using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PosTouch._Model.Shoppingcart.Inputs
{
    public class AiScanProductHandler : IProductHandler
    {
        private IShoppingcart _shoppingcart;
        public AiScanProductHandler(IShoppingcart shoppingcart)
        {
            _shoppingcart = shoppingcart;
        }
        private bool AddProduct(ScanProductModel scanProductModel, ShoppingcartCheckoutMode mode, out string msg)
        {
            // An absent model or an empty product list is rejected before the cart is touched.
            if (scanProductModel == null || scanProductModel.Products == null || !scanProductModel.Products.Any())
            {
                msg = "商品不能未空！".Localize();
                return false;
            }

            foreach (var product in scanProductModel.Products)
            {
                var addProductModel = new AddProductModel(product);
                addProductModel.AiScanBatchId = scanProductModel.CurrentScanBacth;
                // Stops at the first product the cart refuses; products already added stay in the
                // cart and Checkout is not run.
                if (!_shoppingcart.AddProductWithDefaultQuantity(addProductModel, ShoppingcartCheckoutMode.None, out _, out msg))
                {
                    return false;
                }
            }

            _shoppingcart.Checkout(mode);
            msg = string.Empty;
            return true;
        }

        private bool RemoveBatch(Guid scanBatch,ShoppingcartCheckoutMode mode, out string msg)
        {
            // Matching items are gathered first and changed only after the ForEach pass ends.
            var removeList = new List<V_TicketItem>();
            _shoppingcart.ForEach((shoppingcart, Item, index) =>
            {
                if (Item.AIScanItems == null) return;
                if (!Item.AIScanItems.Any(o => o.ItemScanBatch == scanBatch))
                    return;

                removeList.Add(Item);
            });

               if (removeList.Count == 0)
            {
                msg = "未能从购物车中找到相关商品！".Localize();
                return false;
            }

            foreach (var removeItem in removeList)
            {
                if (removeItem.AIScanItems == null) continue;
                var items = removeItem.AIScanItems.Where(o => o.ItemScanBatch == scanBatch).ToList();
                if (items.Count == 0) continue;

                // The cart quantity drops by the batch's total, and those entries are then dropped
                // from the item; for example, entries of 2 and 1 for the batch lower the quantity
                // by 3.
                var quantity = items.Sum(o => o.Quantity);
                if (!_shoppingcart.DecreaseQuantity(removeItem, quantity, ShoppingcartCheckoutMode.None, out msg))
                {
                    return false;
                }

                removeItem.AIScanItems = removeItem.AIScanItems.Where(o => o.ItemScanBatch != scanBatch).ToList();
            }

            _shoppingcart.Checkout(mode);
            msg = string.Empty;
            return true;
        }

        private bool RemoveOneUnitProduct(string barcode,Guid scanBatch,ShoppingcartCheckoutMode mode, out string msg)
        {
            var V_TicketItem = _shoppingcart.First((shoppingcart, item, index) =>
            {
                // Matches on the item's own ScanBatch and full barcode, and only the first such
                // item is used.
                return item.ScanBatch == scanBatch && item.BelongProduct.fullBarcode == barcode;
            });

            if (V_TicketItem == null)
            {
                msg = "未能从购物车中找到相关商品！".Localize();
                return false;
            }

            if (!this._shoppingcart.RemoveOneUnitProduct(V_TicketItem, ShoppingcartCheckoutMode.None, out msg))
                return false;

            if(V_TicketItem != null && V_TicketItem.AIScanItems != null)
            {
                foreach (var item in V_TicketItem.AIScanItems)
                {
                    // Every entry of this batch loses one, and entries that reach zero are pruned
                    // below; for example, entries of 1 and 3 leave a single entry of 2.
                    if(item.ItemScanBatch == scanBatch)
                    {
                        item.Quantity--;
                    }
                }
                V_TicketItem.AIScanItems = V_TicketItem.AIScanItems.Where(o => o.Quantity > 0).ToList();
            }



            _shoppingcart.Checkout(mode);
            msg = string.Empty;
            return true;
        }
        public void OnSelected(ProductSelectorFunctionEntry functionEntry, ProductSelectorEntry entry, NodeSelectedResult productSelected)
        {
            if (productSelected.NodeType == "AiProduct")
            {
                if (productSelected is AiProductSelectedResult result)
                {
                    if(result.Rescan)
                    {
                        // On a rescan the previous batch is removed first; if that fails, for
                        // example because no cart item carries it, nothing from the new scan is
                        // added.
                        if (!RemoveBatch(result.RescanBatchId, ShoppingcartCheckoutMode.None, out var msg))
                        {
                            return;
                        }
                    }
                    var scanProductModel = new ScanProductModel()
                    {
                        CurrentScanBacth = result.AiScanBatchId,
                        Products = result.Products
                    };
                    // The new batch is added and the cart checked out with Force; the message is
                    // not used.
                    AddProduct(scanProductModel, ShoppingcartCheckoutMode.Force, out var msg2);
                }
            }
        }

        public void OnRemoved(ProductSelectorFunctionEntry functionEntry, ProductSelectorEntry entry, NodeSelectedResult productSelected)
        {
            if (productSelected.NodeType == "AiProduct")
            { 
                var result = productSelected as AiProductSelectedResult;
                // Removing a whole batch passes None to Checkout, unlike the Force used when one
                // unit is removed.
                if (!RemoveBatch(result.RescanBatchId, ShoppingcartCheckoutMode.None, out _))
                {
                    return;
                }
            }
            else if (productSelected.NodeType == "AiProductRemoveOneUnitItemResult")
            {
                if (productSelected is AiProductRemoveOneUnitItemResult result)
                {
                    RemoveOneUnitProduct(result.Barcode, result.AiScanBatchId, ShoppingcartCheckoutMode.Force, out var msg);
                }
            }
        }

        public bool OnSearchKeyChanged(string keyword)
        {
            // Search text is ignored; every keyword returns false.
            return false;
        }
    }
}
