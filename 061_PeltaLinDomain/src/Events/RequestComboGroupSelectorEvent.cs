/*
 * Declares the combo-group selector event. Its arguments hold the combo group, the promotion rule,
 * the requested quantity, the combo items already in the shopping cart and those chosen, and a
 * result flag and message. IsAdd and IsModify use the in-cart items to tell adding from editing.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.Domain.Events
{
    public class RequestComboGroupSelectorEvent : BaseEvent<ComboGroupSelectorEventArgs>
    {
    }

    public class ComboGroupSelectorEventArgs : BaseWindowOwner
    {
        public PromotionComboGroup PromotionComboGroup { get; set; }

        public long? CustomerPassProductUid { get; set; }

        public PromotionRule PromotionRule { get; set; }

        public bool IsSuccessed { get; set; }

        public string Msg { get; set; }

        /// <summary>
        /// Starts at 1, so a request that never sets Quantity asks for one.
        /// </summary>
        public decimal Quantity { get; set; } = 1;

        public IEnumerable<PackageProductEditorResultItem> ComboGroupItemsInShoppingcart { get; set; }

        public IEnumerable<PackageProductEditorResultItem> ComboGroupItems { get; set; }

        public decimal ComboGroupQuantity { get; set; }

        public ThirdCouponInfo ThirdCouponInfo { get; set; }

        public int SelectType { get; set; }

        public bool IsAdd()
        {
            // Null or empty means nothing of this group is in the cart yet, so this is an add.
            // Count() walks the sequence again on each call.
            return ComboGroupItemsInShoppingcart == null || ComboGroupItemsInShoppingcart.Count() == 0 ? true : false;
        }

        public bool IsModify()
        {
            // Always the opposite of IsAdd, so a non-empty in-cart item list means the request
            // edits an existing group.
            return !IsAdd();
        }
    }
}
