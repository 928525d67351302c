/*
 * Extends the gift editor view model for fixed gifts. Init loads the products named in a gift
 * match's fixed gift table and fixed requirement table, and adds each one to the cart as an
 * editable item. Products are fetched in two batches, one per table, then matched by uid entry by
 * entry, gifts first and requirements second. Any failed entry removes every item added so far and
 * stops Init. Confirm later refuses to pass until each attribute-requiring item has attributes
 * chosen.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Core;
using System.Linq;
using PeltaLin.ShoppingcartModule.PromotionGiftMatchEditor;
using cn.dalrerio.peltalin.checkout.vo;

namespace PeltaLin.ShoppingcartModule.Editors.PromotionGiftMatchEditor.ViewModels
{
    public class PromotionFixedGiftMatchEditorViewModel : PromotionGiftMatchEditorViewModel
    {
        /// <summary>
        /// Both repositories are resolved from InstanceFactory when the view model is constructed.
        /// </summary>
        private IProductRepository productRepository = InstanceFactory.Current.GetInstance<IProductRepository>();
        private IProductAttributeRepository productAttributeRepository = InstanceFactory.Current.GetInstance<IProductAttributeRepository>();

        public bool Init(PromotionGiftMatch promotionGiftMatch, out string msg)
        {
            msg = string.Empty;

            var giftWithFixed = promotionGiftMatch.GiftWithFixed.Keys;
            var giftProducts = productRepository.GetPoductListByUids(giftWithFixed);

            var requireWithFixed = promotionGiftMatch.RequireWithFixed.Keys;
            var requireProducts = productRepository.GetPoductListByUids(requireWithFixed);

            PromotionName = promotionGiftMatch.Promotion.PromotionRule.Name;

            // Each entry maps a product uid to its quantity; the first failure returns false with
            // that entry's message, and later entries are never added.
            foreach (var keyValueItem in promotionGiftMatch.GiftWithFixed)
            {
                if (!AddFixProduct(giftProducts, keyValueItem, out  msg))
                {
                    return false;
                }
            }

            foreach (var keyValueItem in promotionGiftMatch.RequireWithFixed)
            {
                if (!AddFixProduct(requireProducts, keyValueItem, out  msg))
                {
                    return false;
                }
            }

            return true;
        }

        private bool AddFixProduct(IEnumerable<Product> products, KeyValuePair<long, decimal> keyValueItem, out string msg)
        {

            bool success = true;
            msg = string.Empty;

            Product product = products.FirstOrDefault((o) =>
            {
                return o.uId == keyValueItem.Key;
            });

            // A uid missing from the batch result clears all items; the loop keeps removing index
            // 0 until the count reaches zero, so it relies on Remove taking the item out of Items.
            if (product == null)
            {
                msg = LocalizeExtensions.Localize("未能找到固定搭赠商品！UID:") + keyValueItem.Key;
                var num = 0;
                while (Items.Count > 0)
                {
                    Items[num].Remove();
                }

                success = false;

                return success;

            }

            var productAttributePackageList = productAttributeRepository.GetProductAttributePackage(product.uId);
            // Worked out before the add so that the item model can tell the handlers whether the
            // dialog or Confirm has to check this item.
            var IsRequestProductAttribute = Shoppingcart.HasRequestProductAttributePackage(productAttributePackageList);

            var addproduct = new AddProductModel(product, keyValueItem.Value)
            {
                Owner = (PeltaLin.UIKit.Controls.BaseWindowOwner)this.WindowHandle,
                SkipRequestTicketItemEditor = true
            };

            V_TicketItem addedproduct;

            // Mode None adds the product to the cart without checking out.
            success = Shoppingcart.AddProductWithDefaultQuantity(addproduct, ShoppingcartCheckoutMode.None, out addedproduct);
            if (success)
            {
                Items.Add(new PromotionGiftMatchItemViewModel(addedproduct, Shoppingcart, this)
                {
                    IsRequestProductAttribute = IsRequestProductAttribute
                });
            }
            else
            {
                // A failed add also clears every item added so far, but msg stays empty here, so
                // the handlers show no alert.
                var num = 0;
                while (Items.Count > 0)
                {
                    Items[num].Remove();
                }

                success = false;

            }

            return success;

        }

        internal override bool Confirm(out string msg)
        {

            // Only flagged items are checked; a flagged item whose ProductAttributes is null or
            // empty stops the loop, and its name goes into the message.
            foreach (var item in Items)
            {
                if (item.IsRequestProductAttribute)
                {
                    if (item.ProductAttributes == null || !item.ProductAttributes.Any())
                    {
                        msg = string.Format(LocalizeExtensions.Localize("商品【{0}】存在必选口味！"), item.Name);
                        return false;
                    }
                }
            }

            msg = string.Empty;
            return true;
        }
    }
}
