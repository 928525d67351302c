/*
 * Handles redemption promotion matches in two ways: the general gift editor dialog for manual
 * selection, and a silent path that adds a single redeemable product straight to the cart.
 * OnDiscount initialises the editor view model against the cart, shows the dialog and then checks
 * out asynchronously, calling CancelItems first when the dialog was not confirmed. TryAutoDiscount
 * succeeds only when the selection rule names exactly one product and nothing else, and that
 * product has no required attribute package.
 */
using cn.dalrerio.peltalin.checkout.vo;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;
using PeltaLin.ShoppingcartModule.Editors.PromotionGiftMatchEditor.Views;
using PeltaLin.ShoppingcartModule.PromotionGiftMatchEditor;
using System;
using System.Linq;
using System.Collections.Generic;
using PeltaLin.UIKit;
using PeltaLin.Core;
using PeltaLin.Domain.Repositories;

namespace PeltaLin.ShoppingcartModule.Editors.PromotionGiftMatchEditor.Models
{
    public class PromotionRedemptionMatchHandler : PromotionMatchHandler
    {
        public override bool Enable(PromotionMatch match)
        {
            return match is PromotionRedemptionMatch;
        }

        public override void OnDiscount(IShoppingcart shoppingcart, PromotionMatch match, IntPtr OwnerHwnd)
        {
            string msg;
            var msgController = InstanceFactory.Current.GetInstance<IMessageController>();

            var viewModel = new PromotionGiftMatchEditorViewModel();
            viewModel.WindowHandle = OwnerHwnd;
            viewModel.Shoppingcart = shoppingcart;
            // Init receives the match as a plain PromotionMatch; a false return with an empty
            // message exits without an alert.
            if (!viewModel.Init(match, out msg))
            {
                if (!string.IsNullOrEmpty(msg))
                {
                    msgController.Alert(msg);
                }
                return;
            }

            var dialog = new PromotionGiftMatchEditorView
            {
                DataContext = viewModel
            };
            dialog.SetOwner(OwnerHwnd);
            bool? dialogResult = dialog.ShowDialog();
            // Only a confirmed dialog skips CancelItems; checkout follows in both cases.
            if (dialogResult.HasValue && dialogResult.Value)
            {
                viewModel.Shoppingcart.Checkout(ShoppingcartCheckoutMode.AsyncCheckout);
            }
            else
            {
                viewModel.CancelItems();
                viewModel.Shoppingcart.Checkout(ShoppingcartCheckoutMode.AsyncCheckout);
            }
            msg = string.Empty;
        }

        public override bool TryAutoDiscount(IShoppingcart shoppingcart, PromotionMatch match, IntPtr OwnerHwnd, out string msg)
        {
            msg = string.Empty;

            var redemptionMatch = match as PromotionRedemptionMatch;
            if (redemptionMatch == null)
            {
                return false;
            }

            var selectionRule = redemptionMatch.GetSelectionRule();
            // Exactly one included product is required, so a rule that lists two products, or
            // none, is left to the dialog.
            if (selectionRule == null || selectionRule.IncludeProductUids == null || selectionRule.IncludeProductUids.Count != 1)
            {
                return false;
            }

            // Any broader criterion (all products, categories, tags or any exclusion) makes the
            // choice ambiguous, so auto-apply declines with an empty message.
            if (selectionRule.IncludeAll || HasItems(selectionRule.IncludeCategoryUids) || HasItems(selectionRule.IncludeTagUids) || HasItems(selectionRule.ExceptProductUids) || HasItems(selectionRule.ExceptCategoryUids) || HasItems(selectionRule.ExceptTagUids))
            {
                return false;
            }

            var productUid = selectionRule.IncludeProductUids.First();
            var productRepository = InstanceFactory.Current.GetInstance<IProductRepository>();
            var productAttributeRepository = InstanceFactory.Current.GetInstance<IProductAttributeRepository>();
            var product = productRepository.GetProductByUId(productUid);
            if (product == null)
            {
                msg = LocalizeExtensions.Localize("未能找到换购商品！UID:") + productUid;
                return false;
            }

            var productAttributePackageList = productAttributeRepository.GetProductAttributePackage(product.uId);
            // A product whose attribute package must be filled in needs user input, so it is not
            // added silently.
            if (shoppingcart.HasRequestProductAttributePackage(productAttributePackageList))
            {
                return false;
            }

            var quantity = redemptionMatch.GetOptionQuantity();
            // A missing or non-positive quantity falls back to one, so an option quantity of 0 or
            // -2 adds a single unit.
            if (!quantity.HasValue || quantity.Value <= 0)
            {
                quantity = 1;
            }

            var addproduct = new AddProductModel(product, quantity.Value)
            {
                Owner = (BaseWindowOwner)OwnerHwnd,
                SkipRequestTicketItemEditor = true
            };

            V_TicketItem addedproduct;
            // Mode None adds the product without a checkout; the add call's own result and message
            // become this method's result.
            return shoppingcart.AddProductWithDefaultQuantity(addproduct, ShoppingcartCheckoutMode.None, out addedproduct, out msg);
        }

        /// <summary>
        /// Treats null and empty alike, so an unset exclusion list does not block auto-apply.
        /// </summary>
        private bool HasItems(IEnumerable<long> items)
        {
            return items != null && items.Any();
        }
    }
}
