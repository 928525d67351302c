/*
 * Reacts to received delivery-status records for logistics orders by finding the matching web
 * order and acting on its currentStatus. The order is looked up first by logistics uid and,
 * failing that, through the product order status stored under that uid as dispatch uid. Status 100
 * ships the order; -1 and 101 show a notice and rewrite dispatch data; 2 only shows a notice.
 * InitContent must run before Filter because two branches read the stored sync content's UId.
 * Filter always returns true.
 */
using cn.dalrerio.peltalin.sync;
using cn.dalrerio.peltalin.sync.query;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

namespace PosTouch.Config.SyncFilters
{
    class LogisticsOrderDistributionInfoSyncFilter : ISyncFilter, IFullSyncDataFilter
    {
        /// <summary>
        /// Set by InitContent; its UId is saved as DispatchSyncUid in the -1 and 101 branches.
        /// </summary>
        private SyncContent sync;
        private ISystemSettingRepository settingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);

        public IEnumerable<String> FilterSyncEntitieNames
        {
            get { return new String[] { "LogisticsOrderDistributionInfo" }; }
        }

        public SyncState FilterInState { get { return SyncState.Received; } }

        public bool Filter(SyncDefinitionItem item)
        {
            IProductOrderRepository productOrderRepository = ObjectsContainer.GetObject<IProductOrderRepository>(false);
            // A record without currentStatus reads as 0, which matches no branch below.
            var CurrentStatus = Convert.ToInt32(item.assignExpressions?.FirstOrDefault(o => o.field?.name == "currentStatus")?.parameter ?? 0);
            var logisticsOrderUid = Convert.ToInt64(item.assignExpressions?.FirstOrDefault(o => o.field?.name == "logisticsOrderUid")?.parameter ?? 0);
            SocketOrder socketOrder = SocketManager.GetSocketOrderByLogisticsOrderUid(logisticsOrderUid);
            if (socketOrder == null)
            {
                productOrderRepository = ObjectsContainer.GetObject<IProductOrderRepository>(false);
                // The dispatch uid is looked up as text, so the numeric logistics uid is converted
                // to a string here.
                ProductOrderStatus pStatus = productOrderRepository.GetProductOrderStatusByDispatchUid(Convert.ToString(logisticsOrderUid));
                if (pStatus != null)
                    socketOrder = SocketManager.GetSocketOrderByOrderNo(pStatus.OrderNo);
            }

            // Every branch requires a found order; without one the record is accepted and nothing
            // else happens.
            if (CurrentStatus == 100 && socketOrder != null)
            {
                // Only a successful ship response moves the socket order and the product order
                // status to 2.
                var result = SocketManager.Ship(SecurityContext.Account, socketOrder.OrderNO, socketOrder.SourceType);
                if (result.Status == ResponseStatus.Success)
                {
                    SocketManager.ModifySocketOrderState(socketOrder.OrderNO, 2);
                    productOrderRepository.ModifyStatusByProductOrderUid(new ProductOrderStatus { OrderNo = socketOrder.OrderNO, Status = 2 });
                }

                // This auto-receive step runs whether or not the ship call above succeeded.
                if (settingRepository.GetValue(SystemSettingKey.AutoReceiveNewProductOrder) == "1")
                {
                    SocketManager.WinProductOrder.ExecWork(socketOrder, "cashier");
                }
            }
            else if (CurrentStatus == -1 && socketOrder != null)
            {
                AppMessageBox.ShowNotice("LogisticsOrderDistribution_" + socketOrder.OrderNO, "您有订单取消配送，请及时需要处理！", "网单提醒", NoticeIconType.SocketOrderNotice,
                    MessageNoticeType.WebOrder, MessageNoticeSubType.NetworkOrderCancelDelivery, true, false);
                // Keeps the incoming logistics uid and passes 3, matching DispatchType 3 in the
                // stored record, whose status becomes -1 with the order's own uid and platform.
                SocketManager.ModifySocketOrderLogisticsOrderUid(socketOrder.OrderNO, logisticsOrderUid, 3);
                productOrderRepository.ModifyDispatchStatusByProductOrderUid(new ProductOrderStatus
                {
                    OrderNo = socketOrder.OrderNO,
                    DispatchStatus = CurrentStatus,
                    DispatchSyncUid = sync.UId,
                    DispatchUid = socketOrder.logisticsOrderUid,
                    DispatchPlatform = socketOrder.logisticsOrderPlatform,
                    DispatchType = 3
                }, true);
            }
            else if (CurrentStatus == 101 && socketOrder != null)
            {
                AppMessageBox.ShowNotice("LogisticsOrderDistribution_" + socketOrder.OrderNO, "您有订单地址超出配送范围，请及时需要处理！", "网单提醒", NoticeIconType.SocketOrderNotice,
                    MessageNoticeType.WebOrder, MessageNoticeSubType.BeyondDistributionScope, true, false);
                // Unlike the -1 branch, the logistics uid is cleared to 0 here and in the stored
                // DispatchUid, and no platform is recorded.
                SocketManager.ModifySocketOrderLogisticsOrderUid(socketOrder.OrderNO, 0, 3);
                productOrderRepository.ModifyDispatchStatusByProductOrderUid(new ProductOrderStatus
                {
                    OrderNo = socketOrder.OrderNO,
                    DispatchStatus = CurrentStatus,
                    DispatchSyncUid = sync.UId,
                    DispatchUid = 0,
                    DispatchType = 3
                }, true);
            }
            else if (CurrentStatus == 2 && socketOrder != null)
            {
                // Status 2 only notifies; no order or dispatch record is changed.
                AppMessageBox.ShowNotice("LogisticsOrderDistribution_" + socketOrder.OrderNO, "您有一笔网单已被骑手取消配送，请及时需要处理！", "网单提醒", NoticeIconType.SocketOrderNotice,
                        MessageNoticeType.WebOrder, MessageNoticeSubType.NetworkOrderCancelDelivery, true, false);
            }
            return true;
        }

        /// <summary>
        /// Needs to be called before Filter, which dereferences this field.
        /// </summary>
        public void InitContent(SyncContent sync)
        {
            this.sync = sync;
        }
    }
}
