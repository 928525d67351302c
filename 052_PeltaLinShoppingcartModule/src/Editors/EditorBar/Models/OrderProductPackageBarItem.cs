/*
 * Toolbar item that packs or unpacks the whole order through the IPackageProductInput obtained
 * from the cart instance. The order counts as packed when any line, or any line's package, is
 * marked IsProductPacked, and this is checked afresh each time. That check sets the caption on
 * selection and decides whether a click calls OnPack or OnUnpack. The item is shown only outside
 * the Normal industry version.
 */
namespace PeltaLin.ShoppingcartModule.Editors.EditorBar.Models {
    using PeltaLin.Core;
    using PeltaLin.Domain.Objects;
    using PeltaLin.UIKit.Controls;
    using System.Linq;

    /// <summary>
    /// 整单打包
    /// </summary>
    public class OrderProductPackageBarItem : ShoppingcartEditorBarItemBase {
        /// <summary>
        /// Taken from the instance in UpdateShoppingcartInstance; null disables the item and makes
        /// clicks do nothing.
        /// </summary>
        private IPackageProductInput packageProductInput;

        /// <summary>
        /// 构造<see cref="OrderProductPackageBarItem"/>
        /// </summary>
        public OrderProductPackageBarItem() : base(9, "整单打包".Localize()) {

        }

        public override bool IndustryDisplay() {
            if (PosClientContext.IndustryVersion == IndustryVersion.Normal) { return false; }

            return true;
        }

        #region IShowcaseFunctionBarItem Members

        public override bool Enable() {
            if (this.ShoppingcartInstance == null) { return false; }
            if (this.packageProductInput == null) { return false; }
            // base.Enable is not consulted, so no selected line is required, only a non-empty
            // cart.
            if (this.Shoppingcart == null || this.Shoppingcart.Items == null || this.Shoppingcart.Items.Count == 0) { return false; }
            return true;
        }

        #endregion

        private bool IsPacked(V_Ticket shoppingcart) {
            // One packed line or packed package is enough; a null cart or item list gives false.
            return shoppingcart?.Items?.Any(o => o.IsProductPacked) == true || shoppingcart?.Items?.Any(o => o.Package != null && o.Package.IsProductPacked) == true;
        }


        public override void OnShoppingcartItemSelected(V_Ticket shoppingcart, V_TicketItem selectedItem) {
            base.OnShoppingcartItemSelected(shoppingcart, selectedItem);
            if (this.IsPacked(shoppingcart)) {
                this.Caption = "取消整单打包".Localize();
            } else {
                this.Caption = "整单打包".Localize();
            }
            this.RaiseNotifyPropertyChanged("Caption");
        }

        public override void UpdateShoppingcartInstance(IShoppingcart instance) {
            // Set before the base update so it always belongs to the new instance; a null instance
            // clears it.
            this.packageProductInput = instance?.GetPackageProductInput();
            base.UpdateShoppingcartInstance(instance);
        }

        /// <summary>
        /// 点击事件
        /// </summary>
        public override void OnClick() {
            if (this.packageProductInput == null) { return; }

            string msg;
            bool result = false;
            if (this.IsPacked(this.Shoppingcart)) {
                result = this.packageProductInput.OnUnpack(ShoppingcartCheckoutMode.KeepItemSelection, out msg);
            } else {
                result = this.packageProductInput.OnPack(ShoppingcartCheckoutMode.KeepItemSelection, out msg);
            }
            // A failure with an empty message shows no alert.
            if (!result && !string.IsNullOrEmpty(msg)) {
                IMessageController messageController = InstanceFactory.Current.GetInstance<IMessageController>();
                messageController.SetOwner(this.Owner);
                messageController.Alert(msg, null, null, null);
            }
        }
    }
}
