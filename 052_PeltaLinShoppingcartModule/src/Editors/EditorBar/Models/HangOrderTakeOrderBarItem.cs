/*
 * Toolbar item labelled 取单 that raises a HangOrderEvent when clicked. It is enabled when a cart
 * instance exists and the cart has items. It is visible outside the Normal industry version when
 * the cart has items and the base visibility check passes.
 */
namespace PeltaLin.ShoppingcartModule.Editors.EditorBar.Models {
    using PeltaLin.Domain.Events;
    using PeltaLin.Domain.Objects;
    using PeltaLin.UIKit;
    using System.Linq;
    /// <summary>
    /// 取单按钮
    /// </summary>
    public class HangOrderTakeOrderBarItem : ShoppingcartEditorBarItemBase {
        /// <summary>
        /// 构造<see cref="HangOrderTakeOrderBarItem"/>
        /// </summary>
        public HangOrderTakeOrderBarItem() : base(16, "取单".Localize()) {

        }

        #region IShowcaseFunctionBarItem Members

        /// <summary>
        /// Enable skips base.Enable, so any non-empty cart with an instance enables the item
        /// without a selected line.
        /// </summary>
        public override bool Enable() {

            if (this.ShoppingcartInstance == null) { return false; }
            if (this.Shoppingcart == null) { return false; }
            if (!this.Shoppingcart.Items.Any()) { return false; };
            return true;
        }
        /// <summary>
        /// Unlike Enable, visibility does not check ShoppingcartInstance, and the industry check
        /// runs before the cart checks.
        /// </summary>
        public override bool IsVisible() {
            if (PosClientContext.IndustryVersion == IndustryVersion.Normal) { return false; }
            if (this.Shoppingcart == null) { return false; }
            if (!this.Shoppingcart.Items.Any()) { return false; };

            return base.IsVisible();
        }

        public override bool IndustryDisplay() {
            if (PosClientContext.IndustryVersion == IndustryVersion.Normal) { return false; }
            return true;
        }

        #endregion

        /// <summary>
        /// 点击事件
        /// </summary>
        public override void OnClick() {
            HangOrderEventArgs eventArgs = new HangOrderEventArgs(HangOrderOprateType.SelfServiceOrder);
            new HangOrderEvent().RaiseEvent(eventArgs);
        }

    }

}
