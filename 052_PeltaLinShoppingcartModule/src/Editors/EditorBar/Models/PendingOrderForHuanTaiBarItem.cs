/*
 * Toolbar item labelled 换台 that, when clicked, raises ShoppingcartEditorBarItemEvent with the
 * ShoppingcartEditorBarPendingOrderBarItem action. It is offered only when
 * PosClientContext.IsChineseFood is true and takes 999 as its default sort number. It needs only a
 * cart instance to be enabled and is hidden when the cart's TableUId is 0.
 */
namespace PeltaLin.ShoppingcartModule.Editors.EditorBar.Models {
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;

	/// <summary>
    /// 换台
    /// </summary>
    public class PendingOrderForHuanTaiBarItem : ShoppingcartEditorBarItemBase  {

        /// <summary>
        /// 构造<see cref="PendingOrderForHuanTaiBarItem"/>
        /// </summary>
        public PendingOrderForHuanTaiBarItem() : base(19, "换台".Localize()) {
            // Set in the constructor so the industry sort number, 999, becomes this item's default
            // position.
            this.DefaultSortNumber = GetIndustryDefaultSortNumber();
        }

        
        public override int GetIndustryDefaultSortNumber() {
            return 999;
        }

        /// <summary>
        /// 是否启用
        /// </summary>
        /// <returns></returns>
        public override bool Enable() {
            if (this.ShoppingcartInstance == null) { return false; }

            return true;
        }

		public override bool IsVisible() {
			// With no cart, ?. makes the comparison false and the item stays visible; only a cart
			// with TableUId 0 hides it.
			if (this.Shoppingcart?.TableUId == 0) { return false; }
			return true;
		}
        /// <summary>
        /// 状态 
        /// </summary>
        /// <returns></returns>
        public override bool IndustryDisplay() {
            return PosClientContext.IsChineseFood;
        }

        /// <summary>
        /// 点击事件
        /// </summary>
        public override void OnClick() {
            new ShoppingcartEditorBarItemEvent().RaiseEvent(new ShoppingcartEditorBarItemEventArgs(BarItemEventAction.ShoppingcartEditorBarPendingOrderBarItem));
        }

    }

}
