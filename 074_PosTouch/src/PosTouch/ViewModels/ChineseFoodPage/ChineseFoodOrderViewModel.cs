/*
 * Handles edits to a table's pending order on the Chinese-food ordering screen: quick kitchen
 * prints, item and service-fee edits, meal-standard package amount and content changes, and
 * quantity refunds. The editing methods work on the shared currentPendingOrderExtend. Each one
 * changes its Items in place or swaps in an edited list, usually runs ExecuteDiscount to recompute
 * totals, and then saves through ModifyPendingOrder. Most of them reload the screen with InitData
 * only when that save succeeds. Kitchen output either travels inside a ChineseFoodOrderPrintData
 * handed to ModifyPendingOrder or is sent through ChineseFoodOrderPrintManager after the save.
 * Refunds start in DoTuiCai, which filters the selection and hands it to the quantity dialog in
 * DoMulPendingOrderItemQuantityEdit.
 */
using Newtonsoft.Json;
using PeltaLin.ApplicationServices;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.UIKit.Controls;
using PosTouch.Views.ChildViews.ChineseFoodPage.PendingOrderItemQuantityEdit;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Application = System.Windows.Application;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using MessageBoxResult = PeltaLin.UIKit.Controls.MessageBoxResult;
using Orientation = System.Windows.Controls.Orientation;
using Thickness = System.Windows.Thickness;
using Visibility = System.Windows.Visibility;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    public partial class ChineseFoodOrderViewModel : BaseChineseFoodViewModel
    {
        /// <summary>
        /// Sends the selected lines of a locked order snapshot to the kitchen printers and display
        /// as a quick order, without saving anything. It returns true only when the print call
        /// completes, and false on null input or any exception.
        /// </summary>
        private bool PrintImmediately(DishesStatus serveAtOnce, List<ChineseFoodOrderItemViewModel> selectedItems, PendingOrderExtend lockPendingOrderExtend)
        {

            var result = false;
            if (selectedItems == null || lockPendingOrderExtend == null) { return result; }
            try
            {
                // The setting defaults to "1" when absent. With "1", the dish lines are passed as
                // the serve-at-once items and the remark is null. Otherwise the table info plus a
                // fixed suffix becomes the remark and no serve-at-once items are passed.
                var printDishNameWhenServeAtOnce = ObjectsContainer.GetObject<ISystemSettingRepository>().GetValue(SystemSettingKey.IsNoEnableKitchenPrintersRecall, "1") == "1";
                var serveAtOnceRemark = printDishNameWhenServeAtOnce ? null : TableInfo + " 即上";
                // Package-type view models are skipped, so only their own non-package lines are
                // matched by Uid against the snapshot.
                var printItemUids = selectedItems?.Where(T => T.OrderItemType != ChineseFoodOrderItemType.Package)?.Select(O => O.CurrentItem.Uid)?.ToList();
                var printItems = lockPendingOrderExtend.Items?.Where(T => printItemUids.Contains(T.Uid))?.ToList();
                var serveAtOncePrintItems = !printDishNameWhenServeAtOnce ? null : lockPendingOrderExtend.Items?.Where(T => printItemUids.Contains(T.Uid))?.ToList();
                // A fresh PendingOrderExtend copies the snapshot's order, payments, coupons and
                // refunds but carries only the filtered items, so the kitchen sees just the
                // selection.
                ChineseFoodOrderPrintManager.DoKitchenPrintAndKitchenDisplay(new PendingOrderExtend()
                {
                    IsIncUpdate = lockPendingOrderExtend.IsIncUpdate,
                    IsUpdateSimple = lockPendingOrderExtend.IsIncUpdate,
                    Order = lockPendingOrderExtend.Order,
                    Items = printItems,
                    Payments = lockPendingOrderExtend.Payments,
                    PromotionCoupons = lockPendingOrderExtend.PromotionCoupons,
                    RefundItems = lockPendingOrderExtend.RefundItems,
                    ThirdCoupons = lockPendingOrderExtend.ThirdCoupons
                }, CurrentCustomer, ChineseFoodOrderPrintManager.GetKitchenPrintFlag(serveAtOnce), KitchenOrderState.Quick, TableInfo, serveAtOncePrintItems, serveAtOnceRemark);
                result = true;
            }
            catch
            {

            }
            return result;
        }

        /// <summary>
        /// Finishes an item edit made through a ticket: it recomputes discounts, optionally prints
        /// the edited ticket lines to the kitchen, and saves the order.
        /// </summary>
        public void CompletedEditItem(V_Ticket ticket, List<V_TicketItem> ticketItems, bool isKitchenPrint, List<PendingOrderItem> partRefundItems = null, ChineseFoodOrderPrintManager.KitchenPrintFlag kitchenPrintFlag = ChineseFoodOrderPrintManager.KitchenPrintFlag.Modify)
        {
            // Discounts are applied before the print data is built, so the snapshot handed to the
            // print data already carries the recomputed figures.
            ExecuteDiscount(true, ticket);
            ChineseFoodOrderPrintData PrintData = null;
            if (isKitchenPrint)
            {
                PrintData = new ChineseFoodOrderPrintData(currentPendingOrderExtend, TableStatus, CurrentCustomer, kitchenPrintFlag, KitchenOrderState.Modify, TableInfo, Table);
                // Only the edited ticket lines are printed, converted to pending-order items tied
                // to the current order's Uid.
                PrintData.PrintOrderItems = ChineseFoodOrderDataTransfer.ConvertVTicketItemsToPendingOrderItems(ticketItems, currentPendingOrderExtend.Order.Uid);
            }
            if (ModifyPendingOrder(currentPendingOrderExtend, null, null, partRefundItems, "", printData: PrintData))
            {
                InitData(currentPendingOrderExtend, null, true);
            }
        }

        /// <summary>
        /// 保存餐标金额修改（当前桌）。
        /// 只修改选中记录的餐标档位金额，并同步到 Ticket 与挂单快照；其它记录保持不变。
        /// </summary>
        public bool SaveMealStandardAmount(V_Ticket ticket, long groupBatchUid, decimal amount)
        {
            // A groupBatchUid of zero or below is rejected as not naming a package group, and
            // nothing is changed.
            if (currentPendingOrderExtend == null || currentPendingOrderExtend.Items == null || groupBatchUid <= 0)
            {
                return false;
            }

            // This updates both the ticket and the pending snapshot. The snapshot is written again
            // after ExecuteDiscount, so whatever the discount pass leaves in the items, the saved
            // snapshot ends with the new amount.
            ApplyMealStandardAmount(ticket, groupBatchUid, amount);
            ExecuteDiscount(false, ticket);
            ApplyMealStandardAmountToPendingOrder(groupBatchUid, amount);

            if (ModifyPendingOrder(currentPendingOrderExtend, null, null, null, "宴会套餐金额修改"))
            {
                InitData(currentPendingOrderExtend, null, true);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 应用餐标金额修改，只改匹配的那条记录，其它记录原样保留。
        /// </summary>
        internal void ApplyMealStandardAmount(V_Ticket ticket, long groupBatchUid, decimal amount)
        {
            if (ticket?.Items != null)
            {
                // The query is lazy, so UpdateAmount sees the live StandardPackage objects and
                // edits them directly. When ticket or its Items is null, only the pending snapshot
                // is updated.
                var targets = ticket.Items.Where(t => t?.StandardPackage != null).Select(t => t.StandardPackage);
                MealStandardAmountUpdateHelper.UpdateAmount(targets, groupBatchUid, amount);
            }
            ApplyMealStandardAmountToPendingOrder(groupBatchUid, amount);
        }

        /// <summary>
        /// 把餐标金额同步到当前挂单快照。
        /// </summary>
        private void ApplyMealStandardAmountToPendingOrder(long groupBatchUid, decimal amount)
        {
            if (currentPendingOrderExtend?.Items == null)
            {
                return;
            }

            // Pending items keep StandardPackage as a JSON string. Each non-blank string is
            // deserialized and passed as a one-element sequence.
            foreach (var item in currentPendingOrderExtend.Items.Where(t => !string.IsNullOrWhiteSpace(t.StandardPackage)))
            {
                var standardPackage = JsonHelper.ToObject<TicketItemStandardPackage>(item.StandardPackage);
                if (MealStandardAmountUpdateHelper.UpdateAmount(new[] { standardPackage }, groupBatchUid, amount))
                {
                    // The item is re-serialized only when UpdateAmount reports a match, so
                    // unmatched items keep their original JSON text.
                    item.StandardPackage = JsonHelper.ToJson(standardPackage);
                }
            }
        }

        /// <summary>
        /// Recomputes discounts after a service-fee edit and saves only when the total of the
        /// fixed-ProductUid lines actually changed.
        /// </summary>
        public void CompletedEditServiceFeeItem(V_Ticket ticket)
        {
            if (currentPendingOrderExtend == null || currentPendingOrderExtend.Items == null)
            {
                return;
            }

            // Example: if those lines sum to 10 before and 12 after ExecuteDiscount, the order is
            // saved and reloaded. If both sums are 10, nothing is saved.
            var oldServiceFee = currentPendingOrderExtend.Items.Where(T => T.ProductUid == 88881238886947888)?.Sum(T => T.SubTotal) ?? 0;
            ExecuteDiscount(true, ticket);
            var newServiceFee = currentPendingOrderExtend.Items.Where(T => T.ProductUid == 88881238886947888)?.Sum(T => T.SubTotal) ?? 0;
            var serviceFeeChanged = oldServiceFee != newServiceFee;
            if (serviceFeeChanged)
            {
                if (ModifyPendingOrder(currentPendingOrderExtend, null, null, null, "", printData: null))
                {
                    InitData(currentPendingOrderExtend, null, true);
                }
            }
        }

        /// <summary>
        /// Entry point for a refund: it blocks the fixed-ProductUid lines, which the message treats
        /// as the service fee, and then opens the quantity dialog.
        /// </summary>
        void DoTuiCai(List<ChineseFoodOrderItemViewModel> selectedItems)
        {
            if (selectedItems != null && selectedItems.Any(T => T.ProductUid == 88881238886947888))
            {
                AppMessageBox.Show("服务费不支持退菜操作，请直接修改服务费金额！");
                return;
            }
            // Child lines are dropped so that only top-level rows reach the dialog; packages are
            // handled there through their PackageItems.
            selectedItems = selectedItems.Where(T => T.ParentItem == null).ToList();
            DoMulPendingOrderItemQuantityEdit(selectedItems);
        }

        /// <summary>
        /// 宴会套餐编辑：新增、修改或移除套餐内商品。
        /// </summary>
        public void DoMealStandardModify(
            List<PendingOrderItem> addItems,
            List<PendingOrderItem> partRefundItems,
            List<PendingOrderItem> removeItems,
            string remark = "宴会套餐编辑",
            bool recalculateDiscount = false)
        {
            if (currentPendingOrderExtend == null || currentPendingOrderExtend.Items == null)
            {
                return;
            }

            // The working list is a new list that holds the same item objects, so quantity changes
            // below also alter the objects in the current Items.
            var itemsSnapshot = currentPendingOrderExtend.Items.ToList();
            if (removeItems != null && removeItems.Count > 0)
            {
                // Removal is by ProductUid, and only on lines that have a StandardPackage. Every
                // such line with a listed ProductUid is removed, not just the first.
                var removeProductUIds = new HashSet<long>(removeItems.Select(t => t.ProductUid));
                itemsSnapshot.RemoveAll(item =>
                    item.StandardPackage != null &&
                    removeProductUIds.Contains(item.ProductUid));
                LoggerFactory.GetLogger().InfoAsync($"餐标编辑：移除 {removeItems.Count} 个商品");
            }

            if (partRefundItems != null && partRefundItems.Count > 0)
            {
                foreach (var partRefundItem in partRefundItems)
                {
                    // Only the first package line with the same ProductUid is reduced.
                    var existing = itemsSnapshot.FirstOrDefault(item =>
                        item.StandardPackage != null &&
                        item.ProductUid == partRefundItem.ProductUid);
                    if (existing != null)
                    {
                        // The refund amount is the drop from HistoryQuantity to Quantity. Example:
                        // history 5 and quantity 3 give 2, so an existing quantity of 4 becomes 2.
                        // A null history counts as 0.
                        var refundQuantity = (partRefundItem.HistoryQuantity ?? 0) - partRefundItem.Quantity;
                        existing.Quantity -= refundQuantity;
                        LoggerFactory.GetLogger().InfoAsync($"餐标编辑：商品 ProductUId: {partRefundItem.ProductUid} 数量从 {existing.Quantity + refundQuantity} 减少到 {existing.Quantity}");
                    }
                }
            }

            // Adds run after removals, so a product that is both removed and added is appended
            // again as a new line rather than merged.
            if (addItems != null && addItems.Count > 0)
            {
                foreach (var addItem in addItems)
                {
                    var existing = itemsSnapshot.FirstOrDefault(item =>
                        item.StandardPackage != null &&
                        item.ProductUid == addItem.ProductUid);
                    if (existing != null)
                    {
                        // An existing package line is increased by the incoming quantity.
                        existing.Quantity += addItem.Quantity;
                        LoggerFactory.GetLogger().InfoAsync($"餐标编辑：商品 ProductUId: {addItem.ProductUid} 数量增加 {addItem.Quantity}，当前数量: {existing.Quantity}");
                    }
                    else
                    {
                        itemsSnapshot.Add(addItem);
                        LoggerFactory.GetLogger().InfoAsync($"餐标编辑：新增商品 ProductUId: {addItem.ProductUid}，数量: {addItem.Quantity}");
                    }
                }
            }

            // The edited list replaces Items before the optional discount pass, so ExecuteDiscount
            // works on the new content.
            currentPendingOrderExtend.Items = itemsSnapshot;

            if (recalculateDiscount)
            {
                ExecuteDiscount(false);
            }

            // No print data is passed here; the kitchen output is sent separately below, and only
            // after the save succeeds.
            if (ModifyPendingOrder(
                currentPendingOrderExtend,
                removeItems,
                addItems,
                partRefundItems,
                remark,
                printData: null))
            {
                if (addItems != null && addItems.Count > 0)
                {
                    // Added lines go out as an Append print holding only the added items.
                    ChineseFoodOrderPrintManager.DoKitchenPrintAndKitchenDisplay(
                        currentPendingOrderExtend,
                        CurrentCustomer,
                        ChineseFoodOrderPrintManager.KitchenPrintFlag.Append,
                        KitchenOrderState.Normal,
                        TableInfo,
                        addItems,
                        "");
                }
                if ((partRefundItems != null && partRefundItems.Count > 0) ||
                    (removeItems != null && removeItems.Count > 0))
                {
                    // Partly refunded and removed lines are merged into one Delete print under the
                    // Modify state.
                    var refundPrintItems = new List<PendingOrderItem>();
                    refundPrintItems.AddRange(partRefundItems ?? new List<PendingOrderItem>());
                    refundPrintItems.AddRange(removeItems ?? new List<PendingOrderItem>());
                    ChineseFoodOrderPrintManager.DoKitchenPrintAndKitchenDisplay(
                        currentPendingOrderExtend,
                        CurrentCustomer,
                        ChineseFoodOrderPrintManager.KitchenPrintFlag.Delete,
                        KitchenOrderState.Modify,
                        TableInfo,
                        refundPrintItems,
                        "");
                }
                InitData(currentPendingOrderExtend, null, true);
            }
        }

        /// <summary>
        /// Opens the multi-line quantity dialog and, after a confirmed dialog and a confirmed
        /// refund reason, turns the entered quantities into refunds. The entered quantity is the
        /// amount to take away from each selected line.
        /// </summary>
        void DoMulPendingOrderItemQuantityEdit(List<ChineseFoodOrderItemViewModel> selectedItems)
        {
            PendingOrderItemQuantityEditViewModelV2 viewModel = new PendingOrderItemQuantityEditViewModelV2(selectedItems.ToList());
            PosTouch.Views.ChildViews.ChineseFoodPage.PendingOrderItemQuantityEdit.MulPendingOrderItemQuantityEditPgae resultWindow = new PosTouch.Views.ChildViews.ChineseFoodPage.PendingOrderItemQuantityEdit.MulPendingOrderItemQuantityEditPgae(viewModel);
            NavigationWindowService.ShowDialogWindow(resultWindow);
            if (resultWindow.DialogResult == MessageBoxResult.Yes)
            {
                PendingOrderOperateResult operateResult = new PendingOrderOperateResult();
                var showRemarkWindow = ShowRemarkWindow(viewModel.ShowTip, UserOperationReasonType.Refund, operateResult);
                // Remark is taken from the result even when the reason window is not confirmed.
                Remark = operateResult.RemarkContent;
                if (showRemarkWindow == MessageBoxResult.Yes)
                {
                    // The work runs on a copy of Items. Fully refunded lines are removed from this
                    // copy, and it replaces Items only on the partial path further down.
                    var tempPendingOrderItems = currentPendingOrderExtend.Items.ToList();
                    // The first list holds every affected line for the refund bill.
                    // refundPendingOrderItems holds lines cut to zero, partRefundPendingOrderItems
                    // holds reduced lines, and printItems holds those whose dialog row asks for a
                    // kitchen print.
                    var partsToTalRefundPendingOrderItems = new List<PendingOrderItem>();
                    var refundPendingOrderItems = new List<PendingOrderItem>();
                    var partRefundPendingOrderItems = new List<PendingOrderItem>();
                    List<PendingOrderItem> printItems = new List<PendingOrderItem>();
                    foreach (var selectedItem in selectedItems)
                    {
                        if (selectedItem.OrderItemType == ChineseFoodOrderItemType.Package)
                        {
                            // Package rows are matched to their dialog row by GroupBatchUId, while
                            // plain rows below are matched by item Uid.
                            var currentEditViewModel = viewModel.QuantityEditItemViewModels.FirstOrDefault(T => T.CurrentItem.GroupBatchUId == selectedItem.GroupBatchUId);
                            if (selectedItem.PackageItems != null && selectedItem.PackageItems.Count > 0)
                            {
                                // Refunding at least the package quantity clears the whole
                                // package. Each child keeps its old quantity and the package
                                // quantity as history, is set to zero and leaves the working list.
                                if (selectedItem.Quantity <= currentEditViewModel.Quantity)
                                {
                                    foreach (var item in selectedItem.PackageItems)
                                    {
                                        item.CurrentItem.HistoryQuantity = item.CurrentItem.Quantity;
                                        item.CurrentItem.PromotionComboGroupHistoryQuantity = selectedItem.Quantity;
                                        item.CurrentItem.Quantity = 0;
                                        item.CurrentItem.PromotionComboGroupQuantity = 0;
                                        partsToTalRefundPendingOrderItems.Add(item.CurrentItem);
                                        if (currentEditViewModel.IsKitchenPrint)
                                        {
                                            printItems.Add(item.CurrentItem);
                                        }
                                        refundPendingOrderItems.Add(item.CurrentItem);
                                        tempPendingOrderItems.Remove(item.CurrentItem);
                                    }
                                }
                                else
                                {
                                    // temp holds the old package quantity, which is used below to
                                    // scale each child line in proportion to the package.
                                    var temp = selectedItem.Quantity;
                                    //套餐主商品
                                    selectedItem.Quantity -= currentEditViewModel.Quantity.GetValueOrDefault();
                                    foreach (var item in selectedItem.PackageItems)
                                    {
                                        if (temp > 0)
                                        {
                                            var pendingOrderItem = tempPendingOrderItems.FirstOrDefault(T => T.Uid == item.CurrentItem.Uid);
                                            pendingOrderItem.HistoryQuantity = pendingOrderItem.Quantity;
                                            // Example: package 3, refund 1 leaves 2, so a child of
                                            // 6 becomes 6 / 3 * 2 = 4. A child of 1 becomes 0.67
                                            // after rounding to two places. The temp > 0 check
                                            // avoids dividing by zero.
                                            pendingOrderItem.Quantity = Math.Round(pendingOrderItem.Quantity / temp * selectedItem.Quantity, 2);
                                            pendingOrderItem.PromotionComboGroupHistoryQuantity = temp;
                                            pendingOrderItem.PromotionComboGroupQuantity = selectedItem.Quantity;
                                            partsToTalRefundPendingOrderItems.Add(pendingOrderItem);
                                            if (currentEditViewModel.IsKitchenPrint)
                                            {
                                                printItems.Add(pendingOrderItem);
                                            }
                                            partRefundPendingOrderItems.Add(pendingOrderItem);
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            var currentEditViewModel = viewModel.QuantityEditItemViewModels.FirstOrDefault(T => T.CurrentItem.Uid == selectedItem.CurrentItem.Uid);
                            var pendingOrderItem = tempPendingOrderItems.FirstOrDefault(T => T.Uid == selectedItem.CurrentItem.Uid);
                            // A plain row is handled only when both its dialog row and its pending
                            // line are found. Otherwise it is skipped silently.
                            if (currentEditViewModel != null && pendingOrderItem != null)
                            {
                                pendingOrderItem.HistoryQuantity = pendingOrderItem.Quantity;
                                // Example: a quantity of 5 with 2 entered becomes a partial refund
                                // leaving 3. With 5 or more entered, the line is zeroed and
                                // removed.
                                if (pendingOrderItem.Quantity <= currentEditViewModel.Quantity)
                                {
                                    pendingOrderItem.Quantity = 0;
                                    refundPendingOrderItems.Add(pendingOrderItem);
                                    tempPendingOrderItems.Remove(pendingOrderItem);
                                }
                                else
                                {
                                    pendingOrderItem.Quantity -= currentEditViewModel.Quantity.GetValueOrDefault();
                                    partRefundPendingOrderItems.Add(pendingOrderItem);
                                }
                                if (currentEditViewModel.IsKitchenPrint)
                                {
                                    printItems.Add(pendingOrderItem);
                                }
                                partsToTalRefundPendingOrderItems.Add(pendingOrderItem);
                            }
                        }
                    }

                    //退菜查询
                    if (tempPendingOrderItems.Count(T => T.ProductUid != 88881238886947888) == 0)
                    {
                        DoTuiCai(Remark, printItems);
                        return;
                    }
                    currentPendingOrderExtend.Items = tempPendingOrderItems;
                    ExecuteDiscount(true);
                    var printData = new ChineseFoodOrderPrintData(currentPendingOrderExtend, TableStatus, CurrentCustomer, ChineseFoodOrderPrintManager.KitchenPrintFlag.Modify, KitchenOrderState.Modify, TableInfo, Table);
                    // An empty print list sets the print data to null, so the save sends nothing
                    // to the kitchen. Otherwise the affected lines and the refund remark are
                    // attached.
                    if (printItems != null && printItems.Count > 0)
                    {
                        printData.PrintOrderItems = ChineseFoodOrderDataTransfer.GetNewPendingOrderItems(printItems);
                        printData.refundRemark = Remark;
                    }
                    else
                    {
                        printData = null;
                    }
                    if (ModifyPendingOrder(currentPendingOrderExtend, refundPendingOrderItems, null, partRefundPendingOrderItems, Remark, printData))
                    {
                        // The refund bill lists every affected line, and it is printed only after
                        // a successful save.
                        ChineseFoodOrderPrintManager.PrintRefundBill(TableInfo, currentPendingOrderExtend, partsToTalRefundPendingOrderItems, CurrentCustomer, null);
                    }
                }
            }
        }


    }
}
