/*
 * Reacts to ENABLED_KDS notifications whose first detail payload has type 4 by advancing the
 * referenced web order through the kitchen flow. It deserializes the payload into NotifyKitchen
 * and loads the local socket order by its web order number. Unless that order's IsKitchen flag is
 * already 1, it runs the receive and kitchen steps on the order window and then queues a KDS print
 * job in the WAIT_COMPLETE state.
 */
using cn.dalrerio.peltalin.sync;
using cn.dalrerio.peltalin.sync.entity;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using FenlaTra.Entity;
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using PeltaLin.Infrastructure.Data.Log;

namespace PosTouch.Config.SyncFilters
{
    class SyncNotifyKitchenHandler : INotifySubscriber
    {

        public int type
        {
            get { return Convert.ToInt32(NotifyTypeEnum.ENABLED_KDS); }
        }

        public void Process(NotifyMessage message, IEnumerable<SyncContent> syncContents)
        {
            if ((message as NotifyMessageDetail) != null && ((NotifyMessageDetail)message).DetailData != null && ((NotifyMessageDetail)message).DetailData.Any())
            {
                // The payload is screened before any deserialization by a substring test on the
                // raw JSON for the exact text "type":4.
                if (((NotifyMessageDetail)message).DetailData.FirstOrDefault().messageContent.Contains("\"type\":4"))
                {
                    NotifyKitchen notifyKitchen = JsonHelper.ToObject<NotifyKitchen>(((NotifyMessageDetail)message).DetailData.FirstOrDefault().messageContent);
                    // Null-conditional access makes a missing content object or an empty order
                    // number end processing without any effect.
                    if (!string.IsNullOrEmpty(notifyKitchen?.content?.orderNo))
                    {
                        var productOrderRepository = ObjectsContainer.GetObject<IProductOrderRepository>();
                        SocketOrder socketOrder = productOrderRepository.GetSocketOrderByWebOrderNo(notifyKitchen.content.orderNo);
                        // An order whose IsKitchen flag is 1 is skipped, so a repeated
                        // notification for it runs none of the steps below.
                        if (socketOrder?.IsKitchen == 1)
                            return;
                        //完成接单
                        SocketManager.WinProductOrder.ExecWork(socketOrder, "receive", false);
                        //完成出单
                        SocketManager.WinProductOrder.ExecWork(socketOrder, "kitchen", false);
                        //下完成出厨房联打印任务
                        SocketManager.DoKDSPrinter(socketOrder, null, KitchenOrderState.WAIT_COMPLETE);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Only content.orderNo is read after deserialization; type is matched as text before parsing.
    /// </summary>
    class NotifyKitchen
    {
        public int type { get; set; }
        public NotifyKitchenDetail content { get; set; }
    }

    class NotifyKitchenDetail
    {
        public string orderNo { get; set; }
    }
}
