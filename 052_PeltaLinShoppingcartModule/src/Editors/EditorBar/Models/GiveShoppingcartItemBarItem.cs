/*
 * Toolbar item that marks the selected cart line as a gift, or removes that mark, when clicked or
 * when the Given hotkey is pressed. Enable gates both routes: the line must have a product whose
 * isGift is 1 and must not belong to a combo group (GroupUId 0). Giving first passes an
 * authorization check and an optional reason dialog. It then stops the cart's checkout, edits the
 * line and runs checkout again, keeping the selection. The caption is refreshed on every selection
 * from the line's discount details.
 */
namespace PeltaLin.ShoppingcartModule.Editors.EditorBar.Models {
    using PeltaLin.Core;
    using PeltaLin.Domain.Events;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Repositories;
    using PeltaLin.ShoppingcartModule.Remark.ViewModels;
    using PeltaLin.ShoppingcartModule.Remark.Views;
    using PeltaLin.UIKit;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// 赠送购物车项条目
    /// </summary>
    public class GiveShoppingcartItemBarItem : ShoppingcartEditorBarItemBase {

        /// <summary>
        /// 构造<see cref="GiveShoppingcartItemBarItem"/>
        /// </summary>
        public GiveShoppingcartItemBarItem() : base(4, "Key_Gift_Shoppingcart_Item".Localize("Full", "赠送")) {
        }

        #region IShowcaseFunctionBarItem Members

        /// <summary>
        /// Binds the Given hotkey action to OnHotkey, which repeats the guards of Enable before
        /// reaching OnClick.
        /// </summary>
        public override PeltaLinShortcutKeyInfo[] GetShortcutKeyInfos() {
            return new PeltaLinShortcutKeyInfo[] { new PeltaLinShortcutKeyInfo(HotKeyActionType.Given, OnHotkey) };
        }

        public override bool Enable() {
            if (!base.Enable()) { return false; }

            Product product = this.SelectedItem.BelongProduct;
            if (product == null) { return false; }
            // Only products flagged isGift == 1 may be given; a null product also disables the
            // item.
            if (product.isGift != 1) { return false; }

            // Lines in a combo group (nonzero GroupUId) are excluded, so giving applies to single
            // products only.
            if (this.SelectedItem.GroupUId != 0) { return false; }
            return true;
        }

        #endregion
        public void OnHotkey() {
            // The hotkey can fire whether or not the button is enabled, so the cart instance and
            // Enable are checked here again.
            if (this.ShoppingcartInstance == null) { return; }
            if (!this.Enable()) { return; }
            this.OnClick();
        }

        /// <summary>
        /// 点击事件
        /// </summary>
        public override void OnClick() {
            // The toggle reads IsGive on the line, while the caption is chosen from
            // DiscountDetails in OnShoppingcartItemSelected.
            if (this.SelectedItem.IsGive) {
                this.UnsetGift();
            } else {
                this.SetGift();
            }
        }

        private void SetGift() {
            // The authorization check runs first; if it fails, nothing is changed and no reason
            // dialog is shown.
            if (!Cashier.Current.AuthVerifyForGift(this.SelectedItem.ProductUId, true)) { return; }
            string giveReason;
            if (!CheckReason(out giveReason)) { return; }

            // Checkout is aborted before the line is edited and run again afterwards with
            // KeepItemSelection, so totals are recomputed once and the same line stays selected.
            this.ShoppingcartInstance.AbortCheckout();

            this.SelectedItem.IsGive = true;
            this.SelectedItem.ManualDiscount = 100;
            this.SelectedItem.ManualPrice = null;
            // An empty reason (dialog turned off, or confirmed blank) leaves GiveReason and Remark
            // untouched; otherwise the reason is appended to the existing remark text.
            if (!string.IsNullOrEmpty(giveReason)) {
                this.SelectedItem.GiveReason = giveReason;
                this.SelectedItem.Remark = string.Format("{0} 赠送原因:{1}".Localize(), this.SelectedItem.Remark, giveReason);
            }
            this.ShoppingcartInstance.Checkout(ShoppingcartCheckoutMode.KeepItemSelection);
        }

        private bool CheckReason(out string giveReason) {
            giveReason = string.Empty;
            // The dialog appears only when the user config GiveReasonCheckKey equals "1";
            // otherwise the method returns true with an empty reason.
            if (InstanceFactory.Current.GetInstance<IUserConfigRepository>().EqualsValue(UserConfigKeys.GiveReasonCheckKey, "1")) {
                GiveReasonViewModel reasonViewModel = new GiveReasonViewModel(string.Empty);
                List<Remark.ViewModels.RemarkViewModel> viewModels = new List<Remark.ViewModels.RemarkViewModel>();
                viewModels.Add(reasonViewModel);
                RemarkEditorPage remarkEditorPage = new RemarkEditorPage();
                remarkEditorPage.SetPageData(viewModels);
                remarkEditorPage.SetOwner(this.Owner);
                remarkEditorPage.ShowDialog();

                // Cancelling the dialog returns false, which stops SetGift before checkout is
                // aborted.
                if (!reasonViewModel.IsConfirmed) { return false; }

                giveReason = reasonViewModel.Remark;
            }
            return true;
        }

        private void UnsetGift() {
            this.ShoppingcartInstance.AbortCheckout();
            // Clears the gift flag and reason and writes the same ManualDiscount and ManualPrice
            // values as SetGift; the reason text appended to Remark when giving is left in place.
            this.SelectedItem.IsGive = false;
            this.SelectedItem.ManualDiscount = 100;
            this.SelectedItem.ManualPrice = null;
            this.SelectedItem.GiveReason = null;
            this.ShoppingcartInstance.Checkout(ShoppingcartCheckoutMode.KeepItemSelection);
        }

        /// <summary>
        /// 执行店长验证
        /// </summary>
        /// <param name="enableChangeCashier">是否能切换到店长</param>
        /// <param name="cashierAuthKey">店长权限唯一标识</param>
        /// <returns>验证是否成功</returns>
        public bool CashierAuthentication(bool enableChangeCashier, CashierAuthVerify cashierAuthKey) {

            // The result comes from whichever handler processes RequestCashierManagerEvent and
            // sets IsSuccessed on this shared args object; OwnerHandle carries this item's Owner.
            RequestCashierManagerEventArgs eventArgs = new RequestCashierManagerEventArgs() { CashierAuthVerify = cashierAuthKey, EnableUseCashierManagerAuth = enableChangeCashier };
            eventArgs.OwnerHandle = this.Owner;
            new RequestCashierManagerEvent().RaiseEvent(eventArgs);
            return eventArgs.IsSuccessed;
        }

        public override void OnShoppingcartItemSelected(Domain.Objects.V_Ticket shoppingcart, Domain.Objects.V_TicketItem selectedItem) {
            base.OnShoppingcartItemSelected(shoppingcart, selectedItem);
            if (selectedItem != null) {
                // The caption reads 取消赠送 only when a discount detail of type ITEM_MANUAL_GIFT
                // exists; a null DiscountDetails or a null item gives 赠送.
                if (selectedItem.DiscountDetails?.Any(o => o.discountType == "ITEM_MANUAL_GIFT") == true) {
                    this.Caption = "取消赠送".Localize();
                } else {
                    this.Caption = "赠送".Localize();
                }
            } else {
                this.Caption = "赠送".Localize();
            }
            // The change is raised by hand so bindings pick up the new caption after each
            // selection.
            this.RaiseNotifyPropertyChanged("Caption");
        }
    }
}
