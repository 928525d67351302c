/*
 * Handles gift-type promotion matches for the shopping cart, either interactively through
 * OnDiscount or silently through TryAutoDiscount. Both paths build a view model bound to the cart
 * and the owner window, and call its Init to put the gift products into the cart. After that they
 * either show an editor dialog or settle the items without one. After an interactive edit the cart
 * is checked out asynchronously whether the dialog was confirmed or not; a dialog that was not
 * confirmed first leads to CancelItems on the view model. TryAutoDiscount accepts only Type 1
 * matches and calls CancelItems whenever it cannot finish without the user.
 */
using cn.dalrerio.peltalin.checkout.vo;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;
using PeltaLin.ShoppingcartModule.PromotionGiftMatchEditor;
using System;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.ShoppingcartModule.Editors.PromotionGiftMatchEditor.ViewModels;
using PeltaLin.ShoppingcartModule.Editors.PromotionGiftMatchEditor.Views;
using PeltaLin.UIKit;

namespace PeltaLin.ShoppingcartModule.Editors.PromotionGiftMatchEditor.Models
{
    public class PromotionGiftMatchHandler : PromotionMatchHandler
    {
        /// <summary>
        /// Claims a match only when its runtime type is PromotionGiftMatch, which is the test the
        /// base class dispatch uses to pick this handler.
        /// </summary>
        public override bool Enable(PromotionMatch match)
        {
            return match is PromotionGiftMatch;
        }

        public override void OnDiscount(IShoppingcart shoppingcart, PromotionMatch match, IntPtr OwnerHwnd)
        {
            var giftMatch = match as PromotionGiftMatch;
            string msg;
            var msgController = InstanceFactory.Current.GetInstance<IMessageController>();
            // A match that is not a PromotionGiftMatch ends here with a localized alert and no
            // cart changes.
            if (giftMatch == null)
            {
                msg = LocalizeExtensions.Localize("搭赠类型无效！");
                msgController.Alert(msg);
                return;
            }
            // Only Type 1 and Type 3 do anything; any other value sets a localized message in msg
            // and returns without touching the cart or alerting.
            switch (giftMatch.Type)
            {
                case 1:
                    {
                        var viewModel = new PromotionFixedGiftMatchEditorViewModel();
                        viewModel.WindowHandle = OwnerHwnd;
                        viewModel.Shoppingcart = shoppingcart;
                        // Init adds the fixed gift products to the cart; when it fails, only a
                        // non-empty msg is alerted, and an empty one exits silently.
                        if (!viewModel.Init(giftMatch, out msg))
                        {
                            if (!string.IsNullOrEmpty(msg))
                            {
                                msgController.Alert(msg);
                            }
                            return;
                        }
                        else
                        {
                            // The dialog is needed only when at least one added item requires
                            // product attributes; if none does, no dialog opens and control falls
                            // through to the checkout below.
                            if (viewModel.Items.Any((o) =>
                            {
                                return o.IsRequestProductAttribute;
                            }))
                            {
                                var dialog = new PromotionFixedGiftMatchEditorView
                                {
                                    DataContext = viewModel
                                };
                                dialog.SetOwner(OwnerHwnd);
                                bool? dialogResult = dialog.ShowDialog();
                                // ShowDialog returns true only when the view set DialogResult
                                // after a passing Confirm; a cancel or a plain close yields false,
                                // so CancelItems runs before checkout.
                                if (dialogResult.HasValue && dialogResult.Value)
                                {
                                    viewModel.Shoppingcart.Checkout(ShoppingcartCheckoutMode.AsyncCheckout);
                                }
                                else
                                {
                                    viewModel.CancelItems();
                                    viewModel.Shoppingcart.Checkout(ShoppingcartCheckoutMode.AsyncCheckout);
                                }
                            }
                            // This checkout runs after every successful Type 1 Init, whether or
                            // not the dialog branch above ran.
                            viewModel.Shoppingcart.Checkout(ShoppingcartCheckoutMode.AsyncCheckout);
                        }
                    }
                    break;
                case 3:
                    {

                        // Type 3 uses the general editor and always shows the dialog, because it
                        // has no attribute test that could skip it.
                        var viewModel = new PromotionGiftMatchEditorViewModel();
                        viewModel.WindowHandle = OwnerHwnd;
                        viewModel.Shoppingcart = shoppingcart;

                        if (!viewModel.Init(giftMatch, out msg))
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
                    break;

                default:
                    msg = LocalizeExtensions.Localize("未知类型搭赠！");
                    break;
            }
        }

        /// <summary>
        /// Auto-applies only Type 1 gifts that need no user input and returns true with an empty
        /// msg once Confirm passes; no Checkout is called on this path.
        /// </summary>
        public override bool TryAutoDiscount(IShoppingcart shoppingcart, PromotionMatch match, IntPtr OwnerHwnd, out string msg)
        {
            msg = string.Empty;

            var giftMatch = match as PromotionGiftMatch;
            if (giftMatch == null || giftMatch.Type != 1)
            {
                return false;
            }

            var viewModel = new PromotionFixedGiftMatchEditorViewModel();
            viewModel.WindowHandle = OwnerHwnd;
            viewModel.Shoppingcart = shoppingcart;
            // Init may have put some items into the cart before failing, so every false return
            // from here on calls CancelItems first; msg keeps Init's message.
            if (!viewModel.Init(giftMatch, out msg))
            {
                viewModel.CancelItems();
                return false;
            }

            // Items that need product attributes require the dialog, so auto-apply gives up and
            // returns false with an empty msg.
            if (viewModel.Items.Any((o) =>
            {
                return o.IsRequestProductAttribute;
            }))
            {
                viewModel.CancelItems();
                return false;
            }

            if (!viewModel.Confirm(out msg))
            {
                viewModel.CancelItems();
                return false;
            }

            msg = string.Empty;
            return true;
        }
    }
}
