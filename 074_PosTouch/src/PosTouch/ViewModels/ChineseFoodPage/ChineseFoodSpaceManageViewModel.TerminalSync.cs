/*
 * Reacts to actions that the POS terminals share with each other: it updates the open order view,
 * uploads sensitive-operation logs and prints kitchen tickets, tags and bills. DoSyncAction
 * handles actions pushed from any terminal. It raises a HostClientEvent to close or refresh the
 * order screen when another terminal has changed the table that is open here, and it removes
 * self-service and appointment records of deleted orders. DoUploadLogSensitiveData and
 * DoPrintAction act only when the action came from this device. Each dispatches on ActionType and
 * on whether the callback context is a BatchClientContextData or a single ClientContextData.
 * Printing runs on a background task.
 */
using PeltaLin;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.HostExtension;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.MsgFramework.Core.Interfaces;
using PeltaLin.WPFControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    public partial class ChineseFoodSpaceManageViewModel : BaseWinFormViewModel<ChineseFoodSpaceManageViewModel>, PeltaLin.MsgFramework.Core.Interfaces.IMessageHandler, IDisplayRefresh
    {

        #region 切换界面的时候背景色多分机数据异步接收  Refresh()

        #region PosCart
        /// <summary>
        /// 接收开单功能的异步加菜页面提交的动作事件
        /// </summary>
        /// <param name="actionItem"></param>
        /// <param name="actionData"></param>
        private void DoSyncAction(ActionItem actionItem, object actionData)
        {
            // A null action is ignored. Action types that no case below lists fall through the
            // switch with no effect, so adding a new RequestPathConstants value here needs its own
            // case.
            if (actionItem == null) return;
            switch (actionItem.ActionType)
            {
                // Table clear: this acts only while an order view is open and the request's
                // TableStatusUid equals the open table's Uid. Unlike PaymentResult below, it does
                // not compare FromDeviceId, so any device's clear of this table triggers the
                // prompt.
                case (int)RequestPathConstants.TableClear: //清台
                    if (this.ChineseFoodOrderViewModel != null)
                    {
                        // The as-cast yields null when actionData is not a CheTaiRequestModel, and
                        // the case then does nothing.
                        var tableStatus = actionData as CheTaiRequestModel;
                        if (tableStatus != null && tableStatus.TableStatusUid == this.ChineseFoodOrderViewModel.TableStatus.Uid)
                        {
                            // Raises a Close-type PendingOrderDataChanged event with a localized
                            // message saying another terminal has cleared this table.
                            new HostClientEvent().RaiseEvent(new HostClientEventArgs()
                            {
                                AtionType = HostClientEventAtionType.PendingOrderDataChanged,
                                DataChangedType = PendingOrderDataChangedType.Close,
                                PendingOrderDataChangeMessage = "其它分机已对本桌进行清台操作，请确认！".Localize()
                            });

                        }
                    }
                    break;
                case (int)RequestPathConstants.FastTableClear://清理座位
                    // This type test guarantees that the as-cast below succeeds, so clearTable can
                    // be null only if the cast itself fails.
                    if (actionData == null || !(actionData is ChangeTableStatusAndPendingOrderSimpleDto))
                    {
                        break;
                    }
                    var clearTable = actionData as ChangeTableStatusAndPendingOrderSimpleDto;
                    // The appointment table-status cache is cleared only when at least one pending
                    // order uid was deleted. An empty or null DeletePendingOrderUIds leaves it
                    // untouched. This call passes 0 rather than a particular source uid, unlike
                    // the per-order call in ClearHangOrder below.
                    if (clearTable != null &&
                        clearTable.DeletePendingOrderUIds != null &&
                        clearTable.DeletePendingOrderUIds.Count() > 0)
                    {
                        //清空缓冲
                        PeltaLin.Infrastructure.ObjectsContainer.GetObject<IAppointmentTableStatusRepository>(false).DeleteTableStatus(0);
                    }
                    break;
                case (int)RequestPathConstants.ClearHangOrder://信息清台页面触发
                    // The clear-hang-order payload is handled in two independent parts. The first
                    // notifies the open order view. The second cleans up records for every deleted
                    // order in OrderExtends, and it runs even when no order view is open.
                    var clearHangOrderData = actionData as ChangeTableStatusAndPendingOrderSimpleDto;
                    if (clearHangOrderData != null)
                    {
                        if (this.ChineseFoodOrderViewModel != null)
                        {
                            // First branch: the open table's Uid appears among the changed
                            // TableStatuses. The same predicate is then used with FirstOrDefault,
                            // so the first matching status decides which event is raised.
                            if (clearHangOrderData.TableStatuses != null &&
                                this.ChineseFoodOrderViewModel.TableStatus != null &&
                                clearHangOrderData.TableStatuses.Any(T =>
                                {
                                    return T.Uid == this.ChineseFoodOrderViewModel.TableStatus.Uid;
                                }))
                            {
                                var currentTableStatus = clearHangOrderData.TableStatuses.FirstOrDefault(T =>
                                {
                                    return T.Uid == this.ChineseFoodOrderViewModel.TableStatus.Uid;
                                });
                                // Close with the cash-register message only when the remote status
                                // is Paid and the local status is still Ordered or BookedUp. Any
                                // other pairing raises Refresh instead, so the view reloads rather
                                // than closes. For example, a remote Paid with a local Paid gives
                                // Refresh, and a remote Ordered also gives Refresh.
                                if (currentTableStatus != null && currentTableStatus.Status == TableInStatus.Paid &&
                                    (this.ChineseFoodOrderViewModel.TableStatus.Status == TableInStatus.Ordered || this.ChineseFoodOrderViewModel.TableStatus.Status == TableInStatus.BookedUp))
                                {
                                    new HostClientEvent().RaiseEvent(new HostClientEventArgs()
                                    {
                                        AtionType = HostClientEventAtionType.PendingOrderDataChanged,
                                        DataChangedType = PendingOrderDataChangedType.Close,
                                        PendingOrderDataChangeMessage = "其它分机已对本桌进行收银操作，请确认！".Localize()
                                    });
                                }
                                else
                                {
                                    new HostClientEvent().RaiseEvent(new HostClientEventArgs()
                                    {
                                        AtionType = HostClientEventAtionType.PendingOrderDataChanged,
                                        DataChangedType = PendingOrderDataChangedType.Refresh,
                                        PendingOrderDataChangeMessage = "其它分机已对本桌进行操作，请确认！".Localize()
                                    });
                                }
                            }
                            else if (this.ChineseFoodOrderViewModel.TableStatus != null)
                            {
                                if (clearHangOrderData.DeletePendingOrderUIds != null &&
                                    clearHangOrderData.DeletePendingOrderUIds.Any(T =>
                                    {
                                        return T == this.ChineseFoodOrderViewModel.TableStatus.PendingOrderUid;
                                    }))
                                {
                                    new HostClientEvent().RaiseEvent(new HostClientEventArgs()
                                    {
                                        AtionType = HostClientEventAtionType.PendingOrderDataChanged,
                                        DataChangedType = PendingOrderDataChangedType.Close,
                                        PendingOrderDataChangeMessage = "其它分机已本桌进行清台操作，请确认！".Localize()
                                    });
                                }
                                else if (clearHangOrderData.DeleteTableStatusUIds != null &&
                                    clearHangOrderData.DeleteTableStatusUIds.Any(T =>
                                    {
                                        return T == this.ChineseFoodOrderViewModel.TableStatus.Uid;
                                    }))
                                {
                                    new HostClientEvent().RaiseEvent(new HostClientEventArgs()
                                    {
                                        AtionType = HostClientEventAtionType.PendingOrderDataChanged,
                                        DataChangedType = PendingOrderDataChangedType.Close,
                                        PendingOrderDataChangeMessage = "其它分机已对本桌进行清台操作，请确认！".Localize()
                                    });

                                }
                            }
                        }
                        // Cleanup of deleted orders. Entries whose Order is null are skipped, and
                        // source types other than self-service or appointment need no cleanup
                        // here.
                        if (clearHangOrderData.OrderExtends != null &&
                            clearHangOrderData.OrderExtends.Any())
                        {
                            foreach (var deletedOrderItem in clearHangOrderData.OrderExtends)
                            {
                                var deletedOrder = deletedOrderItem.Order;
                                if (deletedOrder != null)
                                {
                                    // Self-service orders, both plain and prepaid, may carry
                                    // several order numbers joined by commas in SourceNumber. Only
                                    // the last segment is removed from SelfServiceManager: for
                                    // "A1,B2", "B2" is removed and "A1" stays.
                                    if (deletedOrder.SourceType == PendingOrderSourceType.SelfServiceOrder || deletedOrder.SourceType == PendingOrderSourceType.SelfServicePrePayOrder)
                                    {
                                        if (!string.IsNullOrEmpty(deletedOrder.SourceNumber))
                                        {
                                            // Split on a non-empty string returns at least one
                                            // element, so the last element read below always
                                            // exists.
                                            var orderNoArray = deletedOrder.SourceNumber.Split(',');
                                            if (orderNoArray != null && orderNoArray.Length > 0)
                                            {
                                                SelfServiceManager.RemoveByOrderNo(orderNoArray[orderNoArray.Length - 1]);
                                            }
                                        }
                                        // A paid self-service order also has its online-payment
                                        // record completed by pending order uid. This runs whether
                                        // or not SourceNumber was present.
                                        if (deletedOrder.State == PendingOrderState.Paid)
                                        {
                                            PeltaLin.Infrastructure.ObjectsContainer.GetObject<ISelfServiceOrderPayOnlineRepository>(false).CompleteByPendingOrderUid(deletedOrder.Uid);
                                        }
                                    }
                                    else if (deletedOrder.SourceType == PendingOrderSourceType.Appointment)
                                    {
                                        // Appointment orders remove their appointment table status
                                        // only when SourceUid is positive. A zero or negative
                                        // SourceUid skips the call.
                                        if (deletedOrder.SourceUid > 0)
                                        {
                                            PeltaLin.Infrastructure.ObjectsContainer.GetObject<IAppointmentTableStatusRepository>(false).DeleteTableStatus(deletedOrder.SourceUid);

                                        }
                                    }
                                }
                            }
                        }
                    }
                    break;
                // Payment result: closes the view only when the open table matches and the action
                // came from a different device. The terminal that made the payment therefore gets
                // no prompt about its own action.
                case (int)RequestPathConstants.PaymentResult:
                    if (this.ChineseFoodOrderViewModel != null)
                    {
                        var deletePendingOrderData = actionData as DeletePendingOrderRequestModel;
                        if (deletePendingOrderData != null)
                        {

                            if (deletePendingOrderData.TableStatusUid == this.ChineseFoodOrderViewModel.TableStatus.Uid && actionItem != null && actionItem.FromDeviceId != PosClientContext.DeviceId)
                            {
                                new HostClientEvent().RaiseEvent(new HostClientEventArgs()
                                {
                                    AtionType = HostClientEventAtionType.PendingOrderDataChanged,
                                    DataChangedType = PendingOrderDataChangedType.Close,
                                    PendingOrderDataChangeMessage = "其它分机已作废本桌挂单，请确认！".Localize()
                                });
                            }
                        }

                    }
                    break;
            }
        }
        #endregion

        #region PosHandle
        /// <summary>
        /// 异步方法上传敏感数据
        /// </summary>
        /// <param name="actionItem"></param>
        /// <param name="actionData"></param>
        /// <param name="requestCallbackData"></param>
        private void DoUploadLogSensitiveData(ActionItem actionItem, object actionData, ActionRequestCallbackData requestCallbackData = null, string notifyData = null)
        {
            //使用远程推送后，上传敏感日志是由操作分机进行上传
            if (actionItem.FromDeviceId != PosClientContext.DeviceId)
            {
                // Without this guard, every terminal that receives the pushed action would upload
                // the same log again.
                return;
            }

            // With no callback context there is nothing to log. This check comes before any cast
            // of ContextData.
            if (requestCallbackData == null || requestCallbackData.ContextData == null)
            {
                return;
            }
            // ContextData comes in two shapes. A batch wraps a list of ClientContextData, each
            // with its own LogSensitiveData. Otherwise it is a single ClientContextData handled in
            // the else branch.
            if (requestCallbackData.ContextData is BatchClientContextData)
            {
                var batchClientContextData = requestCallbackData.ContextData as BatchClientContextData;
                if (batchClientContextData == null || batchClientContextData.ClientContextDatas == null ||
                    batchClientContextData.ClientContextDatas.Count == 0)
                {
                    return;
                }
                var datas = batchClientContextData.ClientContextDatas;
                switch (actionItem.ActionType)
                {
                    // These batch types upload nothing in this method; their cases exist only so
                    // that the switch ignores them explicitly.
                    case (int)RequestPathConstants.BatchAndChangeToPendingOrder://合单加菜  在ActionItemManager -> SyncHandler.cs中批量处理
                        break;
                    // 由于退菜是以挂单的菜肴项为键值， 所以直接是挂单的菜肴
                    case (int)RequestPathConstants.BatchReturnBackItemToPendingOrder:
                        break;
                    case (int)RequestPathConstants.BatchDelPendingOrderItem:
                        break;
                    case (int)RequestPathConstants.BatchTableTransfer:
                        break;
                    case (int)RequestPathConstants.FastBacthCheTai://快餐中批量加菜
                    case (int)RequestPathConstants.FastDingCan://扫码下快餐订单加菜时使用
                    case (int)RequestPathConstants.MergeToPendingOrderBatch:
                        // Batch add-item actions. Each entry needs TableStatus, PendingOrder and
                        // Items to be non-null, even though the IsAdd path uploads AddItems rather
                        // than Items. IsAdd picks between logging only the added items and logging
                        // the whole pending order with its items.
                        foreach (var data in datas)
                        {
                            if (data.LogSensitiveData != null)
                            {
                                LogSensitiveData logSensitiveData = data.LogSensitiveData;
                                if (logSensitiveData.TableStatus != null && logSensitiveData.PendingOrder != null && logSensitiveData.Items != null)
                                {
                                    //IsAdd为true时，当前菜肴信息在PendingOrder中
                                    if (logSensitiveData.IsAdd)
                                    {
                                        // AddItems is logged with code 3 and an empty remark, the
                                        // same pairing the single-context branch uses for added
                                        // items.
                                        LogSensitiveDataManager.UploadLogSensitiveData(logSensitiveData.PendingOrder, logSensitiveData.AddItems, 3, "");
                                    }
                                    //IsAdd为false时，计入到TableStatus中，一次性上传时需要这样处理
                                    else
                                    {
                                        LogSensitiveDataManager.UploadPendingOrder(logSensitiveData.TableStatus, logSensitiveData.PendingOrder, logSensitiveData.Items);
                                    }
                                }
                            }
                        }
                        break;
                    // Batch category deletion logs RemoveItems with code 2 and the entry's Remark.
                    // The same three non-null fields act as the gate, and entries that fail it are
                    // skipped silently.
                    case (int)RequestPathConstants.BatchDelCategoryItemToPendingOrder:
                        foreach (var data in datas)
                        {
                            if (data.LogSensitiveData != null)
                            {
                                LogSensitiveData logSensitiveData = data.LogSensitiveData;
                                if (logSensitiveData.TableStatus != null && logSensitiveData.PendingOrder != null && logSensitiveData.Items != null)
                                {
                                    LogSensitiveDataManager.UploadLogSensitiveData(logSensitiveData.PendingOrder, logSensitiveData.RemoveItems, 2, logSensitiveData.Remark);
                                }
                            }
                        }
                        break;
                    // Batch quantity change logs the full Items list with code 1 and the Remark.
                    // Entries without LogSensitiveData are skipped one by one, not as a whole
                    // batch.
                    case (int)RequestPathConstants.BatchUpdatePendingOrderItemQuantities://修改菜肴数量
                        foreach (var data in datas)
                        {
                            if (data.LogSensitiveData != null)
                            {
                                LogSensitiveData logSensitiveData = data.LogSensitiveData;
                                if (logSensitiveData.TableStatus != null && logSensitiveData.PendingOrder != null && logSensitiveData.Items != null)
                                {
                                    LogSensitiveDataManager.UploadLogSensitiveData(logSensitiveData.PendingOrder, logSensitiveData.Items, 1, logSensitiveData.Remark);
                                }
                            }
                        }
                        break;
                }
            }
            else
            {
                // The as-cast gives null when ContextData is neither a batch nor a single
                // ClientContextData, and nothing is logged.
                var contextData = requestCallbackData.ContextData as ClientContextData;
                if (contextData == null)
                {
                    return;
                }
                // LogSensitiveData takes precedence. The table-change log is uploaded only when
                // LogSensitiveData is null, so a context that carries both uploads only the first.
                if (contextData.LogSensitiveData != null)
                {
                    LogSensitiveData logSensitiveData = contextData.LogSensitiveData;
                    switch (actionItem.ActionType)
                    {
                        ///---转台-----------
                        case (int)RequestPathConstants.TableTransfer:
                            break;

                        ////---并台-----------
                        case (int)RequestPathConstants.MergePendingOrderToAnother:
                            break;

                        ////---拆单-----------
                        case (int)RequestPathConstants.PartyPendingOrderToAnother:
                            break;

                        case (int)RequestPathConstants.FastTableClear://清理座位
                            break;
                        ///---外卖--------------------------base   order  type  3**  28   29 31
                        case (int)RequestPathConstants.CreatePendingOrderBase:
                        case (int)RequestPathConstants.ForWaiMai://加菜
                        case (int)RequestPathConstants.ForCheTai:
                        case (int)RequestPathConstants.CreateWaiMaiPendingOrder:
                        case (int)RequestPathConstants.UpdateWaiMaiPendingOrder:
                            // These order creation and add-item actions log the whole pending
                            // order with its table status, and only when all three fields are
                            // present.
                            if (logSensitiveData.TableStatus != null && logSensitiveData.PendingOrder != null && logSensitiveData.Items != null)
                            {
                                //菜肴信息已经添加到pendingOrder中了，这个请注意！
                                LogSensitiveDataManager.UploadPendingOrder(logSensitiveData.TableStatus, logSensitiveData.PendingOrder, logSensitiveData.Items);
                            }
                            break;

                        // Item updates, fast refunds and additional-info edits log removed and
                        // added items as two separate uploads, removals first. Each upload happens
                        // only when its list is non-empty, so an edit that only adds produces one
                        // upload.
                        case (int)RequestPathConstants.UpdatePendingOrderItem://修改菜肴
                        case (int)RequestPathConstants.FastRefund:
                        case (int)RequestPathConstants.UpdateItemAdditionalInfo:
                            //删除菜肴，退菜,整单退款
                            if (logSensitiveData.PendingOrder != null)
                            {
                                if (logSensitiveData.RemoveItems != null && logSensitiveData.RemoveItems.Any())
                                {
                                    LogSensitiveDataManager.UploadLogSensitiveData(logSensitiveData.PendingOrder, logSensitiveData.RemoveItems, 2, logSensitiveData.Remark);
                                }
                                if (logSensitiveData.AddItems != null && logSensitiveData.AddItems.Any())
                                {
                                    LogSensitiveDataManager.UploadLogSensitiveData(logSensitiveData.PendingOrder, logSensitiveData.AddItems, 3, "");
                                }
                                // Partly refunded items are also reported to the hang-order
                                // service as returned quantities, in a single request for all of
                                // them. No request is sent when PartRefundItems is null or empty.
                                if (logSensitiveData.PartRefundItems != null && logSensitiveData.PartRefundItems.Any())
                                {
                                    //整单退款时，通知后台应用单退还数量
                                    var orderService = ObjectsContainer.GetObject<IHangOrderService>(false);
                                    ReturnBackItemQuantityRequestModel returnBackModel = new ReturnBackItemQuantityRequestModel();
                                    ReturnBackItemQuantityDto dto = new ReturnBackItemQuantityDto();
                                    dto.hangOrderUid = logSensitiveData.PendingOrder.Uid;
                                    // The request is stamped with the current cashier's UId and
                                    // the local clock time. It reuses the log's Remark as the
                                    // operation remark.
                                    dto.updateCashierUid = SecurityContext.Cashier.UId;
                                    dto.updateDateTime = DateTime.Now;
                                    dto.items = new List<RetuanBackItemQuantityItem>();
                                    dto.operateRemark = logSensitiveData.Remark;
                                    foreach (var item in logSensitiveData.PartRefundItems)
                                    {
                                        RetuanBackItemQuantityItem quantityItem = new RetuanBackItemQuantityItem();
                                        quantityItem.hangOrderItemUid = item.Uid;
                                        // The returned quantity is the drop from the earlier
                                        // quantity when HistoryQuantity is known. For example, a
                                        // history of 5 and a current quantity of 3 give 2
                                        // returned. Without a history the whole current quantity
                                        // counts as returned: a quantity of 3 gives 3.
                                        if (item.HistoryQuantity.HasValue)
                                        {
                                            quantityItem.returnBackQuantity = item.HistoryQuantity.Value - item.Quantity;
                                        }
                                        else
                                        {
                                            quantityItem.returnBackQuantity = item.Quantity;
                                        }

                                        dto.items.Add(quantityItem);
                                    }

                                    returnBackModel.operateDto = dto;
                                    orderService.ReturnBackItemQuantity(returnBackModel);
                                }
                            }

                            break;
                        // Payment result logs Items with code 1 and the Remark, only when Items is
                        // non-empty. The table status is not required here, unlike the batch
                        // cases.
                        case (int)RequestPathConstants.PaymentResult://菜肴加口味
                            if (logSensitiveData.PendingOrder != null && logSensitiveData.Items != null && logSensitiveData.Items.Any())
                            {
                                LogSensitiveDataManager.UploadLogSensitiveData(logSensitiveData.PendingOrder, logSensitiveData.Items, 1, logSensitiveData.Remark);
                            }

                            break;

                    }
                }
                else if (contextData.HuanTaiLogSensitiveData != null)
                {
                    //换台日志
                    LogSensitiveDataManager.UploadHuanTaiLogSensitiveData(contextData.HuanTaiLogSensitiveData);
                }
            }

        }


        /// <summary>
        /// 异步方法打印小票
        /// </summary>
        /// <param name="actionItem"></param>
        /// <param name="actionData"></param>
        /// <param name="requestCallbackData"></param>
        private void DoPrintAction(ActionItem actionItem, object actionData, ActionRequestCallbackData requestCallbackData = null, string notifyData = null)
        {
            #region 异步打印

            // With no action there is no action type to dispatch on, so nothing prints.
            if (actionItem == null)
            {
                return;
            }
            //使用远程推送后，打印是由操作分机进行打印
            if (actionItem.FromDeviceId != PosClientContext.DeviceId)
            {
                // As with log uploads, only the originating terminal prints, so a pushed action
                // produces one set of tickets.
                return;
            }
            // The settings repository is fetched and the kitchen-print flag read once, on the
            // calling thread. Both are captured by the background tasks below, so a setting
            // changed while a task runs is not seen for the kitchen flag. The later
            // PrepareIsKitchenPrint and Remote_Prepay_Print checks are read inside the task.
            var settingRepository = PeltaLin.Infrastructure.ObjectsContainer.GetObject<ISystemSettingRepository>(false);
            bool isKitchenPrint = settingRepository.GetValue(SystemSettingKey.Restaurant_System_Remote_Kitchen_Print, "1") == "1";

            // Batch and single contexts print differently. A ContextData of any other type matches
            // neither branch and nothing prints.
            if (requestCallbackData.ContextData is BatchClientContextData)
            {
                var batchClientContextData = requestCallbackData.ContextData as BatchClientContextData;
                if (batchClientContextData.ClientContextDatas == null || batchClientContextData.ClientContextDatas.Count == 0)
                {
                    return;
                }
                // The task is started and not awaited. DoPrintAction returns before any ticket
                // prints, and its caller receives no result from the printing.
                Task.Factory.StartNew(() =>
                {
                    // Print data is collected first, in list order, and entries whose
                    // ChineseFoodOrderPrintData is null are dropped. The switch then runs once per
                    // collected entry, so every entry of a batch is printed under the same action
                    // type.
                    var printDatas = new List<ChineseFoodOrderPrintData>();
                    foreach (var contextData in batchClientContextData.ClientContextDatas)
                    {
                        if (contextData.ChineseFoodOrderPrintData != null)
                        {
                            printDatas.Add(contextData.ChineseFoodOrderPrintData);
                        }
                    }
                    foreach (var singlePrintData in printDatas)
                    {
                        switch (actionItem.ActionType)
                        {
                            // Fast-food batch add. Kitchen printing needs the kitchen flag. A
                            // table in prepare status also needs PrepareIsKitchenPrint to read
                            // "1". The tag is printed regardless of both settings.
                            case (int)RequestPathConstants.FastBacthCheTai://快餐中批量加菜
                                if (isKitchenPrint)//如果允许厨打的话，就厨打处理
                                {
                                    if (!singlePrintData.CurrentTableStatus.IsPrepare ||
                                       (singlePrintData.CurrentTableStatus.IsPrepare && settingRepository.GetValue(SystemSettingKey.PrepareIsKitchenPrint, "1") == "1"))
                                    {
                                        ChineseFoodOrderPrintManager.DoKitchenPrintAndKitchenDisplay(singlePrintData.PendingOrderExtend, singlePrintData.CurrentCustomer, singlePrintData.KitchenPrintFlag, singlePrintData.KitchenOrderState, singlePrintData.TableInfo, singlePrintData.PrintOrderItems, "", null, "");
                                    }

                                }
                                ChineseFoodOrderPrintManager.PrintTag(singlePrintData.PendingOrderExtend, singlePrintData.CurrentTable, singlePrintData.CurrentCustomer, singlePrintData.TableInfo, singlePrintData.PrintOrderItems);
                                // A bill is printed only when
                                // Restaurant_System_Remote_Prepay_Print equals "0"; any other
                                // value skips the bill for this entry.
                                if (settingRepository.EqualsValue(SystemSettingKey.Restaurant_System_Remote_Prepay_Print, "0", ""))//结账时打印账单
                                {
                                    //合餐指定付款处理
                                    if (batchClientContextData.ClientContextDatas.FirstOrDefault(o => o.ChineseFoodOrderPrintData == singlePrintData) != null &&
                                        (singlePrintData.PaidAmount != null || singlePrintData.CouponUnapidAmount != null))
                                    {
                                        ChineseFoodOrderPrintManager.PrintBill(singlePrintData.PendingOrderExtend, singlePrintData.CurrentTable, singlePrintData.CurrentCustomer, singlePrintData.TableInfo, singlePrintData.PrintOrderItems, false, false, null, new BillPrintRequestData()
                                        {
                                            PaidAmount = singlePrintData.PaidAmount,
                                            CouponUnapidAmount = singlePrintData.CouponUnapidAmount,
                                            IsCheckout = false
                                        });
                                    }
                                    else
                                    {
                                        ChineseFoodOrderPrintManager.PrintBill(singlePrintData.PendingOrderExtend, singlePrintData.CurrentTable, singlePrintData.CurrentCustomer, singlePrintData.TableInfo, singlePrintData.PrintOrderItems, false, false, null, null);
                                    }
                                }
                                break;
                            // Scan-order and batch merge actions gate the kitchen print on the
                            // kitchen flag alone, with no prepare-status check. Their bill never
                            // carries paid amounts.
                            case (int)RequestPathConstants.FastDingCan:
                            case (int)RequestPathConstants.MergeToPendingOrderBatch:
                                if (isKitchenPrint)//如果允许厨打的话，就厨打处理
                                {
                                    ChineseFoodOrderPrintManager.DoKitchenPrintAndKitchenDisplay(singlePrintData.PendingOrderExtend, singlePrintData.CurrentCustomer, singlePrintData.KitchenPrintFlag, singlePrintData.KitchenOrderState, singlePrintData.TableInfo, singlePrintData.PrintOrderItems, "", null, "");
                                }
                                ChineseFoodOrderPrintManager.PrintTag(singlePrintData.PendingOrderExtend, singlePrintData.CurrentTable, singlePrintData.CurrentCustomer, singlePrintData.TableInfo, singlePrintData.PrintOrderItems);
                                if (settingRepository.EqualsValue(SystemSettingKey.Restaurant_System_Remote_Prepay_Print, "0", ""))
                                {
                                    //结账时打印账单
                                    ChineseFoodOrderPrintManager.PrintBill(singlePrintData.PendingOrderExtend, singlePrintData.CurrentTable, singlePrintData.CurrentCustomer, singlePrintData.TableInfo, singlePrintData.PrintOrderItems, false, false, null, null);
                                }
                                break;
                            // Batch return-back prints to the kitchen and the kitchen display even
                            // when the kitchen-print setting is off. It prints no tag or bill.
                            case (int)RequestPathConstants.BatchReturnBackItemToPendingOrder://退菜
                                ChineseFoodOrderPrintManager.DoKitchenPrintAndKitchenDisplay(singlePrintData.PendingOrderExtend, singlePrintData.CurrentCustomer, singlePrintData.KitchenPrintFlag, singlePrintData.KitchenOrderState, singlePrintData.TableInfo, singlePrintData.PrintOrderItems, "", null, "");
                                break;
                            // Batch category deletion and quantity changes send a kitchen ticket
                            // with the entry's refundRemark and then a refund bill. These also
                            // ignore the kitchen-print setting.
                            case (int)RequestPathConstants.BatchDelCategoryItemToPendingOrder:
                            case (int)RequestPathConstants.BatchUpdatePendingOrderItemQuantities:
                                ChineseFoodOrderPrintManager.DoKitchenPrintAndKitchenDisplay(singlePrintData.PendingOrderExtend, singlePrintData.CurrentCustomer, singlePrintData.KitchenPrintFlag, singlePrintData.KitchenOrderState, singlePrintData.TableInfo, singlePrintData.PrintOrderItems, "", null, singlePrintData.refundRemark);
                                ChineseFoodOrderPrintManager.PrintRefundBill(singlePrintData.TableInfo, singlePrintData.PendingOrderExtend, singlePrintData.PrintOrderItems, singlePrintData.CurrentCustomer, null);
                                break;
                            // Batch item deletion and batch table transfer print nothing here.
                            case (int)RequestPathConstants.BatchDelPendingOrderItem://菜肴退菜
                                break;
                            case (int)RequestPathConstants.BatchTableTransfer:
                                break;

                        }
                    }
                });
            }
            else if (requestCallbackData.ContextData is ClientContextData)
            {
                // Single-context printing. A context without print data, or one missing the order,
                // table or table status, prints nothing. All of these checks run before the task
                // starts.
                var contextData = requestCallbackData.ContextData as ClientContextData;

                if (contextData.ChineseFoodOrderPrintData == null)
                {
                    return;
                }
                var printData = contextData.ChineseFoodOrderPrintData;
                if (printData.PendingOrderExtend == null || printData.CurrentTable == null || printData.CurrentTableStatus==null)
                {
                    return;
                }
                Task.Factory.StartNew(() =>
                {
                    switch (actionItem.ActionType)
                    {
                        // Order creation and add-item actions. The kitchen flag starts as Prepare
                        // or Normal from the table's prepare status. It becomes Append when the
                        // order was added to a table already marked for clearing. A null item list
                        // is passed here, whereas the update path below passes PrintOrderItems.
                        case (int)RequestPathConstants.CreatePendingOrderBase:
                        case (int)RequestPathConstants.ForCheTai:
                        case (int)RequestPathConstants.FastCheTai://快餐分单加菜
                            if (isKitchenPrint)//如果允许厨打的话，就厨打处理
                            {
                                bool isPrepare = printData.CurrentTableStatus.IsPrepare;
                                //准备状态下开台   纯粹在后台打印！！！！！！！
                                if (!isPrepare || (isPrepare && settingRepository.GetValue(SystemSettingKey.PrepareIsKitchenPrint, "1") == "1"))
                                {
                                    ChineseFoodOrderPrintManager.KitchenPrintFlag kitchenPrintFlag = isPrepare ? ChineseFoodOrderPrintManager.KitchenPrintFlag.Prepare : ChineseFoodOrderPrintManager.KitchenPrintFlag.Normal;
                                    if (printData.IsAppendOrderOnToBeClearedTable)
                                    {
                                        /*
                                           要清台就是空的状态
                                           客户右键点击清台时，又追加了菜肴，这种情况下，按照开台的逻辑为
                                             就是只是叫菜成功，但是空闲桌台+已预定  需要按照 新增操作
                                        */
                                        kitchenPrintFlag = ChineseFoodOrderPrintManager.KitchenPrintFlag.Append;
                                    }
                                    ChineseFoodOrderPrintManager.DoKitchenPrintAndKitchenDisplay(printData.PendingOrderExtend, printData.CurrentCustomer, kitchenPrintFlag, KitchenOrderState.Normal, printData.TableInfo, null, "", null, "");
                                }
                            }
                            ChineseFoodOrderPrintManager.PrintTag(printData.PendingOrderExtend, printData.CurrentTable, printData.CurrentCustomer, printData.TableInfo, null);
                            if (settingRepository.EqualsValue(SystemSettingKey.Restaurant_System_Remote_Prepay_Print, "0", ""))
                            {
                                //结账时打印账单 
                                if (actionItem.ActionType == (int)RequestPathConstants.FastCheTai)
                                {
                                    ChineseFoodOrderPrintManager.PrintBill(printData.PendingOrderExtend, printData.CurrentTable, printData.CurrentCustomer, printData.TableInfo, null, false, false, null, new BillPrintRequestData()
                                    {
                                        PaidAmount = printData.PaidAmount,
                                        CouponUnapidAmount = printData.CouponUnapidAmount,
                                        IsCheckout = false
                                    });
                                }
                                else
                                {
                                    ChineseFoodOrderPrintManager.PrintBill(printData.PendingOrderExtend, printData.CurrentTable, printData.CurrentCustomer, printData.TableInfo, null, false, false, null, null);
                                }

                            }
                            break;
                        case (int)RequestPathConstants.UpdatePendingOrderItem://修改菜肴
                            // For Modify, Weight and Refund flags, every printed item that has
                            // AdditionalInfo gets IsKitchenPrint set to true before the ticket
                            // goes out. The ticket uses the Modify order state and the refund
                            // remark. This path ignores the kitchen-print setting, and nothing
                            // prints when PrintOrderItems is null or empty.
                            if (printData.KitchenPrintFlag == ChineseFoodOrderPrintManager.KitchenPrintFlag.Modify
                                || printData.KitchenPrintFlag == ChineseFoodOrderPrintManager.KitchenPrintFlag.Weight
                                || printData.KitchenPrintFlag == ChineseFoodOrderPrintManager.KitchenPrintFlag.Refund
                                )
                            {
                                if (printData != null && printData.PrintOrderItems?.Count > 0)
                                {
                                    printData.PrintOrderItems.ForEach(t =>
                                    {
                                        if (t.AdditionalInfo != null)
                                        {
                                            t.AdditionalInfo.IsKitchenPrint = true;
                                        }
                                    });
                                    ChineseFoodOrderPrintManager.DoKitchenPrintAndKitchenDisplay(printData.PendingOrderExtend, printData.CurrentCustomer, printData.KitchenPrintFlag, KitchenOrderState.Modify, printData.TableInfo, printData.PrintOrderItems, "", null, printData.refundRemark);
                                }
                            }
                            else if (printData.KitchenPrintFlag == ChineseFoodOrderPrintManager.KitchenPrintFlag.Append)
                            {
                                if (isKitchenPrint)
                                {
                                    ChineseFoodOrderPrintManager.DoKitchenPrintAndKitchenDisplay(printData.PendingOrderExtend, printData.CurrentCustomer, ChineseFoodOrderPrintManager.KitchenPrintFlag.Append, KitchenOrderState.Normal, printData.TableInfo, printData.PrintOrderItems, "", null, "");
                                }
                                ChineseFoodOrderPrintManager.PrintTag(printData.PendingOrderExtend, printData.CurrentTable, printData.CurrentCustomer, printData.TableInfo, null);
                                if (settingRepository.EqualsValue(SystemSettingKey.Restaurant_System_Remote_Prepay_Print, "0", ""))//结账时打印账单
                                {
                                    ChineseFoodOrderPrintManager.PrintBill(printData.PendingOrderExtend, printData.CurrentTable, printData.CurrentCustomer, printData.TableInfo, null, false, false, null, null);
                                }

                            }
                            break;
                        // Single-context action types not listed above print nothing, and any
                        // other KitchenPrintFlag under UpdatePendingOrderItem also prints nothing.
                        default:
                            break;
                    }

                });
            }
            #endregion 异步打印
        }
        #endregion

        #endregion

    }
}
