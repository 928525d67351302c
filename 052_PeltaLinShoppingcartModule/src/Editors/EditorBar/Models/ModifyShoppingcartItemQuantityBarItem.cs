/*
 * Toolbar editor for the selected line's quantity. A single product changes through the cart's
 * increase and decrease calls, while a combo-group line changes the whole group's package
 * quantity. Input arrives through SetNewQuantity, which stores the value and restarts a 100 ms
 * DispatcherTimer, so only the last value of a quick series is applied in Timer_Tick. Decreases
 * need a manager authorization that is cached per verification and cleared when the selection or
 * the cart instance changes. Selection and cart updates reload Quantity and the package from the
 * line.
 */
namespace PeltaLin.ShoppingcartModule.Editors.EditorBar.Models {
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.UIKit.Controls;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;

	/// <summary>
    /// 修改购物车项数量
    /// </summary>
    public class ModifyShoppingcartItemQuantityBarItem : ShoppingcartEditorBarItemBase {

        /// <summary>
        /// Debounce timer: SetNewQuantity restarts it, and Timer_Tick stops it before applying the
        /// pending value.
        /// </summary>
        private DispatcherTimer timerValueChanged;

        /// <summary>
        /// Backing value bound to the editor; RefreshQuantity writes it directly and raises the
        /// change itself.
        /// </summary>
        private decimal quantity;

        /// <summary>
        /// Latest typed value waiting for the timer; it is queued only if it differs from
        /// GetValidQuantity when entered.
        /// </summary>
        private decimal tempQuantity;

        /// <summary>
        /// Package of the selected combo-group line, or null for single products; it decides which
        /// change path SetQuantityChanged takes.
        /// </summary>
        private TicketItemPackage package;

        /// <summary>
        /// 构造<see cref="ModifyShoppingcartItemQuantityBarItem"/>
        /// </summary>
        public ModifyShoppingcartItemQuantityBarItem() : base(1, "修改数量".Localize()) {
            // Selects the data template that renders this item as a quantity editor.
            base.DataTemplateKey = "DataTemplate.ShoppingcartModule.EditorBar.ItemQuantityEditor";

            timerValueChanged = new DispatcherTimer();
            timerValueChanged.Interval = TimeSpan.FromMilliseconds(100);
            timerValueChanged.Tick += new EventHandler(Timer_Tick);
        }

        /// <summary>
        /// DispatcherTimer keeps ticking until stopped, so it is stopped first to apply each
        /// pending value only once.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e) {
            timerValueChanged.Stop();

            string msg;
            if (!this.SetQuantityChanged(tempQuantity, out msg)) {
                // A refused manager check returns an empty msg, so no extra alert follows it.
                if (!string.IsNullOrEmpty(msg)) {
                    IMessageController messageController = InstanceFactory.Current.GetInstance<IMessageController>();
                    messageController.SetOwner(this.Owner);
                    messageController.Alert(msg, null, null, null);
                }
                return;
            }
        }

        /// <summary>
        /// 根据购物车项获取修改数量的RECT
        /// </summary>
        /// <returns></returns>
        public override Rect GetDesignRect() {
            // Fixed design bounds (x 0, y 8, width 96, height 148), whatever line is selected.
            return new Rect(
                0,
                8,
                96,
                148
                );
        }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Quantity {
            get { return quantity; }
            set {
                this.quantity = value;
                this.RaiseNotifyPropertyChanged("Quantity");
            }
        }


        /// <summary>
        /// 在单品或套餐时获取当前总数量
        /// 防止用户输入之后未修改，然后其他地方进行了修改导致计算错误
        /// </summary>
        /// <returns></returns>
        public decimal GetValidQuantity() {
            // Reads the live value from the package or line instead of the cached field, so a
            // change made elsewhere is compared correctly; a package with null Qty counts as 1.
            if (this.package != null) {
                return this.package.Qty ?? 1;
            } else if (this.SelectedItem != null) {
                return this.SelectedItem.Quantity;
            } else {
                return this.Quantity;
            }
        }

        /// <summary>
        /// 设置数量
        /// </summary>
        /// <param name="newQuantity">新数量</param>
        /// <param name="msg"></param>
        /// <returns>设置是否成功</returns>
        public bool SetQuantityChanged(decimal newQuantity, out string msg) {
            try {
                if (this.ShoppingcartInstance != null) {
                    // Checkout is stopped before any change is attempted.
                    this.ShoppingcartInstance.AbortCheckout();
                }

                //套餐数量
                if (this.package != null) {
                    // On failure Quantity is reset from the package and raised, so the editor
                    // shows the real value again.
                    if (!ChangeQuantityPromotionComboGroup(newQuantity, this.package, out msg)) {
                        this.Quantity = this.package.Qty ?? 1;
                        return false;
                    }
                } else if (this.SelectedItem != null) { //单品数量
                    if (!ChangeQuantityProduct(newQuantity, out msg)) {
                        this.Quantity = this.SelectedItem.Quantity;
                        return false;
                    }
                }
            } catch (Exception ex) {
                LoggerFactory.GetLogger().ErrorAsync("ModifyShoppingcartItemQuantityBarItem.SetQuantityChanged异常", ex);
            }
            // The field is set without a change notification; with neither a package nor a
            // selected line, nothing is changed and true is returned.
            this.quantity = newQuantity;

            msg = string.Empty;
            return true;
        }

        //修改商品的数量
        private bool ChangeQuantityProduct(decimal newQuantity, out string msg) {
            // Works from the difference: a line at 3 with new value 5 gives +2 for
            // IncreaseQuantity; new value 1 gives -2, so 2 goes to DecreaseQuantity after the
            // manager check. Equal values do nothing and succeed.
            decimal increaseValue = newQuantity - this.SelectedItem.Quantity;
            if (increaseValue > decimal.Zero) {
                if (!this.ShoppingcartInstance.IncreaseQuantity(this.SelectedItem, increaseValue, ShoppingcartCheckoutMode.KeepItemSelection, out msg)) {
                    return false;
                }
            } else if (increaseValue < decimal.Zero) {
                //如果是减少数量的，需要执行店长验证。
                if (!this.CashierAuthentication(true, new CashierAuthVerify(CashierAuthKey.IsEnableDeleteProductRequest, true, 1))) {
                    msg = string.Empty;
                    return false;
                }

                if (!this.ShoppingcartInstance.DecreaseQuantity(this.SelectedItem, -increaseValue, ShoppingcartCheckoutMode.KeepItemSelection, out msg)) {
                    return false;
                }
            }

            msg = string.Empty;
            return true;
        }

        //更改套餐的数量
        private bool ChangeQuantityPromotionComboGroup(decimal newQuantity, TicketItemPackage package, out string msg) {

            // Null package Qty counts as 1, so typing 3 for such a group adds 2 groups through
            // IncreaseQuantityPromotionComboGroup.
            decimal increaseValue = newQuantity - (package.Qty ?? 1);//增加的值
            if (increaseValue > decimal.Zero) {
                // The group is identified by GroupBatchUId and PromotionComboGroupUId, and
                // OwnerHandle passes this item's Owner along.
                ModifyPromotionComboGroupModel modifyPromotionComboGroupModel = new ModifyPromotionComboGroupModel() { GroupBatchUId = package.GroupBatchUId, PromotionComboGroupUid = package.PromotionComboGroupUId };
                modifyPromotionComboGroupModel.OwnerHandle = this.Owner;
                if (!this.ShoppingcartInstance.IncreaseQuantityPromotionComboGroup(modifyPromotionComboGroupModel, increaseValue, ShoppingcartCheckoutMode.KeepItemSelection, out msg)) {
                    return false;
                }
            } else if (increaseValue < decimal.Zero) {
                // Same manager check as for single products, so both paths share one cached
                // approval.
                if (!this.CashierAuthentication(true, new CashierAuthVerify(CashierAuthKey.IsEnableDeleteProductRequest, true, 1))) {
                    msg = string.Empty;
                    return false;
                }
                RemovePromotionComboGroupModel removePromotionComboGroupModel = new RemovePromotionComboGroupModel() { GroupBatchUId = package.GroupBatchUId, PromotionComboGroupUid = package.PromotionComboGroupUId };
                removePromotionComboGroupModel.OwnerHandle = this.Owner;
                if (!this.ShoppingcartInstance.DecreaseQuantityPromotionComboGroup(removePromotionComboGroupModel, -increaseValue, ShoppingcartCheckoutMode.KeepItemSelection, out msg)) {
                    return false;
                }
            }//else nothing

            msg = string.Empty;
            return true;
        }


        #region IShowcaseFunctionBarItem Members


        /// <summary>
        /// 购物车项目选择改变时
        /// </summary>
        /// <param name="shoppingcart"></param>
        /// <param name="selectedItem"></param>
        public override void OnShoppingcartItemSelected(V_Ticket shoppingcart, V_TicketItem selectedItem) {
            // Moving to a different line discards the pending value and the cached approvals, so
            // an approval is not reused for another line; reselecting the same line keeps both.
            if (this.SelectedItem != selectedItem) {
                timerValueChanged.Stop();
                //清空权限认证记录。
                lock (((ICollection)cashierManagerAuths).SyncRoot) { cashierManagerAuths.Clear(); }
            }

            base.OnShoppingcartItemSelected(shoppingcart, selectedItem);
            // RefreshQuantity works from the passed cart and line, not from the properties.
            RefreshQuantity(shoppingcart, selectedItem);

        }// OnShoppingcartItemSelected


        /// <summary>
        /// 购物车填充时
        /// </summary>
        /// <param name="instance"></param>
        public override void UpdateShoppingcartInstance(IShoppingcart instance) {
            // A new cart instance drops the pending value and all cached approvals before the base
            // update, then reloads the quantity from the current properties.
            timerValueChanged.Stop();
            //清空权限认证记录。
            lock (((ICollection)cashierManagerAuths).SyncRoot) { cashierManagerAuths.Clear(); }
            base.UpdateShoppingcartInstance(instance);
            RefreshQuantity(this.Shoppingcart, this.SelectedItem);
        }

        private void RefreshQuantity(Domain.Objects.V_Ticket shoppingcart, Domain.Objects.V_TicketItem selectedItem) {
            package = null;
            if (selectedItem == null) {
                quantity = 0;
                this.RaiseNotifyPropertyChanged("Quantity");
                return;
            }
            // A nonzero GroupUId marks a combo-group line, whose editor shows the package quantity
            // instead of the line's own.
            if (selectedItem.GroupUId != 0) {
                this.OnPromotionComboGroupSelected(shoppingcart, selectedItem);
            } else {
                OnProductSelected(shoppingcart, selectedItem);
            }
        }

        private void OnProductSelected(V_Ticket shoppingcart, V_TicketItem selectedItem) {
            if (selectedItem != null) {
                quantity = selectedItem.Quantity;
                this.RaiseNotifyPropertyChanged("Quantity");
            }
        }

        private void OnPromotionComboGroupSelected(V_Ticket shoppingcart, V_TicketItem selectedItem) {
            if (selectedItem == null) { return; }
            TicketItemPackage package = selectedItem.Package;
            // A combo line with no Package keeps the previous Quantity, and package stays null, so
            // edits go through the single-product path.
            if (package == null) { return; }
            this.package = package;
            quantity = package.Qty ?? 1;
            this.RaiseNotifyPropertyChanged("Quantity");
        }

        /// <summary>
        /// 点击事件
        /// </summary>
        public override void OnClick() {

        }

        /// <summary>
        /// 判断能否修改数量
        /// </summary>
        /// <returns></returns>
        public override bool Enable() {
            if (!base.Enable()) { return false; }

            // Weighed, weight-barcode and timing lines are excluded, which also makes
            // SetNewQuantity ignore input for them.
            if (this.ShoppingcartInstance.IsWeightProductOrWeightBarcodeProduct(this.SelectedItem)) { return false; }
            if (this.ShoppingcartInstance.IsTimingProduct(this.SelectedItem)) { return false; }
            return true;
        }

        #endregion

        #region 条目管理策略

        /// <summary>
        /// Cache of manager approvals: the key is the requested verification and the value is the
        /// approving manager's UId. It is guarded by the collection's SyncRoot and cleared on
        /// selection or cart changes.
        /// </summary>
        private Dictionary<CashierAuthVerify, long> cashierManagerAuths = new Dictionary<CashierAuthVerify, long>();

        public bool CashierAuthentication(bool enableChangeCashier, CashierAuthVerify cashierAuthKey) {
            lock (((ICollection)cashierManagerAuths).SyncRoot) {
                // Matches on CashierAuthKey, NullIsEnable and EnableValue, so a newly built but
                // equal request finds a stored approval.
                CashierAuthVerify curVerify = cashierManagerAuths.Keys.FirstOrDefault(o => o.CashierAuthKey == cashierAuthKey.CashierAuthKey && o.NullIsEnable == cashierAuthKey.NullIsEnable && o.EnableValue == cashierAuthKey.EnableValue);
                long managerUid = 0;
                // A cached entry with a nonzero manager UId skips the request entirely.
                if (curVerify != null && cashierManagerAuths.TryGetValue(curVerify, out managerUid) && managerUid != 0) {
                    //已经验证过
                    return true;
                }
            }

            RequestCashierManagerEventArgs eventArgs = new RequestCashierManagerEventArgs() { CashierAuthVerify = cashierAuthKey, EnableUseCashierManagerAuth = enableChangeCashier };
            // The event is raised outside the lock, so the lock is not held while the handler
            // runs.
            new RequestCashierManagerEvent().RaiseEvent(eventArgs);
            if (eventArgs.IsSuccessed) {
                // A success without a manager UId is not cached, so the next decrease asks again.
                if (eventArgs.CashierManagerUid != 0) {
                    lock (((ICollection)cashierManagerAuths).SyncRoot) { cashierManagerAuths.Add(cashierAuthKey, eventArgs.CashierManagerUid); }
                }
            }

            return eventArgs.IsSuccessed;
        }
        #endregion

        internal void SetNewQuantity(decimal newValue) {
            this.tempQuantity = newValue;

            // Input is dropped when the item is disabled or equals the live quantity; for example,
            // with the line at 2, typing 2 stops the timer and typing 4 restarts the 100 ms wait.
            if (!this.Enable() || this.tempQuantity == this.GetValidQuantity()) {
                timerValueChanged.Stop();
                return;
            } else {
                // Stop then Start restarts the interval, so each new value pushes the apply back
                // by a full 100 ms.
                timerValueChanged.Stop();
                timerValueChanged.Start();
            }
        }
    }
}
