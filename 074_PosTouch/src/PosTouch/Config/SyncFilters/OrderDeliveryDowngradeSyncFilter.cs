/*
 * Processes SyncSystemNotification pushes about delivery downgrades, but only in catering or
 * Chinese-food mode. Type 171 records a downgrade history row with status 0. When a notification
 * service is available, it also raises a DeliveryUpdated web-order event. Type 172 marks the
 * matching history row as status 1 and fetches the order from the server through SocketManager. It
 * then updates the stored socket order and prints its ship order. Rows are looked up by order
 * number, so a 172 confirmation is acted on only after its 171 notice was recorded.
 */
using cn.dalrerio.peltalin.sync;
using cn.dalrerio.peltalin.sync.entity;
using Newtonsoft.Json;
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure.Data;
using PeltaLin.MsgFramework.Core.Interfaces;
using PeltaLin.ProductModule;
using PosTouch.ViewModels.ChineseFoodPage;
using System;
using System.Collections.Generic;

namespace PosTouch.Config.SyncFilters
{
    public class OrderDeliveryDowngradeSyncFilter : ISyncFilter
    {
        public IEnumerable<string> FilterSyncEntitieNames
        {
            get
            {
                return new string[] { "SyncSystemNotification" };
            }
        }
        public SyncState FilterInState => SyncState.None;
        public bool Filter(SyncDefinitionItem data)
        {
            // Any other industry setup rejects the item (false) before the payload is even read.
            if (PosClientContext.IndustryVersion != IndustryVersion.Catering && !PosClientContext.IsChineseFood)
                return false;
            if (data == null)
                return false;
            var sysNotify = data.ToSyncEntity<SyncSystemNotification>();
            // Notifications with no uid or type number are rejected. Any nonzero type other than
            // 171 or 172 skips both branches and returns true with no action.
            if (sysNotify == null || sysNotify.uid == 0 || sysNotify.typeNumber == 0)
                return false;

            var orderDeliveryDowngradeHistoryRepository = InstanceFactory.Current
                                                            .GetInstance<IOrderDeliveryDowngradeHistoryRepository>();
            if (sysNotify.typeNumber.Equals(171))
            {
                // The notification content is JSON. Without an order number, nothing is recorded
                // and false is returned.
                var data01 = JsonHelper.ToObject<OrderDeliveryDowngrade>(sysNotify.content);
                if (data01 == null || string.IsNullOrEmpty(data01.orderNo))
                    return false;
                orderDeliveryDowngradeHistoryRepository.Add(new OrderDeliveryDowngradeHistoryItem()
                {
                    Uid=UIdGenerator.CreateNew(),
                    OrderNo=data01.orderNo, 
                    Status=0,
                    CreateTime=DateTime.Now
                });
                // The event is raised only if a notification service instance is obtained; the
                // history row has already been written either way.
                var notification = InstanceFactory.Current
                                                            .GetInstance<INotificationService>(null, true);
                if (notification != null)
                {
                    var prms = new SocketOrder { OrderNO = data01.orderNo };
                    new WebOrderModuleEvent().RaiseEvent(
                            new WebOrderModuleArgs(WebOrderEventAction.DeliveryUpdated)
                            {
                                NotificationRequest = new WebOrderNotificationRequest(prms, MessageNoticeSubType.OrderDeliveryDowngrade)
                                {
                                    DeliveryAction = WebOrderDeliveryAction.OrderDeliveryDowngrade
                                }
                            }
                    );
                }
            }
            else if (sysNotify.typeNumber.Equals(172))
            {
                var data02 = JsonHelper.ToObject<OrderDeliveryDowngradeConfirm>(sysNotify.content);
                if (data02 == null || string.IsNullOrEmpty(data02.orderNo))
                    return false;
                var downgradeItem = orderDeliveryDowngradeHistoryRepository.Get(data02.orderNo);
                if (downgradeItem == null)
                    return false;
                // The status is set to 1 and stored before the server lookup. A failed lookup or a
                // missing order or item list therefore still leaves the row confirmed, even though
                // it returns false.
                downgradeItem.Status = 1;
                orderDeliveryDowngradeHistoryRepository.Replce(downgradeItem);
                var resultOrder = SocketManager.GetSocketOrderInfo(SecurityContext.Account,data02.orderNo);
                if (resultOrder.Status != ResponseStatus.Success || resultOrder.result.productOrder == null
                    || resultOrder.result.productOrderItemList == null)
                    return false;
                var productOrderRepository = InstanceFactory.Current.GetInstance<IProductOrderRepository>();
                var socketOrder = resultOrder.result.productOrder;
                var socketOrderRepository = InstanceFactory.Current.GetInstance<ISocketOrderRepository>();
                // The ship order is printed only when the repository reports that the downgrade
                // update succeeded.
                bool insertSuccess = socketOrderRepository.UpdateForOrderDeliveryDowngrade(socketOrder);
                if (insertSuccess)
                {
                    SocketManager.PrintShipOrder(socketOrder, false);
                }
            }
            return true;
        }

    }
}
