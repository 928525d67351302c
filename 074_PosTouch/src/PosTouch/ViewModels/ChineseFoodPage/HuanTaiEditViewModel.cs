/*
 * Runs a two-step dialog that moves a table's pending orders to another table. The first tap on an
 * occupied table picks the source and the second tap picks the target; the move is then sent to
 * the host and passed on to kitchen printing and online pending-order storage. SelectTable is the
 * callback given to AreaTableSelectViewModel. It keeps the source in preHuanTaiTable, the target
 * in nextHuanTaiTable and the current step in actionStatus, and ConfirmCommand reads those fields.
 * A target that already holds an order is merged through DoHuanTai(TableSelectViewModel,
 * TableSelectViewModel), which rebuilds the target ticket and sends request 2010; any other target
 * is moved with request 1003 and then DoHuanTai(List). After a successful response the print and
 * online work runs on background tasks that read the two table fields, and the window closes with
 * DialogResult true.
 */
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.UIKit.Controls;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PosTouch.ViewModels.ChineseFoodPage.AreaManager;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TableStatus = PeltaLin.Domain.Objects.TableStatus;
using PendingOrderExtend = PeltaLin.Domain.Objects.PendingOrderExtend;
using PendingOrderItem = PeltaLin.Domain.Objects.PendingOrderItem;
using PendingOrder = PeltaLin.Domain.Objects.PendingOrder;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    public class HuanTaiEditViewModel : Bindable
    {
        /// <summary>
        /// Product uids of the seat-fee lines. These lines are left out of every transfer history
        /// and are not copied into a merged target ticket. SeatFeeUid is also how the target's
        /// existing seat-fee line is found so its quantity can be reset.
        /// </summary>
        private const long SeatFeeUid = 999912388869479999L;
        private const long WashSeatFeeUid = 88881238886947888L;

        /// <summary>
        /// Set by whoever shows the dialog. Close sets DialogResult false and closes it; the two
        /// send paths set true and close it once the host accepts a transfer.
        /// </summary>
        public WindowEx HuanTaiEditWindow;
        /// <summary>
        /// 区域桌台选择
        /// </summary>
        public AreaTableSelectViewModel SelectViewModel { get; set; }

        #region 构造
        /// <summary>
        /// Starts with no source table, in the step that waits for the source to be picked.
        /// </summary>
        public HuanTaiEditViewModel()
        {
            SetActionStatus(TableActionStatus.PreHuanTai);
            SelectViewModel = new AreaTableSelectViewModel(SelectTable, AreaTableSelectEntry.HuanTai);
            SelectViewModel.IsSingleChecked = true;
            SelectViewModel.InitData();

        }

        //默认选中要换台的桌台
        public HuanTaiEditViewModel(RestaurantArea area, RestaurantTable table, PeltaLin.Domain.Objects.TableStatus preHuanTaiTableStatus)
        {
            // The given table becomes the source and the step goes straight to HuanTaiConfirm, so
            // the first SelectTable call is handled as the target pick.
            SelectViewModel = new AreaTableSelectViewModel(SelectTable, AreaTableSelectEntry.HuanTai);
            SelectViewModel.IsSingleChecked = true;
            SelectViewModel.InitData();
            SetActionStatus(TableActionStatus.HuanTaiConfirm);

            preHuanTaiTable = new TableSelectViewModel(area, table, preHuanTaiTableStatus, SelectViewModel);
        }
        #endregion
        #region 属性
        /// <summary>
        /// Source table. It is null until one is picked, and it is reset to null when the source is
        /// tapped again during the target step.
        /// </summary>
        public TableSelectViewModel preHuanTaiTable { get; private set; }

        /// <summary>
        /// Target table. It is cleared at the start of each target pick and set only after the user
        /// confirms, just before ConfirmCommand runs.
        /// </summary>
        public TableSelectViewModel nextHuanTaiTable { get; private set; }


        #endregion
        #region 方法

        /// <summary>
        /// 选择换台。
        /// </summary>
        /// <param name="tableSelectViewModel"></param>
        public void SelectTable(TableSelectViewModel tableSelectViewModel)
        {
            var msgController = InstanceFactory.Current.GetInstance<IMessageController>();
            if (tableSelectViewModel == null || tableSelectViewModel.CurrentTable == null)
            {
                return;
            }
            // Source step. A table in Normal status is rejected with an alert. Picking a different
            // table unchecks the old one, checks the new one, passes its status uid to
            // SelectViewModel and moves to the target step.
            if (actionStatus == TableActionStatus.PreHuanTai)
            {
                if (tableSelectViewModel.TableInStatus == TableInStatus.Normal)
                {
                    msgController.Alert("当前桌台未落单，不允许操作换台，请确认！".Localize());
                    return;
                }
                // Tapping the current source again only flips its check mark, and the step stays
                // the same.
                if (preHuanTaiTable != null && preHuanTaiTable.CurrentTable?.UId == tableSelectViewModel.CurrentTable?.UId)
                {
                    preHuanTaiTable.IsChecked = !preHuanTaiTable.IsChecked;//反选
                }
                else
                {
                    if (preHuanTaiTable != null)
                    {
                        preHuanTaiTable.IsChecked = false;
                    }
                    msgController.Alert(string.Format("选择【{0}】要换至的桌台".Localize(), tableSelectViewModel.CurrentTable.Name));
                    preHuanTaiTable = tableSelectViewModel;//至少有一个选择的
                    preHuanTaiTable.IsChecked = true;
                    SelectViewModel.SetSelectedTableStatusUid(preHuanTaiTable.Status.Uid);
                    SetActionStatus(TableActionStatus.HuanTaiConfirm);
                }
            }
            else
            {

                // Target step. Without a source table, a tap does nothing.
                if (preHuanTaiTable == null || preHuanTaiTable.CurrentTable == null)
                {
                    return;
                }
                // Cleared first, so a refused or cancelled pick leaves no target behind for
                // ConfirmCommand.
                nextHuanTaiTable = null;
                if (tableSelectViewModel.TableInStatus != TableInStatus.Normal)
                {
                    // Tapping the source again cancels it and returns to the source step.
                    if (tableSelectViewModel.CurrentTable.UId == preHuanTaiTable.CurrentTable.UId)
                    {
                        preHuanTaiTable.IsChecked = false;
                        preHuanTaiTable = null;
                        SetActionStatus(TableActionStatus.PreHuanTai);
                        return;
                    }
                    // The refusals run in this order: two PartialPaid tables, then a Paid or
                    // PaidUnUpload target, then an InMaintenance source with any occupied target.
                    if (preHuanTaiTable.TableInStatus == TableInStatus.PartialPaid && tableSelectViewModel.TableInStatus == TableInStatus.PartialPaid)
                    {
                        msgController.Alert("请选择空台！".Localize());
                        return;
                    }

                    if (tableSelectViewModel.TableInStatus == TableInStatus.Paid || tableSelectViewModel.TableInStatus == TableInStatus.PaidUnUpload)
                    {
                        msgController.Alert("当前桌台已结清，不允许操作换台，请确认！".Localize());
                        return;
                    }
                    if (preHuanTaiTable.TableInStatus == TableInStatus.InMaintenance && tableSelectViewModel.TableInStatus != TableInStatus.Normal)
                    {
                        msgController.Alert("请选择空台！".Localize());
                        return;
                    }
                    // An Ordered or PartialPaid target is merged into. With a Paid or PaidUnUpload
                    // source, only the plain from-to confirmation is shown. Otherwise the target
                    // status must pass CheckMetadata, and then the user must accept the merge
                    // prompt. Any other occupied status is refused.
                    if (tableSelectViewModel.TableInStatus == TableInStatus.Ordered || tableSelectViewModel.TableInStatus == TableInStatus.PartialPaid)
                    {
                        if (preHuanTaiTable.TableInStatus == TableInStatus.Paid || preHuanTaiTable.TableInStatus == TableInStatus.PaidUnUpload)
                        {
                            var messageBoxResult = msgController.OKCancel(string.Format("从【{0}】换至【{1}】", preHuanTaiTable.Name,
                                                                tableSelectViewModel.CurrentTable.Name));
                            if (messageBoxResult != MessageBoxResult.OK)
                            {
                                return;
                            }
                            nextHuanTaiTable = tableSelectViewModel;
                            //换台
                            ConfirmCommand();
                        }
                        else
                        {
                            if (!BaseClientAction.CheckMetadata(tableSelectViewModel.Status.Uid, tableSelectViewModel.Status.MarkNo))
                            {
                                return;
                            }
                            var messageBoxResult = msgController.OKCancel(string.Format("【{0}】已开台，如果换到此桌台，会将当前桌台的菜单与【{1}】合并，是否确认换台？".Localize(), tableSelectViewModel.CurrentTable.Name,
                                                                          preHuanTaiTable.CurrentTable.Name));
                            if (messageBoxResult == MessageBoxResult.OK)
                            {
                                nextHuanTaiTable = tableSelectViewModel;
                                //换台
                                ConfirmCommand();
                            }
                        }
                    }
                    else
                    {
                        msgController.Alert("请选择空台！".Localize());
                        return;
                    }
                }
                else//如果选中的桌台为空闲桌台，直接换台。
                {
                    // A Normal target needs only the plain from-to confirmation before the move.
                    var messageBoxResult = msgController.OKCancel(string.Format("从【{0}】换至【{1}】", preHuanTaiTable.Name,
                                                                tableSelectViewModel.CurrentTable.Name));
                    if (messageBoxResult != MessageBoxResult.OK)
                    {
                        return;
                    }
                    nextHuanTaiTable = tableSelectViewModel;
                    //换台
                    ConfirmCommand();
                }

            }

        }


        private void SetActionStatus(TableActionStatus tableActionStatus)
        {
            actionStatus = tableActionStatus;
        }

        /// <summary>
        /// Holds the step. PreHuanTai waits for a source and HuanTaiConfirm waits for a target;
        /// only the constructors and SelectTable change it.
        /// </summary>
        private TableActionStatus actionStatus { get; set; }
        #endregion
        #region 命令

        /// <summary>
        /// Each read of this property builds a new ActionCommand that wraps Close.
        /// </summary>
        public IViewCommand CloseCommand
        {
            get
            {
                return new ActionCommand((obj) => Close());
            }
        }
        private void Close()
        {
            // If no window was assigned, closing does nothing.
            if (HuanTaiEditWindow != null)
            {
                HuanTaiEditWindow.DialogResult = false;
                HuanTaiEditWindow.Close();
            }
        }

        /// <summary>
        /// 确认开始换台。
        /// </summary>
        private void ConfirmCommand()
        {
            // Runs only when the source has a status and a target has been picked.
            if (preHuanTaiTable == null || preHuanTaiTable.Status == null || nextHuanTaiTable == null)
            {
                return;
            }
            // Both table statuses go through CheckMetadata before anything is sent. A target whose
            // Status is null skips its own check.
            if (!BaseClientAction.CheckMetadata(preHuanTaiTable.Status.Uid, preHuanTaiTable.Status.MarkNo))
            {
                return;
            }
            if (nextHuanTaiTable.Status != null && !BaseClientAction.CheckMetadata(nextHuanTaiTable.Status.Uid, nextHuanTaiTable.Status.MarkNo))
            {
                return;
            }
            // Only a Paid source sends an Ordered or PartialPaid target to the plain move below;
            // any other source status with such a target goes to the merge. Normal targets always
            // take the plain move.
            if ((nextHuanTaiTable.TableInStatus == TableInStatus.PartialPaid || nextHuanTaiTable.TableInStatus == TableInStatus.Ordered) && preHuanTaiTable.TableInStatus != TableInStatus.Paid)
            {
                DoHuanTai(preHuanTaiTable, nextHuanTaiTable);
            }
            else
            {
                var pendingOrderRepository = ObjectsContainer.GetObject<IPendingOrderRepository>();
                // The source's own order is read by its status uid. Every order that shares the
                // source's status group uid is read as well.
                PendingOrderExtend preOrder = pendingOrderRepository.GetPendinOrderByTableStatusUid(preHuanTaiTable.Status.Uid);
                List<PendingOrderExtend> preOrderExtends = pendingOrderRepository.GetPendinOrderExtendByTableStatusGroupUid(preHuanTaiTable.Status.GroupUid);
                TableTransferRecord transferRecord = CreateTableTransferRecord(preHuanTaiTable.CurrentTable.UId, preHuanTaiTable.Name, nextHuanTaiTable.CurrentTable.UId, nextHuanTaiTable.Name);
                if (preOrderExtends == null)
                {
                    preOrderExtends = new List<PendingOrderExtend>();
                }

                // The lines to move are the non-seat-fee lines of all the group orders; if there
                // are none, the single order's lines are used instead. They are appended to the
                // history under the new record before the request is sent, so the append happens
                // even when the host refuses.
                var transferItems = preOrderExtends.SelectMany(GetTransferItems).ToList();
                if (transferItems.Count == 0)
                {
                    transferItems = GetTransferItems(preOrder).ToList();
                }
                OrderBatchTableTransferHistoryHelper.Append(transferItems, transferRecord);

                // The request carries the source status uid and its RowVersion, the target table
                // and area, the cashier, and the moved lines as host records.
                var huanTaiReqbody = new HuanTaiRequestModel
                {
                    TableStatusUid = preHuanTaiTable.Status.Uid,
                    RegionUid = nextHuanTaiTable.CurrentTable.RestaurantAreaUId,
                    TableUid = nextHuanTaiTable.CurrentTable.UId,
                    CashierUid = Cashier.Current.UId,
                    RowVersion = preHuanTaiTable.Status.RowVersion,
                    PendingOrderItems = transferItems.ToHostRecords()
                };
                // The source order is attached as callback context for the request.
                var callbackData = new ActionRequestCallbackData
                {
                    ContextData = new ClientContextData
                    {
                        HuanTaiLogSensitiveData = new HuanTaiLogSensitiveData
                        {
                            FromPendingOrderExtend = preOrder
                        }
                    }
                };
                string errorMsg;
                // Blocks until the host answers request 1003. On success the group orders are read
                // again, so the background work uses the state stored after the response, and the
                // same record is passed on. On failure the error text is shown and the dialog
                // stays open.
                if (BaseClientAction.SendAndWaitResponse(1003, huanTaiReqbody, out errorMsg, callbackData))
                {
                    var preOrderExtend = pendingOrderRepository.GetPendinOrderExtendByTableStatusGroupUid(preHuanTaiTable.Status.GroupUid);
                    DoHuanTai(preOrderExtend, transferRecord);
                    HuanTaiEditWindow.DialogResult = true;
                    HuanTaiEditWindow.Close();
                }
                else
                {
                    AppMessageBox.Show(errorMsg);
                    return;
                }
            }
        }

        /// <summary>
        /// Merges the source table's order into the order already open on the target, then sends
        /// both table statuses and the rebuilt target order in one request. Nothing is sent, and
        /// the dialog stays open, when the target has no status or no pending order.
        /// </summary>
        private void DoHuanTai(TableSelectViewModel preTable, TableSelectViewModel nextTable)
        {
            if (nextTable.Status == null)
            {
                return;
            }
            IPendingOrderRepository pendingOrderRepository = ObjectsContainer.GetObject<IPendingOrderRepository>();
            PendingOrderExtend preOrder = pendingOrderRepository.GetPendinOrderByTableStatusUid(preTable.Status.Uid);
            PendingOrderExtend nextOrder = pendingOrderRepository.GetPendinOrderByTableStatusUid(nextTable.Status.Uid);

            // The target's guest count becomes the sum of both tables. It is written to the target
            // status before the request is sent (and put back if the request fails), and the same
            // total is used for the ticket, the seat fee quantity and the order's people count.
            int totalPeopleCount = preTable.Status.PeopleCount + nextTable.Status.PeopleCount;

            //如果新台有未结订单
            if (nextOrder != null)
            {
                nextTable.Status.PeopleCount = totalPeopleCount;
                // The source order's non-seat-fee lines are appended under this record here; the
                // moved lines of the rebuilt order are appended under the same record further
                // down.
                TableTransferRecord transferRecord = CreateTableTransferRecord(preTable.CurrentTable.UId, preTable.Name, nextTable.CurrentTable.UId, nextTable.Name);
                OrderBatchTableTransferHistoryHelper.Append(GetTransferItems(preOrder), transferRecord);
                // The target order is turned into a V_Ticket so the moved lines can be added and
                // priced with it. If the conversion gives null, an empty ticket is used.
                var nextOrderVTicket = ChineseFoodOrderDataTransfer.ConvertPendingOrderExtendToVTicket(nextOrder, nextTable.CurrentTable);
                if (nextOrderVTicket == null)
                {
                    nextOrderVTicket = new V_Ticket();
                }
                nextOrderVTicket.Peoples = totalPeopleCount;
                long? transferBatchUid = null;
                // All moved lines get one new batch uid, which is kept in transferBatchUid. The
                // source's seat-fee lines are dropped; the target's own seat-fee line takes the
                // new guest count below.
                if (preOrder != null && preOrder.Items != null && preOrder.Items.Count() > 0) //如果原有桌台有菜单
                {
                    // Products are looked up for every source line. If the lookup gives null, each
                    // line is converted with a null product.
                    var productList = ProductManager.GetProductByUIds(preOrder.Items.Select(t => t.ProductUid.ToString()).ToList());
                    long newOrderBatchUid = UIdGenerator.CreateNew();
                    transferBatchUid = newOrderBatchUid;
                    foreach (var item in preOrder.Items)
                    {
                        if (item.ProductUid == SeatFeeUid || item.ProductUid == WashSeatFeeUid)
                        {
                            continue;
                        }
                        var vTicketItem = ChineseFoodOrderDataTransfer.ConvertPendingOrderItemToVTicketItem(item, productList?.FirstOrDefault(T => T.uId == item.ProductUid));
                        vTicketItem.OrderBatchUid = newOrderBatchUid;
                        nextOrderVTicket.Items.Add(vTicketItem);
                    }
                    // Seat-fee handling runs only when the source had lines and the target table
                    // has a positive seatingFee. If a SeatFeeUid line exists, its quantity becomes
                    // the total; for example, 3 source guests and 4 target guests give 7.
                    // Otherwise a seat-fee product is built from the table's fee and area and
                    // added with that total as its quantity.
                    if (nextTable.CurrentTable.seatingFee != null && nextTable.CurrentTable.seatingFee > 0)
                    {
                        var seatItem = nextOrderVTicket.Items.FirstOrDefault(T => T.ProductUId == SeatFeeUid);
                        if (seatItem != null)
                        {
                            seatItem.Quantity = totalPeopleCount;
                        }
                        else
                        {
                            var seatFeeProduct = PeltaLin.Domain.Objects.Product.BuildSeatFee(nextTable.CurrentTable.seatingFee.Value, nextTable.CurrentTable.RestaurantAreaUId);
                            var newSeatItem = VTicketManager.ConvertItem(seatFeeProduct, totalPeopleCount);
                            // The line takes the batch of the first item; when every source item is
                            // a seat fee and the target ticket was empty, it takes the moved batch.
                            newSeatItem.OrderBatchUid = nextOrderVTicket.Items.FirstOrDefault()?.OrderBatchUid ?? newOrderBatchUid;
                            CurrTicket.SetItem(nextOrderVTicket, newSeatItem);
                        }
                    }
                }
                // The customer comes from the target order. If the lookup leaves it null, an empty
                // Customer is used for pricing and CustomerUid is later set to 0.
                Customer customer = new Customer();
                if (nextOrder.Order?.CustomerUid > 0)
                {
                    CustomerManagerEx.QueryCustomerByUid(SecurityContext.Account, nextOrder.Order.CustomerUid, out customer);
                }

                decimal totalAmount;
                decimal quantity;
                // Discounts are worked out again over the whole merged ticket, which replaces its
                // items, total amount and quantity.
                var vTicketItems = VTicketManager.GetDiscountAfterResult(nextOrderVTicket, customer ?? new Customer(), out totalAmount, out quantity);
                nextOrderVTicket.Items = vTicketItems;
                nextOrderVTicket.TotalAmount = totalAmount;
                nextOrderVTicket.Quantity = quantity;

                // The rebuilt order keeps the target order's uid, or gets a new uid when the
                // target has no order record.
                PendingOrderExtend newOrder = ChineseFoodOrderDataTransfer.ConvertVTicketToPendingOrderExtend(nextOrderVTicket, nextTable.Status, nextOrder.Order?.Uid ?? UIdGenerator.CreateNew(), nextOrder);

                // Only lines with the new batch uid are appended. When the source had no lines,
                // transferBatchUid is null and nothing is added here.
                OrderBatchTableTransferHistoryHelper.Append(GetTransferItems(newOrder).Where(item => transferBatchUid.HasValue && item.OrderBatchUid == transferBatchUid.Value), transferRecord);

                newOrder.Order.CustomerUid = customer?.UId ?? 0;
                newOrder.Order.PeopleCount = totalPeopleCount;

                var huanTaiAndModifyPendingOrderRequestModel = new HuanTaiAndModifyPendingOrderRequestModel
                {
                    PreTable = preTable.Status.ToHostRecord(),
                    Table = nextTable.Status.ToHostRecord(),                   
                };
                // The order and its items are sent only when the merged order has lines; otherwise
                // the request holds just the two table statuses.
                if (newOrder.Items != null && newOrder.Items.Count() > 0)
                {
                    huanTaiAndModifyPendingOrderRequestModel.Order = newOrder.Order.ToHostRecord();
                    huanTaiAndModifyPendingOrderRequestModel.Items = newOrder.Items.ToHostRecords();
                }
                // If the source status record has no PendingOrderUid, the source order's uid is
                // filled in.
                if (!huanTaiAndModifyPendingOrderRequestModel.PreTable.PendingOrderUid.HasValue)
                {
                    huanTaiAndModifyPendingOrderRequestModel.PreTable.PendingOrderUid = preOrder?.Order?.Uid;
                }                
                var callbackData = new ActionRequestCallbackData
                {
                    ContextData = new ClientContextData
                    {
                        HuanTaiLogSensitiveData = new HuanTaiLogSensitiveData
                        {
                            FromPendingOrderExtend = preOrder
                        }
                    }
                };
                // The target order's uid is added to the callback context next to the source
                // order.
                if (nextOrder != null && nextOrder.Order != null)
                {
                    ((ClientContextData)callbackData.ContextData).HuanTaiLogSensitiveData.ToPendingOrderUid = nextOrder.Order.Uid;
                }
                string errorMsg;
                // Request 2010. On success the kitchen and online follow-up runs with
                // isCleanPreOrder true, and the dialog closes. On failure the target guest count
                // is restored: the source count was not changed, so the total minus the source
                // count gives back the target's original count, for example 7 - 3 = 4.
                if (BaseClientAction.SendAndWaitResponse(2010, huanTaiAndModifyPendingOrderRequestModel, out errorMsg, callbackData))
                {
                    DoHuanTai(preOrder, newOrder, true);
                    HuanTaiEditWindow.DialogResult = true;
                    HuanTaiEditWindow.Close();
                }
                else
                {
                    nextTable.Status.PeopleCount = totalPeopleCount - preTable.Status.PeopleCount;
                    AppMessageBox.Show(errorMsg);
                    return;
                }
            }
        }

        /// <summary>
        /// Follow-up after a merge. It runs only when the source order has an order record and at
        /// least one line. The lines are flagged IsKitchenPrint before the background task starts,
        /// and everything else happens inside the task.
        /// </summary>
        private void DoHuanTai(PendingOrderExtend preOrder, PendingOrderExtend nextOrder, bool isCleanPreOrder)
        {
            if (preOrder != null && preOrder.Order != null && preOrder.Items != null && preOrder.Items.Any())
            {
                preOrder.Items.ForEach(t => { if (t.AdditionalInfo != null) { t.AdditionalInfo.IsKitchenPrint = true; } });
                Task.Factory.StartNew(() => {

                    Customer customer = new Customer();
                    if (preOrder.Order.CustomerUid > 0)
                    {
                        customer = ObjectsContainer.GetObject<ICustomerServices>().QueryCustomerByUid(preOrder.Order.CustomerUid)?.data;
                    }
                    // The task reads nextHuanTaiTable and preHuanTaiTable when it runs, not when
                    // it is started. newTableInfo is the area name followed by the table name, or
                    // the table name alone when the area is missing or has no name.
                    var newArea = RestaurantAreaManager.GetRestaurantAreaByUId(nextHuanTaiTable.CurrentTable.RestaurantAreaUId);
                    string newTableInfo = "";
                    if (newArea != null && !string.IsNullOrEmpty(newArea.Name))
                    {
                        newTableInfo = newArea.Name + " ";
                    }
                    newTableInfo += nextHuanTaiTable.Name;

                    string printRemark = preHuanTaiTable.AreaName + " " + preHuanTaiTable.Name + " 换到 ".Localize() + newTableInfo + Environment.NewLine + Environment.NewLine;
                    //换台
                    ChangeTableInfo changeTableInfo = null;
                    // ChangeTableInfo is built only when isCleanPreOrder is true, and the only
                    // caller passes true.
                    if (isCleanPreOrder)//从IOS传递过来的单，需要打印厨房的单子（以清理原有打印状态）
                    {
                        changeTableInfo = new ChangeTableInfo
                        {
                            isCleanPreOrder = isCleanPreOrder,
                            OldPendingOrderExtend = preOrder,
                            NewPendingOrderExtend = nextOrder
                        };
                    }
                    // The source order takes the target's region and table before printing, so the
                    // kitchen print shows the new location. The old table uid is kept to remove
                    // the source order from online storage under its former table.
                    long oldOrderTableUid = preOrder.Order.TableUid;
                    preOrder.Order.RegionUid = nextOrder.Order.RegionUid;
                    preOrder.Order.TableUid = nextOrder.Order.TableUid;
                    ChineseFoodOrderPrintManager.DoKitchenPrintAndKitchenDisplayWithCheck(preOrder,
                                            customer, ChineseFoodOrderPrintManager.KitchenPrintFlag.ChangeTable,
                                            PeltaLin.Domain.Objects.KitchenOrderState.ChangeTable, newTableInfo, preOrder.Items.ToList(), printRemark, changeTableInfo);
                    if (isCleanPreOrder)//从IOS传递过来的单，需要打印厨房的单子,
                    {
                        // The source order is removed online under its old table. Then every other
                        // order in the target's status group, apart from the merged one, gets its
                        // table number changed to the target uid followed by a semicolon.
                        HangManager.RemoveHangorderInOnline(preOrder.Order.Uid, oldOrderTableUid.ToString(), false);
                        //由于需要清除从ios挂到原桌的单，需要删除原桌的挂单
                        var list = ObjectsContainer.GetObject<IPendingOrderRepository>().GetPendinOrderExtendByTableStatusGroupUid(nextHuanTaiTable.Status.GroupUid);
                        if (list != null && list.Count > 0)
                        {
                            string errorMsg = "";
                            var hangOrderService = ObjectsContainer.GetObject<IHangOrderService>();
                            foreach (var pendingOrderExtend in list)
                            {
                                if (pendingOrderExtend.Order != null && pendingOrderExtend.Order.Uid != nextOrder.Order.Uid)
                                {
                                    hangOrderService.UpdateTableNo(new UpdateTableNoRequestModel
                                    {
                                        hangOrderUid = pendingOrderExtend.Order.Uid,
                                        tableNo = nextHuanTaiTable.CurrentTable.UId.ToString() + ";"
                                    }, out errorMsg);
                                }
                            }
                        }                        
                    }

                    // The merged order is saved online as the last step.
                    ClientActionManager.SaveHangorderInOnline(nextOrder);
                });
            }
        }

        /// <summary>
        /// Follow-up after a plain move, run only for a non-empty list. When no record is given,
        /// one is built from the two table fields.
        /// </summary>
        private void DoHuanTai(List<PendingOrderExtend> preOrderExtends, TableTransferRecord transferRecord = null)
        {
            if (preOrderExtends != null && preOrderExtends.Any())
            {
                if (transferRecord == null)
                {
                    transferRecord = CreateTableTransferRecord(preHuanTaiTable.CurrentTable.UId, preHuanTaiTable.Name, nextHuanTaiTable.CurrentTable.UId, nextHuanTaiTable.Name);
                }
                // Runs in the background and reads the two table fields when it executes.
                Task.Factory.StartNew(() => {

                    var newArea = RestaurantAreaManager.GetRestaurantAreaByUId(nextHuanTaiTable.CurrentTable.RestaurantAreaUId);
                    string newTableInfo = "";
                    if (newArea != null && !string.IsNullOrEmpty(newArea.Name))
                    {
                        newTableInfo = newArea.Name + " ";
                    }
                    newTableInfo += nextHuanTaiTable.Name;
                    // Unlike the merge remark, this one has no blank lines at the end.
                    string printRemark = preHuanTaiTable.AreaName + " " + preHuanTaiTable.Name + " 换到 ".Localize() + newTableInfo;
                    //换台

                    foreach (PendingOrderExtend orderExtend in preOrderExtends)
                    {
                        // An order with no lines is skipped entirely: no print, no table change,
                        // no history entry and no online update.
                        if (orderExtend.Items == null || orderExtend.Items.Count() == 0)
                        {
                            continue;
                        }

                        //修改给PSX打印厨打的标志
                        orderExtend.Items.ForEach(t => { if (t.AdditionalInfo != null) { t.AdditionalInfo.IsKitchenPrint = true; } });

                        //打厨房单
                        Customer customer = new Customer();
                        if (orderExtend.Order.CustomerUid > 0)
                        {
                            customer = ObjectsContainer.GetObject<ICustomerServices>().QueryCustomerByUid(orderExtend.Order.CustomerUid)?.data;
                        }
                        // Printed while the order still carries the source table; the table and
                        // region are changed only after printing.
                        ChineseFoodOrderPrintManager.DoKitchenPrintAndKitchenDisplayWithCheck(orderExtend,
                            customer, ChineseFoodOrderPrintManager.KitchenPrintFlag.ChangeTable,
                            PeltaLin.Domain.Objects.KitchenOrderState.ChangeTable, newTableInfo, orderExtend.Items.ToList(), printRemark);

                        //修改挂单的桌台信息
                        orderExtend.Order.TableUid = nextHuanTaiTable.CurrentTable.UId;
                        orderExtend.Order.RegionUid = nextHuanTaiTable.CurrentTable.RestaurantAreaUId;
                        // This appends under the same record that ConfirmCommand used for its
                        // earlier append.
                        OrderBatchTableTransferHistoryHelper.Append(GetTransferItems(orderExtend), transferRecord);
                        string errorMsg = "";
                        // The table number string is the target uid followed by a semicolon; for
                        // example, uid 42 becomes "42;".
                        ObjectsContainer.GetObject<IHangOrderService>().UpdateTableNo(new UpdateTableNoRequestModel { hangOrderUid = orderExtend.Order.Uid, tableNo = nextHuanTaiTable.CurrentTable.UId.ToString() + ";" }, out errorMsg);

                        //发送到ios
                        ClientActionManager.SaveHangorderInOnline(orderExtend, nextHuanTaiTable.Status);
                    }
                });
            }
        }

        /// <summary>
        /// Returns the lines to move: null lines and both seat-fee products are filtered out, and a
        /// null order or null Items gives an empty sequence. Where is deferred, so the filter runs
        /// each time the result is enumerated.
        /// </summary>
        private static IEnumerable<PendingOrderItem> GetTransferItems(PendingOrderExtend orderExtend)
        {
            return orderExtend?.Items?.Where(item => item != null && item.ProductUid != SeatFeeUid
                                                                         && item.ProductUid != WashSeatFeeUid)
                   ?? Enumerable.Empty<PendingOrderItem>();
        }

        /// <summary>
        /// Each call makes a new uid and stamps the local time with the current cashier and device,
        /// so two calls for the same pair of tables give two separate records.
        /// </summary>
        private static TableTransferRecord CreateTableTransferRecord(long fromTableUid, string fromTableName, long toTableUid, string toTableName)
        {
            return new TableTransferRecord
            {
                Uid = UIdGenerator.CreateNew(),
                FromTableUid = fromTableUid,
                FromTableName = fromTableName,
                ToTableUid = toTableUid,
                ToTableName = toTableName,
                OperateTime = DateTime.Now,
                CashierUid = Cashier.Current.UId,
                DeviceId = PosClientContext.DeviceId
            };
        }
        #endregion

    }
}
