/*
 * Toolbar item that raises a HangOrderEvent of type SelfServiceOrder when clicked, leaving the
 * work to the event's handlers. It is enabled only when a cart instance and a cart exist and the
 * cart has at least one item. It is visible only under those same cart conditions, outside the
 * Normal industry version, and when the base visibility check passes.
 */
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Events;
using PeltaLin.UIKit;

namespace PeltaLin.ShoppingcartModule.Editors.EditorBar.Models
{
    /// <summary>
    /// 自助单基础
    /// </summary>
    public class HangOrderSelfServiceOrder : ShoppingcartEditorBarItemBase
    {
        /// <summary>
        /// 构造<see cref="HangOrderSelfServiceOrder"/>
        /// </summary>
        public HangOrderSelfServiceOrder() : base(18, "自助单".Localize()) { }

        #region IShowcaseFunctionBarItem Members

        public override bool Enable()
        {

            if (this.ShoppingcartInstance == null) { return false; }
            if (this.Shoppingcart == null) { return false; }
            // An empty cart disables the item; Enable does not consult base.Enable, so no selected
            // line is needed.
            if (!this.Shoppingcart.Items.Any()) { return false; };
            return true;
        }

        public override bool IsVisible()
        {
            if (this.ShoppingcartInstance == null) { return false; }
            if (this.Shoppingcart == null) { return false; }

            if (!this.Shoppingcart.Items.Any()) { return false; };

            // The industry check is repeated from IndustryDisplay so visibility also depends on
            // it.
            if (PosClientContext.IndustryVersion == IndustryVersion.Normal) { return false; }

            return base.IsVisible();
        }

        public override bool IndustryDisplay()
        {
            if (PosClientContext.IndustryVersion == IndustryVersion.Normal) { return false; }
            return true;
        }

        #endregion

        /// <summary>
        /// 点击事件
        /// </summary>
        public override void OnClick()
        {
            HangOrderEventArgs eventArgs = new HangOrderEventArgs(HangOrderOprateType.SelfServiceOrder);
            new HangOrderEvent().RaiseEvent(eventArgs);
        }

    }
}
