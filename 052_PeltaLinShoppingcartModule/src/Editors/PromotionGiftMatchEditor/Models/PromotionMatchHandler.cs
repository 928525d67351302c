/*
 * Defines the contract for promotion-match handlers and the two static entry points that route a
 * match to them. Handlers are obtained from InstanceFactory.GetInstances, and each handler's
 * Enable decides from the match whether it applies. Discount stops at the first enabled handler
 * and alerts when none applies. AutoDiscount lets every enabled handler try and reports success if
 * any of them did.
 */
using cn.dalrerio.peltalin.checkout.vo;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using System;

namespace PeltaLin.ShoppingcartModule.Editors.PromotionGiftMatchEditor.Models
{
    public abstract class PromotionMatchHandler
    {
        public abstract bool Enable(PromotionMatch match);

        public abstract void OnDiscount(IShoppingcart shoppingcart, PromotionMatch match, IntPtr OwnerHwnd);

        /// <summary>
        /// Default for handlers without a silent path: it reports failure with an empty message, so
        /// AutoDiscount never applies such handlers.
        /// </summary>
        public virtual bool TryAutoDiscount(IShoppingcart shoppingcart, PromotionMatch match, IntPtr OwnerHwnd, out string msg)
        {
            msg = string.Empty;
            return false;
        }

        public static void Discount(IShoppingcart shoppingcart, PromotionMatch match, IntPtr OwnerHwnd)
        {
            var handlers = InstanceFactory.Current.GetInstances<PromotionMatchHandler>();
            bool enable = false;
            foreach (var handle in handlers)
            {
                if (handle.Enable(match))
                {
                    handle.OnDiscount(shoppingcart, match, OwnerHwnd);
                    enable = true;
                    break;
                }
            }

            if (!enable)
            {
                string msg = LocalizeExtensions.Localize("促销类型无效！");
                var msgController = InstanceFactory.Current.GetInstance<IMessageController>();
                msgController.SetOwner(OwnerHwnd);
                msgController.Alert(msg);
            }

        }

        public static bool AutoDiscount(IShoppingcart shoppingcart, PromotionMatch match, IntPtr OwnerHwnd, out string msg)
        {
            msg = string.Empty;

            var handlers = InstanceFactory.Current.GetInstances<PromotionMatchHandler>();
            bool enable = false;
            // Preset so the result carries the invalid-type text when no handler is enabled; each
            // enabled handler overwrites it through its out parameter, so on failure the last
            // one's message is returned.
            msg = LocalizeExtensions.Localize("促销类型无效！");
            foreach (var handle in handlers)
            {
                if (handle.Enable(match))
                {
                    // Unlike Discount there is no break: if two enabled handlers return true and
                    // then false, enable stays true and msg is cleared below.
                    enable |= handle.TryAutoDiscount(shoppingcart, match, OwnerHwnd, out  msg);
                }
            }

            if (enable) msg = string.Empty;

            return enable;


        }

    }
}
