/*
 * Applies actions and notices pushed from the host to this client's local state. DoAction switches
 * on the numeric ActionType, casts the action data to the DTO that case expects, and then updates
 * local pending-order temporary records, re-saves or removes online hang-order copies through
 * ClientActionManager, HangManager and RemoveHangorderInOnline, clears self-service order entries,
 * or opens and cashes orders. DoForwardAction handles forwarded notices and only acts on
 * online-booking completions. Repositories and services are fetched from ObjectsContainer at the
 * point of use. ChineseFoodOrderViewModel is read to tell whether an affected order belongs to the
 * table currently open, and only then is a HostClientEvent raised.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using log4net;
using Newtonsoft.Json;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Events;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Threading;
using PeltaLin.MsgFramework.Core.Interfaces;
using PosTouch.ViewModels.ChineseFoodPage.SelfOrder;
using PeltaLin.HostExtension;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.Objects;
using PeltaLin.Infrastructure.Data;
using PeltaLin.UIKit;
using PendingOrderExtend = PeltaLin.Domain.Objects.PendingOrderExtend;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    public partial class ChineseFoodSpaceManageViewModel : BaseWinFormViewModel<ChineseFoodSpaceManageViewModel>, IMessageHandler,IDisplayRefresh
    {
          /// <summary>
          /// The forwarded body is JSON text that is deserialized into ForwardBody. A null
          /// response, a null body or a null deserialization result returns with no effect. Of the
          /// notice types, only OnlineBooking does anything here.
          /// </summary>
          private void DoForwardAction(ForwardResponse forwardResponse)
        {
            if (forwardResponse == null || forwardResponse.Body == null)
            {
                return;
            }

            var forwardBody = JsonHelper.ToObject<ForwardBody>(forwardResponse.Body);
            if (forwardBody == null)
            {
                return;
            } if (forwardBody.NoticeType == NoticeType.OnlineBooking)
            {
                // NoticeContent is taken as the appointment id. An id of zero or below leaves the
                // appointment untouched and skips the refresh.
                var id = (long)forwardBody.NoticeContent;
                if (id > 0)
                {
                    var appointmentTableStatusRepository = ObjectsContainer.GetObject<IAppointmentTableStatusRepository>();
                    appointmentTableStatusRepository.AppointmentCompleted(id);
                    // The refresh comes after the repository call, so the redrawn display reads
                    // the status that has just been completed.
                    RefreshDisplay();
                }
            }
        }


        /// <summary>
        /// The removals run on a background task, so the caller does not wait through the retry
        /// sleeps. Before each removal the pending order's table uid is looked up locally and
        /// passed along with the order uid.
        /// </summary>
        private void RemoveHangorderInOnline(IEnumerable<long> pendingOrderUids)
          
        {
            // Count() enumerates the sequence here, and the task enumerates it again later. The
            // sequence passed in therefore needs to give the same items both times.
            if (pendingOrderUids == null || pendingOrderUids.Count() == 0)
            {
                return;
            }

            try
            {
                Task.Factory.StartNew(() =>
                {
                    var pendingOrderRepository = ObjectsContainer.GetObject<IPendingOrderRepository>();
                    foreach (var pendingOrderUid in pendingOrderUids)
                    {
                        //如果onlie成功，就不再继续发送  tableUid
                        var sendCount = 5;
                        PendingOrderExtend pendingOrderExtend = pendingOrderRepository.GetPendinOrderByUid(pendingOrderUid);
                        // tableUid stays empty when the pending order or its Order is not found
                        // locally. The removal is still attempted with the empty value.
                        string tableUid = "";
                        if (pendingOrderExtend != null && pendingOrderExtend.Order != null)
                            tableUid = pendingOrderExtend.Order.TableUid.ToString();


                        // The removal call runs before sendCount is tested, so a count of 5 gives
                        // up to six attempts. Traced through: the first attempt fails and 5 > 0,
                        // so it sleeps and the count drops to 4, and so on down to 0. The sixth
                        // failure then ends the loop. That adds up to at most five 50 ms sleeps,
                        // about 250 ms, per uid.
                        while (!HangManager.RemoveHangorderInOnline(pendingOrderUid,tableUid) && sendCount > 0)
                        {
                            Thread.Sleep(50);
                            sendCount--;
                        }
                    }
                });
            }
            catch
            {

            }
        }

        /// <summary>
        /// Each case checks its own inputs and leaves the switch with break when a cast fails or a
        /// required collection is null or empty, so unmatched data causes no change.
        /// requestCallbackData is read only by the cases that need caller context. Action codes
        /// with no case fall through the switch without effect.
        /// </summary>
        private void DoAction(ActionItem actionItem, object actionData, ActionRequestCallbackData requestCallbackData = null, string notifyData = null)
        {
            if (actionItem == null)
            {
                return;
            }

            // The temporary pending-order repository is fetched once, before the switch, because
            // several cases delete from it.
            var pendingOrderTemporaryRepository = ObjectsContainer.GetObject<IPendingOrderTemporaryRepository>();
            switch (actionItem.ActionType)
            {
                case 1001:
                case 1006:
                    {
                        var openDto = actionData as ChangeTableStatusAndPendingOrderSimpleDto;
                        // The detail window is considered only when exactly one table status is
                        // present and callback context exists. With two or more statuses, nothing
                        // is opened.
                        if (openDto != null && openDto.TableStatuses != null && openDto.TableStatuses.Count() == 1 && requestCallbackData != null && requestCallbackData.ContextData != null)
                        {
                            var isOpenDetailWindow = true;
                            var isShowTableRemarkReminderOnOpen = true;
                            // By default the detail window opens and the table remark reminder
                            // shows. A KaiTaiRequestModel context overrides both flags, while any
                            // other context type keeps the defaults.
                            var kaiTaiRequest = requestCallbackData.ContextData as KaiTaiRequestModel;
                            if (kaiTaiRequest != null)
                            {
                                isOpenDetailWindow = kaiTaiRequest.IsOpenDetailWindow;
                                isShowTableRemarkReminderOnOpen = kaiTaiRequest.IsShowTableRemarkReminderOnOpen;
                            }

                            if (isOpenDetailWindow)
                            {
                                var tableStatus = openDto.TableStatuses.FirstOrDefault();
                                var restaurantTableRepository = ObjectsContainer.GetObject<IRestaurantTableRepository>();
                                // The table is looked up before the UI-thread callback, and the
                                // window is opened only when that lookup finds a table.
                                var table = restaurantTableRepository.GetRestaurantTableByUId(tableStatus.TableUid);
                                if (table != null)
                                {
                                    // The table view model is created and its detail window opened
                                    // inside the callback, which is scheduled on the UI thread at
                                    // Background priority.
                                    ThreadManager.OnUiThread(new Action(() =>
                                    {
                                        var tableViewModel = new ChieseFoodTableViewModel(table, this, tableStatus);
                                        tableViewModel.DoOpenOrderDetails(WindowState, false, isShowTableRemarkReminderOnOpen);
                                    }), true, DispatcherPriority.Background);
                                }
                            }
                        }

                        // Only code 1006 resets TableActionStatus. This reset also runs when the
                        // window branch above was skipped.
                        if (actionItem.ActionType == 1006)
                        {
                            TableActionStatus = TableActionStatus.None;
                        }
                        break;
                    }
                case 1002:
                case 2007:
                case 2016:
                    {
                        var deleteDto = actionData as ChangeTableStatusAndPendingOrderSimpleDto;
                        if (deleteDto == null)
                        {
                            break;
                        }

                        // Online copies of the deleted pending orders are removed in the
                        // background. The local temporary records are then deleted by table status
                        // uid in the loop that follows.
                        if (deleteDto.DeletePendingOrderUIds != null && deleteDto.DeletePendingOrderUIds.Count() > 0)
                        {
                            RemoveHangorderInOnline(deleteDto.DeletePendingOrderUIds);
                        }

                        if (deleteDto.DeleteTableStatusUIds != null && deleteDto.DeleteTableStatusUIds.Any())
                        {
                            foreach (var tableStatusUid in deleteDto.DeleteTableStatusUIds)
                            {
                                pendingOrderTemporaryRepository.Delete(tableStatusUid);
                            }
                        }
                        break;
                    }
                case 1004:
                    {
                        var lorroDorDto = actionData as ChangeTableStatusAndPendingOrderSimpleDto;
                        if (lorroDorDto == null || lorroDorDto.LorroDorConfigs == null || !lorroDorDto.LorroDorConfigs.Any())
                        {
                            break;
                        }

                        // Only the first LorroDorConfig's MarkNo is used. Every pending order with
                        // that mark number is re-saved online, and any further configs are not
                        // read.
                        var markNoOrders = ObjectsContainer.GetObject<IPendingOrderRepository>().GetPendinOrdersBymarkNo(lorroDorDto.LorroDorConfigs.FirstOrDefault().MarkNo);
                        if (markNoOrders == null || !markNoOrders.Any())
                        {
                            break;
                        }

                        foreach (var orderExtend in markNoOrders)
                        {
                            // The new PendingOrderExtend carries only Items and Order, so no
                            // payments go into the online copy.
                            ClientActionManager.SaveHangorderInOnline(new PendingOrderExtend { Items = orderExtend.Items, Order = orderExtend.Order }, null);
                        }
                        break;
                    }
                case 1007:
                    {
                        var statusDto = actionData as ChangeTableStatusAndPendingOrderSimpleDto;
                        if (statusDto == null || statusDto.TableStatuses == null || !statusDto.TableStatuses.Any())
                        {
                            break;
                        }

                        // All the given table status uids are queried in one call, and each
                        // matching pending order is re-saved online without payments.
                        var tableStatusOrders = ObjectsContainer.GetObject<IPendingOrderRepository>().GetPendinOrderExtendByTableStatusUids(statusDto.TableStatuses.Select(o => o.Uid));
                        if (tableStatusOrders != null && tableStatusOrders.Any())
                        {
                            foreach (var orderExtend in tableStatusOrders)
                            {
                                ClientActionManager.SaveHangorderInOnline(new PendingOrderExtend { Items = orderExtend.Items, Order = orderExtend.Order }, null);
                            }
                        }
                        break;
                    }
                case 2003:
                    {
                        var orderDto = actionData as ChangeTableStatusAndPendingOrderSimpleDto;
                        if (orderDto == null || orderDto.OrderExtends == null)
                        {
                            break;
                        }

                        // A missing first order or Order yields uid 0. When the repository finds
                        // no order for the uid, nothing is saved.
                        var pendingOrderUid = orderDto.OrderExtends.FirstOrDefault()?.Order?.Uid ?? 0L;
                        var pendingOrder = ObjectsContainer.GetObject<IPendingOrderRepository>().GetPendinOrderByUid(pendingOrderUid);
                        if (pendingOrder == null)
                        {
                            break;
                        }
                        // The stored repository copy is saved rather than the DTO's order, so the
                        // online copy reflects the order as it is held locally.
                        ClientActionManager.SaveHangorderInOnline(new PendingOrderExtend { Items = pendingOrder.Items, Order = pendingOrder.Order }, null);
                        break;
                    }
                case 2006:
                    {
                        var deleteSyncModel = actionData as DeletePendingOrderSyncModel;
                        // Only a positive TableStatusUid leads to a delete.
                        if (deleteSyncModel == null || deleteSyncModel.TableStatusUid <= 0)
                        {
                            break;
                        }

                        pendingOrderTemporaryRepository.Delete(deleteSyncModel.TableStatusUid);
                        break;
                    }
                case 2008:
                    {
                        // Code 2008 acts only on actions that came from this device.
                        if (actionItem.FromDeviceId != PosClientContext.DeviceId)
                        {
                            break;
                        }

                        var deleteDto = actionData as ChangeTableStatusAndPendingOrderSimpleDto;
                        if (deleteDto == null || deleteDto.DeletePendingOrderUIds == null || deleteDto.DeletePendingOrderUIds.Count() <= 0)
                        {
                            break;
                        }

                        foreach (var pendingOrderUid in deleteDto.DeletePendingOrderUIds)
                        {
                            // Unlike RemoveHangorderInOnline, this removal runs synchronously, is
                            // tried once and passes an empty table uid. The same uid is then given
                            // to the temporary repository's Delete.
                            HangManager.RemoveHangorderInOnline(pendingOrderUid, "");
                            pendingOrderTemporaryRepository.Delete(pendingOrderUid);
                        }
                        break;
                    }
                case 2020:
                    {
                        var orderDto = actionData as ChangeTableStatusAndPendingOrderSimpleDto;
                        if (orderDto == null || orderDto.OrderExtends == null)
                        {
                            break;
                        }

                        // Only the first order extend is saved, and its Payments go with it.
                        var orderExtend = orderDto.OrderExtends.FirstOrDefault();
                        ClientActionManager.SaveHangorderInOnline(new PendingOrderExtend { Items = orderExtend.Items, Order = orderExtend.Order, Payments = orderExtend.Payments }, null);
                        break;
                    }
                case 2021:
                    {
                        var couponDto = actionData as ChangeTableStatusAndPendingOrderSimpleDto;
                        // Both delete lists must be non-empty to continue. After that, only the
                        // first pending order uid is used, and the coupon info uids are only
                        // checked.
                        if (couponDto == null || couponDto.DeletePendingOrderUIds == null || couponDto.DeletePendingOrderUIds.Count() <= 0 || couponDto.DeleteThirdCouponInfoUids == null || couponDto.DeleteThirdCouponInfoUids.Count() <= 0)
                        {
                            break;
                        }

                        var pendingOrderUid = couponDto.DeletePendingOrderUIds.FirstOrDefault();
                        RemoveHangorderInOnline(new List<long> { pendingOrderUid });
                        break;
                    }
                case 2022:
                    {
                        // The cast result is passed to
                        // CouponAndNormalClientActionPolicy.GetOrderExtends even when it is null.
                        // Each order extend returned is saved with its Payments.
                        foreach (var orderExtend in CouponAndNormalClientActionPolicy.GetOrderExtends(actionData as ChangeTableStatusAndPendingOrderSimpleDto))
                        {
                            ClientActionManager.SaveHangorderInOnline(new PendingOrderExtend { Items = orderExtend.Items, Order = orderExtend.Order, Payments = orderExtend.Payments }, null);
                        }
                        break;
                    }
                case 2100:
                case 2101:
                case 2102:
                case 2104:
                    {
                        var orderDto = actionData as ChangeTableStatusAndPendingOrderSimpleDto;
                        if (orderDto == null || orderDto.OrderExtends == null || orderDto.OrderExtends.Count() <= 0)
                        {
                            break;
                        }

                        // For these four codes, every order extend in the DTO is re-saved online
                        // without payments.
                        foreach (var orderExtend in orderDto.OrderExtends)
                        {
                            ClientActionManager.SaveHangorderInOnline(new PendingOrderExtend { Items = orderExtend.Items, Order = orderExtend.Order }, null);
                        }
                        break;
                    }
                case 2106:
                    {
                        var lorroDorDeleteModel = actionData as LorroDorDeletePendingOrderSyncModel;
                        if (lorroDorDeleteModel == null || lorroDorDeleteModel.DeleteModels == null)
                        {
                            break;
                        }

                        foreach (var deleteModel in lorroDorDeleteModel.DeleteModels)
                        {
                            // One background removal task is started for each delete model, each
                            // with a single uid.
                            RemoveHangorderInOnline(new List<long> { deleteModel.PendingOrderUid });
                        }
                        break;
                    }
                case 4001:
                case 4004:
                    {
                        var kaiTaiAndAddModel = actionData as KaiTaiAndAddPendingOrderRequestModel;
                        if (kaiTaiAndAddModel == null || kaiTaiAndAddModel.Order == null || string.IsNullOrEmpty(kaiTaiAndAddModel.Order.SourceNumber))
                        {
                            break;
                        }

                        // SourceNumber holds comma-separated numbers, and only the last one is
                        // removed here. For example, "A1,B2" splits into two entries, and only
                        // "B2" is removed from the self-service list.
                        var sourceNumbers = kaiTaiAndAddModel.Order.SourceNumber.Split(',');
                        if (sourceNumbers == null || sourceNumbers.Length == 0)
                        {
                            break;
                        }

                        SelfServiceManager.RemoveByOrderNo(sourceNumbers[sourceNumbers.Length - 1]);
                        break;
                    }
                case 4002:
                case 4003:
                    {
                        var selfOrderDto = actionData as ChangeTableStatusAndPendingOrderSimpleDto;
                        if (selfOrderDto == null || selfOrderDto.OrderExtends == null)
                        {
                            break;
                        }

                        foreach (var orderExtend in selfOrderDto.OrderExtends)
                        {
                            if (orderExtend.Order == null || string.IsNullOrEmpty(orderExtend.Order.SourceNumber))
                            {
                                continue;
                            }

                            // Unlike the 4001/4004 case, every number is removed here. For
                            // example, "A1,B2" removes both "A1" and "B2".
                            var sourceNumbers = orderExtend.Order.SourceNumber.Split(',');
                            if (sourceNumbers != null && sourceNumbers.Length != 0)
                            {
                                foreach (var sourceNumber in sourceNumbers)
                                {
                                    SelfServiceManager.RemoveByOrderNo(sourceNumber);
                                }
                            }

                            // A Refresh event is raised only when the order's TableStatusUid
                            // matches the table open in ChineseFoodOrderViewModel. The message
                            // asks the user to confirm the newly hung self-service order.
                            if (ChineseFoodOrderViewModel != null && orderExtend.Order.TableStatusUid == ChineseFoodOrderViewModel.TableStatus.Uid)
                            {
                                new HostClientEvent().RaiseEvent(new HostClientEventArgs
                                {
                                    AtionType = HostClientEventAtionType.PendingOrderDataChanged,
                                    DataChangedType = PendingOrderDataChangedType.Refresh,
                                    PendingOrderDataChangeMessage = "有新自助单挂入，请确认！"
                                });
                            }
                        }
                        break;
                    }
                case 4010:
                case 4012:
                    {
                        // These codes act only on actions from this device that come with callback
                        // context.
                        if (requestCallbackData == null || requestCallbackData.ContextData == null || actionItem.FromDeviceId != PosClientContext.DeviceId)
                        {
                            break;
                        }

                        var contextData = requestCallbackData.ContextData as ClientContextData;
                        if (contextData == null || contextData.ChineseFoodOrderPrintData == null)
                        {
                            break;
                        }

                        var paidOrder = contextData.ChineseFoodOrderPrintData.PendingOrderExtend;
                        // If the paid order belongs to the table currently open, a Close event is
                        // raised so the open order view is dismissed.
                        if (ChineseFoodOrderViewModel != null && paidOrder.Order.TableStatusUid == ChineseFoodOrderViewModel.TableStatus.Uid)
                        {
                            new HostClientEvent().RaiseEvent(new HostClientEventArgs
                            {
                                AtionType = HostClientEventAtionType.PendingOrderDataChanged,
                                DataChangedType = PendingOrderDataChangedType.Close,
                                PendingOrderDataChangeMessage = "本桌台挂单已线上支付，请确认！"
                            });
                        }

                        // The paid order's uid is marked complete in both the self-service
                        // pay-online repository and the hang-order-online repository. For code
                        // 4012, its online hang copy is then also removed in the background.
                        ObjectsContainer.GetObject<ISelfServiceOrderPayOnlineRepository>().CompleteByPendingOrderUid(paidOrder.Order.Uid);
                        ObjectsContainer.GetObject<IHangOrderOnlineRepository>().CompleteByHangOrderUid(paidOrder.Order.Uid);
                        if (actionItem.ActionType == 4012)
                        {
                            RemoveHangorderInOnline(new List<long> { paidOrder.Order.Uid });
                        }
                        break;
                    }
                case 4011:
                    {
                        // Code 4011 acts only on this device's actions. It needs both a remaining
                        // order and a paid order, and the paid order must have Order and Payments.
                        if (actionData == null || actionItem.FromDeviceId != PosClientContext.DeviceId)
                        {
                            break;
                        }

                        var splitDto = actionData as ChangeTableStatusAndPendingOrderSimpleDto;
                        if (splitDto == null || splitDto.OrderExtends == null)
                        {
                            break;
                        }

                        var remainingOrder = splitDto.OrderExtends.FirstOrDefault(IsSplitRemainingOrder);
                        var paidOrder = splitDto.OrderExtends.FirstOrDefault(IsSplitPaidOrder);
                        if (remainingOrder == null || paidOrder == null || paidOrder.Order == null || paidOrder.Payments == null)
                        {
                            break;
                        }

                        // The online split is performed before the already-cashed check. Because
                        // of that, it still takes place when cashing is then skipped.
                        ClientActionManager.SplitHangOrderInOnline(paidOrder, remainingOrder);
                        var restaurantTable = ObjectsContainer.GetObject<IRestaurantTableRepository>().GetRestaurantTableByUId(paidOrder.Order.TableUid);
                        var ticket = ChineseFoodOrderDataTransfer.ConvertPendingOrderExtendToVTicket(paidOrder, restaurantTable);
                        var payment = paidOrder.Payments.ToList()[0];
                        // Whether the order is already cashed is judged only by the ticket's first
                        // hangOrderTempUid. If it is already cashed, no second cashing is done.
                        if (ObjectsContainer.GetObject<ITicketRepository>().IsAlreadyCashed(ticket.hangOrderTempUids.FirstOrDefault()))
                        {
                            break;
                        }

                        // The ?.data access makes the customer null when the query returns null.
                        // That null customer is still passed to cashing.
                        var customer = ObjectsContainer.GetObject<ICustomerServices>().QueryCustomerByUid(paidOrder.Order.CustomerUid, 0)?.data;
                        // Scene marketing rules are applied to the ticket before
                        // QuickCashierForChineseFood, so the cashing step sees them.
                        // SelfServiceOrderPayManager.IsAutoCashierAndPrint is passed through as
                        // its flag.
                        TicketManager.SetMatchSceneMarketingRules(ticket);
                        string cashierMessage = "";
                        TicketManager.QuickCashierForChineseFood(customer, ticket, paidOrder, out cashierMessage, "", SelfServiceOrderPayManager.IsAutoCashierAndPrint, default(long?), null, null);
                        break;
                    }
            }
        }
    }
}
