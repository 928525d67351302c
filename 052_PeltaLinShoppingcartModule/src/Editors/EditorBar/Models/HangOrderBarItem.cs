/*
 * Toolbar button that hangs the current order through the cart's hang-order handler, and is shown
 * only outside the Normal industry version. When the handler reports failure, its message is shown
 * in an alert owned by this item's window. If there is no handler, the click does nothing.
 */
namespace PeltaLin.ShoppingcartModule.Editors.EditorBar.Models {
    using PeltaLin.Core;
    using PeltaLin.Domain.Objects;
    using PeltaLin.UIKit.Controls;

    /// <summary>
    /// 挂单按钮
    /// </summary>
    public class HangOrderBarItem : ShoppingcartEditorBarItemBase {

        /// <summary>
        /// 构造<see cref="HangOrderBarItem"/>
        /// </summary>
        public HangOrderBarItem() : base(20, "挂单".Localize()) { }

        public override bool Enable() {
            if (!base.Enable()) { return false; }
            return true;
        }

        public override bool IndustryDisplay() {
            if (PosClientContext.IndustryVersion == IndustryVersion.Normal) { return false; }
            return true;
        }

        /// <summary>
        /// 点击事件
        /// </summary>
        public override void OnClick() {
            IHangOrderHandler hangOrderHandler = this.ShoppingcartInstance.GetHangOrderHandler();
            if (hangOrderHandler == null) { return; }
            string msg = string.Empty;
            // Any failure raises an alert here, even when msg is empty.
            if (!hangOrderHandler.DoHangOrder(out msg)) {
                IMessageController messageController = InstanceFactory.Current.GetInstance<IMessageController>();
                messageController.SetOwner(this.Owner);
                messageController.Alert(msg, null, null, null);
            }
        }
    }
}
