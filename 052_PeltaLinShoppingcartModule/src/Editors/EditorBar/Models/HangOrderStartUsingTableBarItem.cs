/*
 * Toolbar item labelled 开台 that raises a HangOrderEvent of type StartUsingTable when clicked. It
 * is enabled whenever a cart instance exists and its cart holds at least one item. It is visible
 * under those conditions, outside the Normal industry version, and when the base visibility check
 * passes.
 */
namespace PeltaLin.ShoppingcartModule.Editors.EditorBar.Models {
    using PeltaLin.Domain.Events;
    using PeltaLin.Domain.Objects;
    using PeltaLin.UIKit;
    using System.Linq;

    /// <summary>
    /// 开台
    /// </summary>
    public class HangOrderStartUsingTableBarItem : ShoppingcartEditorBarItemBase {

        /// <summary>
        /// 构造<see cref="HangOrderStartUsingTableBarItem"/>
        /// </summary>
        public HangOrderStartUsingTableBarItem() : base(17, "开台".Localize()) {
        }

        #region IShowcaseFunctionBarItem Members

        /// <summary>
        /// Enable skips base.Enable and checks only that a cart instance and a non-empty cart
        /// exist.
        /// </summary>
        public override bool Enable() {

            if (this.ShoppingcartInstance == null) { return false; }
            if (this.Shoppingcart == null) { return false; }
            if (!this.Shoppingcart.Items.Any()) { return false; };
            return true;
        }

        public override bool IsVisible() {
            if (this.ShoppingcartInstance == null) { return false; }
            if (this.Shoppingcart == null) { return false; }

            if (!this.Shoppingcart.Items.Any()) { return false; };

            // The industry check is repeated from IndustryDisplay so an item hidden by industry is
            // also invisible here.
            if (PosClientContext.IndustryVersion == IndustryVersion.Normal) { return false; }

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
            // The operation type StartUsingTable is what tells the event's handlers which action
            // this click asks for; this item does nothing else.
            HangOrderEventArgs eventArgs = new HangOrderEventArgs(HangOrderOprateType.StartUsingTable);
            new HangOrderEvent().RaiseEvent(eventArgs);
        }

    }
}
