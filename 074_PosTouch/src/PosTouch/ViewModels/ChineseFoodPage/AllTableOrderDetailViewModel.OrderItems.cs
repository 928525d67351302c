/*
 * Rebuilds the table's order list from a ticket and handles the dish-action buttons on that list.
 * BuildOrderItems turns ticket items into pending items, sorts them, and groups them into
 * top-level rows: standard-package parents, promotion-combo parents, or plain dishes. It then
 * replaces OrderItems and refreshes the totals. ModifyDishesStatusCommand reads the selected rows,
 * expands any package rows into their child items, and collects their linked pending-item uids. It
 * then either removes dishes behind a cashier check or applies a new dish status and sends the
 * kitchen print or display job for each entry in allPendingOrderExtends. The popup flags keep the
 * operate button hidden while the popup is open.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Collections.Generic;
using System;
using Newtonsoft.Json;
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using TableStatus = PeltaLin.Domain.Objects.TableStatus;
using PendingOrder = PeltaLin.Domain.Objects.PendingOrder;
using PendingOrderItem = PeltaLin.Domain.Objects.PendingOrderItem;
using PendingOrderExtend = PeltaLin.Domain.Objects.PendingOrderExtend;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    public partial class AllTableOrderDetailViewModel : Bindable
    {
        /// <summary>
        /// Leaves OrderItems and the totals untouched when the ticket is null or has no items, so
        /// an empty ticket never clears the current list.
        /// </summary>
        private void BuildOrderItems(V_Ticket currentTicket)
        {
            if (currentTicket == null || currentTicket.Items == null || currentTicket.Items.Count == 0)
            {
                return;
            }

            // A fresh uid is generated on each call and passed to the conversion, so every rebuild
            // gets a new one.
            var allPendingOrderItems = ChineseFoodOrderDataTransfer.ConvertVTicketItemsToPendingOrderItems(currentTicket.Items, UIdGenerator.CreateNew(), null);

            // Sorting by DisplayOrder before grouping makes each package or combo parent appear
            // where its first child appears in that order. It also decides which child becomes the
            // first row, the one drawn with a top line.
            allPendingOrderItems = allPendingOrderItems.OrderBy(T => T.DisplayOrder).ToList();

            // Products and unit exchanges are each loaded in one batch for all items, and each row
            // then looks them up in memory by uid. A product that is not found yields null, which
            // is passed to the row constructor unchanged.
            var productViewModels =
                ObjectsContainer.GetObject<IProductRepository>(false).GetPoductListByUids(allPendingOrderItems
                    .Select(T => T.ProductUid));

            List<ChineseFoodOrderItemViewModel> allOrderItemViewModels =
                new List<ChineseFoodOrderItemViewModel>();
            // Numbers only the top-level rows, starting at 1. Children added to an existing
            // package or combo parent do not take an index, so three items forming one package
            // plus one plain dish give indexes 1 and 2.
            int idx = 1;

            // The null-conditional lookups below leave the auxiliary unit name null when the
            // repository returns no list or no matching unit.
            var unitExchanges = ObjectsContainer.GetObject<IProductUnitExchangeRepository>(false).GetProductUnitExchanges(allPendingOrderItems.Select(T => T.ProductUid).ToArray());

            foreach (var item in allPendingOrderItems)
            {
                // An item that carries standard-package JSON is grouped by package. This branch is
                // checked before the promotion-combo check, so an item that has both is always
                // treated as a standard package.
                if (!String.IsNullOrWhiteSpace(item.StandardPackage))
                {
                    // If the JSON yields null, the item is skipped entirely and gets no row at
                    // all.
                    var standardPackage = JsonHelper.ToObject<TicketItemStandardPackage>(item.StandardPackage);
                    if (standardPackage != null)
                    {
                        // Looks for any row already built with the same GroupBatchUId, so every
                        // item of one package batch collects under a single parent.
                        var packageOrderModel =
                            allOrderItemViewModels.FirstOrDefault(T =>
                                T.GroupBatchUId == standardPackage.GroupBatchUId);
                        // The first item of a batch creates the parent row, built without a
                        // pending item, and carries the package's name, quantity and price.
                        if (packageOrderModel == null)
                        {
                            var model = new ChineseFoodOrderItemViewModel(null);
                            model.Name = standardPackage.Name;
                            model.Quantity = standardPackage.Qty;
                            model.Price = standardPackage.Price;
                            model.SellPrice = standardPackage.Price;
                            model.PromotionalPrice = standardPackage.Price;
                            model.GroupBatchUId = standardPackage.GroupBatchUId;
                            // The parent takes its dish status from the first child only. Later
                            // children do not update it.
                            model.DishesStatus = item.DishesStatus;
                            model.PackageItems =
                                new ObservableCollection<ChineseFoodOrderItemViewModel>();

                            var groupItemModel =
                                new ChineseFoodOrderItemViewModel(item,
                                    productViewModels.FirstOrDefault(t => t.uId == item.ProductUid), null);
                            // Only the first child of a group shows the top line, which visually
                            // separates the group from the rows above it.
                            groupItemModel.IsShowTopLine = true;

                            groupItemModel.AuxiliaryUnitQuantity = new AuxiliaryUnitQuantity
                            {
                                auxiliaryProductUnit =
                                     unitExchanges?.FirstOrDefault(o => o.ProductUnitUId == item.AuxiliaryProductUnitUid)?.ProductUnitName,
                                auxiliaryProductUnitUid = item.AuxiliaryProductUnitUid,
                                auxiliaryQuantity = item.AuxiliaryQuantity.GetValueOrDefault()
                            };

                            // For a standard package the subtotal is the package price itself, not
                            // a sum of the children. Each later child sets it to the same price
                            // again.
                            model.Subtotal = standardPackage.Price;
                            model.PackageItems.Add(groupItemModel);
                            model.OrderItemIndex = idx++;
                            model.OrderItemType = ChineseFoodOrderItemType.Package;
                            allOrderItemViewModels.Add(model);
                        }
                        else
                        {
                            // Every further item of the batch overwrites the parent's quantity and
                            // prices with its own copy of the package data, so the last item's
                            // values are the ones kept.
                            packageOrderModel.Quantity = standardPackage.Qty;
                            packageOrderModel.Price = standardPackage.Price;
                            packageOrderModel.SellPrice = standardPackage.Price;
                            packageOrderModel.PromotionalPrice = standardPackage.Price;
                            var groupItemModel =
                                new ChineseFoodOrderItemViewModel(item,
                                    productViewModels.FirstOrDefault(t => t.uId == item.ProductUid), null);

                            groupItemModel.AuxiliaryUnitQuantity = new AuxiliaryUnitQuantity
                            {
                                auxiliaryProductUnit =
                                    unitExchanges?.FirstOrDefault(o => o.ProductUnitUId == item.AuxiliaryProductUnitUid)
                                        ?.ProductUnitName,
                                auxiliaryProductUnitUid = item.AuxiliaryProductUnitUid,
                                auxiliaryQuantity = item.AuxiliaryQuantity.GetValueOrDefault()
                            };

                            packageOrderModel.Subtotal = standardPackage.Price;
                            packageOrderModel.PackageItems.Add(groupItemModel);
                        }
                    }
                }
                else if (item.PromotionComboGroupUid > 0 || !string.IsNullOrEmpty(item.PromotionComboGroupBatchNo))
                {
                    // Matches only an existing package row whose first child has no
                    // standard-package JSON and whose batch number equals this item's. This keeps
                    // combo groups from merging into standard-package parents.
                    var groupOrderItemModel =
                        allOrderItemViewModels.FirstOrDefault(T =>
                            T.OrderItemType == ChineseFoodOrderItemType.Package &&
                            string.IsNullOrWhiteSpace(T.PackageItems?.FirstOrDefault()?.CurrentItem?.StandardPackage) &&
                            T.GroupBatchNo == item.PromotionComboGroupBatchNo);
                    // The first combo item creates the parent from the combo's name, quantity,
                    // sell price, uid and batch number.
                    if (groupOrderItemModel == null)
                    {
                        var model = new ChineseFoodOrderItemViewModel(null);
                        model.Name = item.PromotionComboGroupName;
                        model.Quantity = item.PromotionComboGroupQuantity;
                        model.Price = item.PromotionComboGroupSellPrice;
                        model.SellPrice = item.PromotionComboGroupSellPrice;
                        model.PromotionalPrice = item.PromotionComboGroupSellPrice;
                        model.GroupBatchUId = item.PromotionComboGroupUid;
                        model.GroupBatchNo = item.PromotionComboGroupBatchNo;
                        model.DishesStatus = item.DishesStatus;
                        model.PackageItems =
                            new ObservableCollection<ChineseFoodOrderItemViewModel>();

                        var groupItemModel =
                            new ChineseFoodOrderItemViewModel(item,
                                productViewModels.FirstOrDefault(t => t.uId == item.ProductUid), null);
                        groupItemModel.IsShowTopLine = true;

                        groupItemModel.AuxiliaryUnitQuantity = new AuxiliaryUnitQuantity
                        {
                            auxiliaryProductUnit =
                                unitExchanges?.FirstOrDefault(o => o.ProductUnitUId == item.AuxiliaryProductUnitUid)
                                    ?.ProductUnitName,
                            auxiliaryProductUnitUid = item.AuxiliaryProductUnitUid,
                            auxiliaryQuantity = item.AuxiliaryQuantity.GetValueOrDefault()
                        };
                        // Starts from zero, so the combo subtotal is the running sum of child
                        // subtotals. For example, children of 12 and 8 give 20, unlike the fixed
                        // price used for standard packages.
                        model.Subtotal += groupItemModel.Subtotal;
                        model.PackageItems.Add(groupItemModel);
                        model.OrderItemIndex = idx++;
                        model.OrderItemType = ChineseFoodOrderItemType.Package;
                        allOrderItemViewModels.Add(model);
                    }
                    else
                    {
                        var groupItemModel =
                            new ChineseFoodOrderItemViewModel(item,
                                productViewModels.FirstOrDefault(t => t.uId == item.ProductUid), null);

                        groupItemModel.AuxiliaryUnitQuantity = new AuxiliaryUnitQuantity
                        {
                            auxiliaryProductUnit =
                                unitExchanges?.FirstOrDefault(o => o.ProductUnitUId == item.AuxiliaryProductUnitUid)
                                    ?.ProductUnitName,
                            auxiliaryProductUnitUid = item.AuxiliaryProductUnitUid,
                            auxiliaryQuantity = item.AuxiliaryQuantity.GetValueOrDefault()
                        };

                        // Each further combo item adds its own subtotal to the parent and is
                        // appended after the earlier children.
                        groupOrderItemModel.Subtotal += groupItemModel.Subtotal;
                        groupOrderItemModel.PackageItems.Add(groupItemModel);
                    }
                }
                else
                {
                    // A plain dish becomes its own top-level row with the next index and its
                    // auxiliary unit data.
                    allOrderItemViewModels.Add
                    (new ChineseFoodOrderItemViewModel(item,
                            productViewModels.FirstOrDefault(t => t.uId == item.ProductUid), null)
                    {
                        OrderItemIndex = idx++,

                        AuxiliaryUnitQuantity = new AuxiliaryUnitQuantity
                        {
                            auxiliaryProductUnit =
                                unitExchanges?.FirstOrDefault(o => o.ProductUnitUId == item.AuxiliaryProductUnitUid)
                                    ?.ProductUnitName,
                            auxiliaryProductUnitUid = item.AuxiliaryProductUnitUid,
                            auxiliaryQuantity = item.AuxiliaryQuantity.GetValueOrDefault()
                        }
                    });
                }
            }

            // Replaces the whole collection rather than editing it in place, so bindings see a new
            // OrderItems instance.
            OrderItems = new ObservableCollection<ChineseFoodOrderItemViewModel>(allOrderItemViewModels);
            // The totals are not stored here; raising their notifications makes the view read them
            // again after the list changes.
            RefreshAmount();
        }

        /// <summary>
        /// Public so that other code can ask the view to re-read the four amount properties after
        /// it changes the order.
        /// </summary>
        public void RefreshAmount()
        {
            RaiseNotifyPropertyChanged(nameof(TotalAmount));
            RaiseNotifyPropertyChanged(nameof(ProductsTotalAmount));
            RaiseNotifyPropertyChanged(nameof(AdditionFee));
            RaiseNotifyPropertyChanged(nameof(IsShowAdditionFee));
        }

        /// <summary>
        /// Opening the popup hides the operate button and closing it shows the button again. The
        /// button's own setter raises its notification before this property raises its own.
        /// </summary>
        public bool IsShowOpratePop
        {
            get => isShowOpratePop;
            set
            {
                isShowOpratePop = value;
                IsShowOprateButton = !isShowOpratePop;
                RaiseNotifyPropertyChanged(nameof(IsShowOpratePop));
            }
        }

        public bool IsShowOprateButton
        {
            get => isShowOprateButton;
            set
            {
                isShowOprateButton = value;
                RaiseNotifyPropertyChanged(nameof(IsShowOprateButton));
            }
        }

        /// <summary>
        /// Each read of the property builds a new command instance; it only opens the popup.
        /// </summary>
        public IViewCommand ShowOpratePopCommand => new ActionCommand(t =>
        {
            IsShowOpratePop = true;
        });

        public bool IsShowTables
        {
            get => isShowTables;
            set
            {
                isShowTables = value;
                RaiseNotifyPropertyChanged("IsShowTables");
            }
        }

        /// <summary>
        /// Like the popup command, this only sets the flag and is rebuilt on every read.
        /// </summary>
        public IViewCommand ShowTablesCommand => new ActionCommand(t => { IsShowTables = true; });

        /// <summary>
        /// The command parameter is the button's value as a string. It must be a numeric string,
        /// because it is converted to an int and cast to DishesStatus for the status change and the
        /// print flag.
        /// </summary>
        public IViewCommand ModifyDishesStatusCommand => new ActionCommand(t =>
        {
            var btnsValue = t as string;
            var selectedItems =
                OrderItems?.Where(T => T.IsSelected)?.ToList();
            // Stops early with the "select dishes first" message when nothing is selected or
            // OrderItems is null.
            if (selectedItems == null || selectedItems.Count == 0)
            {
                AppMessageBox.Show("Key_请先选择需要操作的菜品".Localize("Full", "请先选择需要操作的菜品！"));
                return;
            }

            // Plain rows contribute their own pending item directly.
            var oldSelectedPendingOrderItems = selectedItems?.Where(T => T.OrderItemType != ChineseFoodOrderItemType.Package)
                .Select(O => O.CurrentItem).ToList();

            // Package rows have no pending item of their own, so their children are expanded below
            // instead.
            var selectedPackageOrderItems = selectedItems?.Where(T => T.OrderItemType == ChineseFoodOrderItemType.Package).ToList();

            List<PendingOrderItem> selectedPackagePendingOrderItems = new List<PendingOrderItem>();

            if (selectedPackageOrderItems != null)
            {
                foreach (var item in selectedPackageOrderItems)
                {
                    // Children without a pending item are skipped, so only real order items are
                    // acted on.
                    selectedPackagePendingOrderItems.AddRange(item.PackageItems?.Where(T => T.CurrentItem != null)
                        .Select(T => T.CurrentItem));
                }
            }

            var selectedPendingOrderItems = new List<PendingOrderItem>();
            selectedPendingOrderItems.AddRange(oldSelectedPendingOrderItems);
            selectedPendingOrderItems.AddRange(selectedPackagePendingOrderItems);

            // These uids come from each item's LorroDorInfos, not from the item's own Uid. The
            // print calls below filter each extend's items against this list.
            List<long> selectedPendingOrderItemUids = new List<long>();
            foreach (var item in selectedPendingOrderItems)
            {
                if (item.LorroDorInfos != null && item.LorroDorInfos.Count != 0)
                {
                    selectedPendingOrderItemUids.AddRange(item.LorroDorInfos.Select(T => T.PendingOrderItemUid));
                }
            }

            // Only items with LorroDorInfos add uids here. If the selected dishes have none, the
            // user sees the "select dishes first" message even though rows are selected.
            if (!string.IsNullOrEmpty(btnsValue) && selectedPendingOrderItemUids != null && selectedPendingOrderItemUids.Count > 0)
            {
                // Removing dishes needs cashier authorization first. A failed check returns
                // without any message from this method.
                if (btnsValue == "5") //退菜
                {
                    if (!Auth.Authenticator.CashierAuthentication(true,
                            new CashierAuthVerify(CashierAuthKey.DELETEHANGORDERITEM, false, 1)))
                    {
                        return;
                    }

                    // Compares the count of selected top-level rows with the count of rows whose
                    // ProductUid differs from the fixed uid. If they are equal the whole pending
                    // order is deleted; otherwise only the selected items are removed. For
                    // example, with 4 rows, one of which has that uid, selecting the other 3
                    // deletes the order.
                    if (selectedItems.Count == orderItems.Where(T => T.ProductUid != 88881238886947888L).Count())
                    {
                        DeletePendingOrder();
                    }
                    else
                    {
                        DoTuiCai(selectedPendingOrderItems);
                    }

                    return;
                }

                // The status change runs first, and kitchen jobs are sent only when it reports
                // success.
                if (ModifyDishesStatusAction(selectedPendingOrderItems, (DishesStatus)Convert.ToInt32(btnsValue)))
                {
                    // The recall and waiting settings default to "1" when unset.
                    var settingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
                    // 如果操作 叫起
                    if (btnsValue == "0")
                    {
                        // When the setting is "1", the job carries the selected items and no extra
                        // message. Otherwise it carries no items and a text line of the table info
                        // plus the action name.
                        var isNoEnableKitchenPrintersRecall = settingRepository.GetValue(SystemSettingKey.IsNoEnableKitchenPrintersRecall, "1") == "1";

                        //叫起
                        foreach (var extend in allPendingOrderExtends)
                        {
                            string tableInfo = GetTableInfo(extend);

                            // Items are filtered per extend, so an extend with no matching uids
                            // gets an empty list and the print call still runs for it.
                            var returnWorkPendingOrderItems = isNoEnableKitchenPrintersRecall ? extend.Items?.Where(T => selectedPendingOrderItemUids.Contains(T.Uid))?.ToList() : null;

                            string extraMessage = isNoEnableKitchenPrintersRecall ? null : tableInfo + " 叫起".Localize();

                            ChineseFoodOrderPrintManager.DoKitchenPrintAndKitchenDisplay(extend,
                                CurrentCustomer,
                                ChineseFoodOrderPrintManager.GetKitchenPrintFlag((DishesStatus)Convert.ToInt32(btnsValue)),
                                KitchenOrderState.Back,
                                tableInfo, returnWorkPendingOrderItems, extraMessage, null, "");
                        }
                    }
                    // 如果操作 等叫
                    else if (btnsValue == "1")
                    {
                        // Waiting uses its own setting and sends the job with the
                        // delayed-production state.
                        var isNoEnableKitchenPrintersWaiting = settingRepository.GetValue(SystemSettingKey.IsNoEnableKitchenPrintersWaiting, "1") == "1";

                        //等叫
                        foreach (var extend in allPendingOrderExtends)
                        {
                            string tableInfo = GetTableInfo(extend);

                            var waitPendingOrderItems = isNoEnableKitchenPrintersWaiting ? extend.Items?.Where(T => selectedPendingOrderItemUids.Contains(T.Uid))?.ToList() : null;

                            string extraMessage = isNoEnableKitchenPrintersWaiting ? null : tableInfo + " 等叫".Localize();

                            ChineseFoodOrderPrintManager.DoKitchenPrintAndKitchenDisplay(extend,
                                CurrentCustomer,
                                ChineseFoodOrderPrintManager.GetKitchenPrintFlag((DishesStatus)Convert.ToInt32(btnsValue)),
                                KitchenOrderState.DelayedProduction,
                                tableInfo, waitPendingOrderItems, extraMessage, null, "");
                        }
                    }
                    // 如果操作 即上
                    else if (btnsValue == "7")
                    {
                        // The immediate-serve action reads the recall setting, not a separate one,
                        // and sends the job with the quick state.
                        var isNoEnableKitchenPrintersRecall = settingRepository.GetValue(SystemSettingKey.IsNoEnableKitchenPrintersRecall, "1") == "1";

                        foreach (var extend in allPendingOrderExtends)
                        {
                            string tableInfo = GetTableInfo(extend);

                            var returnWorkPendingOrderItems = isNoEnableKitchenPrintersRecall ? extend.Items?.Where(T => selectedPendingOrderItemUids.Contains(T.Uid))?.ToList() : null;

                            string extraMessage = isNoEnableKitchenPrintersRecall ? null : tableInfo + " 即上".Localize();

                            ChineseFoodOrderPrintManager.DoKitchenPrintAndKitchenDisplay(extend,
                                CurrentCustomer,
                                ChineseFoodOrderPrintManager.GetKitchenPrintFlag((DishesStatus)Convert.ToInt32(btnsValue)),
                                KitchenOrderState.Quick,
                                tableInfo, returnWorkPendingOrderItems, extraMessage, null, "");
                        }
                    }
                    // 如果操作不是赠
                    else if (btnsValue != "4")
                    {
                        // All other statuses except "4" are sent here. Value "4" changes the
                        // status but sends no kitchen job.
                        foreach (var extend in allPendingOrderExtends)
                        {
                            string tableInfo = GetTableInfo(extend);

                            // 加菜
                            if (btnsValue == "2")
                            {
                                // Value "2" sends both the kitchen print and the kitchen display
                                // with the normal state and the matching items.
                                ChineseFoodOrderPrintManager.DoKitchenPrintAndKitchenDisplay(extend,
                                    CurrentCustomer,
                                    ChineseFoodOrderPrintManager.GetKitchenPrintFlag((DishesStatus)Convert.ToInt32(btnsValue)),
                                    KitchenOrderState.Normal,
                                    tableInfo, extend.Items?.Where(T => selectedPendingOrderItemUids.Contains(T.Uid))?.ToList(), "", null, "");
                            }
                            else
                            {
                                // Any other value only prints, passing false and no kitchen order
                                // state.
                                ChineseFoodOrderPrintManager.DoKitchenPrint(
                                    ChineseFoodOrderPrintManager.GetKitchenPrintFlag((DishesStatus)Convert.ToInt32(btnsValue)),
                                    extend,
                                    CurrentCustomer,
                                    tableInfo, extend.Items?.Where(T => selectedPendingOrderItemUids.Contains(T.Uid))?.ToList(), "", false, "");
                            }
                        }
                    }

                    // Shown after the status change succeeds, even when no kitchen job was sent.
                    AppMessageBox.Show("Key_菜品操作成功".Localize("Full", "菜品操作成功"));
                }
                else
                {
                    // Shown when the status change fails; no kitchen job is sent in that case.
                    AppMessageBox.Show("Key_菜品操作失败".Localize("Full", "菜品操作失败"));
                }
            }
            else
            {
                // Reached when the button value is empty or no selected item has linked uids, so
                // rows can be selected and this message still appear.
                AppMessageBox.Show("Key_请先选择需要操作的菜品".Localize("Full", "请先选择需要操作的菜品！"));
            }
        });
    }
}
