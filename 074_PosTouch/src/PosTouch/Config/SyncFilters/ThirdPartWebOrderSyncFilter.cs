/*
 * Handles pending SyncSystemNotification items that carry web-order change notices. Filter rejects
 * an item with no uid, no type number or empty content, then dispatches on typeNumber. Type 173
 * stores preparation-reminder data. Types 174 and 175 print and pop up delivery-time and comment
 * changes, then re-query the order through IProductOrderServices and save the change locally. Type
 * 176 prints a delivery-status slip, but only when this terminal receives web orders. Each handler
 * deserializes the JSON content itself, looks up the local socket order by its web order number
 * and returns without effect when either step yields nothing.
 */
using System;
using System.Collections.Generic;
using System.Text;
using cn.dalrerio.peltalin.sync;
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;

namespace PosTouch.Config.SyncFilters
{
    public class ThirdPartWebOrderSyncFilter : ISyncFilter
    {
        public IEnumerable<string> FilterSyncEntitieNames
        {
            get { return new[] { typeof(cn.dalrerio.peltalin.sync.entity.SyncSystemNotification).Name }; }
        }

        public SyncState FilterInState
        {
            get { return SyncState.PENDING; }
        }

        /// <summary>
        /// Returns false for a null item or one failing the validity checks below, and true for
        /// every other item, including type numbers that no branch handles, so those are treated as
        /// processed.
        /// </summary>
        public bool Filter(cn.dalrerio.peltalin.sync.SyncDefinitionItem data)
        {
            if (data == null) return false;

            // A null entity, a zero uid or a zero typeNumber makes Filter return false; the null
            // test short-circuits, so typeNumber is only read on a non-null entity.
            var sysNotification = data.ToSyncEntity<cn.dalrerio.peltalin.sync.entity.SyncSystemNotification>();
            //避免数据异常
            if (!(sysNotification != null && sysNotification.uid != 0) || sysNotification.typeNumber == 0)
                return false;
            if (string.IsNullOrEmpty(sysNotification.content))
                return false;

            //启用KDS 修改预订单状态
            if (sysNotification.typeNumber.Equals(173))
            {
                this.SetPreparationNotice(sysNotification.content);
                return true;
            }
            //修改送达时间
            if (sysNotification.typeNumber.Equals(174))
            {
                this.UpdateDeliveryTime(sysNotification.content);
                return true;
            }
            //修改备注
            if (sysNotification.typeNumber.Equals(175))
            {
                this.UpdateComment(sysNotification.content);
                return true;
            }

            // 外卖配送状态变更通知
            if (sysNotification.typeNumber.Equals(176))
            {
                //本机能够接收网单
                var setting = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
                // When the setting is absent the default follows the client context: "0" if
                // PosClientContextWelvebex.Enabled, otherwise "1", so only a stored or default "1"
                // prints the slip.
                if (setting.GetValue(SystemSettingKey.ReceiveNewTakeOrder, PosClientContextWelvebex.Enabled ? "0" : "1") == "1")
                {
                    this.PrintDeliveryStatusNotice(sysNotification.content);
                }
                else
                {
                    LoggerFactory.GetLogger().Debug("本机没有开启接收网单，外卖配送状态变更通知数据无效");
                }
                // Both outcomes of the setting check return true, so a notice skipped because web
                // orders are switched off is still treated as processed.
                return true;
            }

            return true;
        }

        /// <summary>
        /// Handles type 173 by storing the notice's remarkInfo on the order's additional info with
        /// IsPreparationNotice set to 0. It fires the reminder at once when the start-cooking time
        /// has already passed.
        /// </summary>
        private void SetPreparationNotice(string content)
        {
            if (string.IsNullOrEmpty(content)) return;

            var obj = JsonHelper.ToObject<PreparationNotice>(content);

            if (obj == null || String.IsNullOrEmpty(obj.orderNo) || obj.remarkInfo == null) return;
            var productOrderRepository = InstanceFactory.Current.GetInstance<IProductOrderRepository>();
            var orderNo = obj.orderNo;
            var socketOrder = productOrderRepository.GetSocketOrderByWebOrderNo(orderNo);
            if (socketOrder == null) return;

            var remarkInfo = obj.remarkInfo;
            if (remarkInfo == null) return;
            remarkInfo.orderNo = orderNo;
            var now = DateTime.Now;
            var socketOrderAdditionalInfo = new SocketOrderAdditionalInfo { OrderNo = orderNo, PreparationNoticeData = remarkInfo, IsPreparationNotice = 0 };
            // Saving comes before the overdue check, so the data is stored whether or not the
            // reminder fires now. For example, a start-cooking time of 10:00 seen at 10:05 calls
            // DoPreparationNotice below, while 10:30 is only stored.
            productOrderRepository.UpdatePreparationNoticeData(socketOrderAdditionalInfo);
            //订单备餐提醒时间已经超过了备餐提醒时间则直接触发预订单备餐提醒
            if (remarkInfo.remindStartCookingTime < now)
            {
                SocketManagerBase.DoPreparationNotice(socketOrder, socketOrderAdditionalInfo);
                LoggerFactory.GetLogger().DebugFormat("{0} 直接触发预订单备餐提醒", orderNo);
            }
        }

        /// <summary>
        /// Handles type 174. It queues a delivery-time-change print and raises a popup showing the
        /// platform, the day sequence number, and the new and previous delivery times. It then
        /// re-queries the order and saves its delivery time locally.
        /// </summary>
        private void UpdateDeliveryTime(string content)
        {
            if (string.IsNullOrEmpty(content)) return;

            var obj = JsonHelper.ToObject<DeliveryTimeUpdate>(content);

            if (obj == null || String.IsNullOrEmpty(obj.orderNo) || obj.remarkInfo == null)
                return;
            var productOrderRepository = InstanceFactory.Current.GetInstance<IProductOrderRepository>();
            var orderNo = obj.orderNo;
            var socketOrder = productOrderRepository.GetSocketOrderByWebOrderNo(orderNo);
            if (socketOrder == null) return;
            var remarkInfo = obj.remarkInfo;
            if (remarkInfo == null) return;

            var printer = PrintServiceFactory.Create();
            var printData = new DeliveryTimeUpdateData
            {
                SocketOrder = socketOrder,
                Data = remarkInfo,
            };

            printer.AddPrintTask(PrintAction.ORDER_DELIVERY_TIME_UPDATE, printData, new Printer.PrintDataReader.WebOrder.DeliveryTimeUpdateDataReader());

            var builder = new StringBuilder();
            builder.AppendLine(string.Format("{0}：{1}", socketOrder.GetOrderPlatform(), remarkInfo.daySn));
            // Both times use the yyyy-MM-dd HH:mm format, so seconds are dropped and hours are
            // shown on the 24-hour clock.
            builder.AppendLine(string.Format("变更后的送达时间：{0}", remarkInfo.estimateDeliveryTime.ToString("yyyy-MM-dd HH:mm")));
            builder.AppendLine(string.Format("原送达时间：{0}", remarkInfo.historyEstimateDeliveryTime.ToString("yyyy-MM-dd HH:mm")));
            // The print job is queued before the popup is raised, and neither one depends on the
            // query below succeeding.
            new WebOrderModuleEvent().RaiseEvent(new WebOrderModuleArgs(WebOrderEventAction.PopupPreview)
            {
                NotificationRequest = new WebOrderNotificationRequest(socketOrder, MessageNoticeSubType.NetOrderMgsNotice)
                {
                    Title = "外卖预订单送达时间修改提醒".Localize(),
                    Message = builder.ToString(),
                    PlayTts = false    // 按机器要求屏蔽语音播报
                }
            });

            var productOrderServices = ObjectsContainer.GetObject<IProductOrderServices>();
            var progressInfo = string.Empty;
            SocketOrderInfo info = null;
            // The local delivery time is saved from the re-queried info.productOrder, not from the
            // notification, and only when the query returns true with non-null info; otherwise
            // nothing is written.
            if (productOrderServices.QueryProductOrderInfoForClient(orderNo, out info, out progressInfo, ""))
            {
                if (info != null)
                {
                    var socketOrderRepository = ObjectsContainer.GetObject<ISocketOrderRepository>();
                    socketOrderRepository.UpdateSocketOrderDeliveryTime(info.productOrder);
                }
            }
        }

        /// <summary>
        /// Handles type 175 in the same sequence as UpdateDeliveryTime, but with comment data. It
        /// queues a comment-change print, pops up the new and previous memo, and re-queries the
        /// order to save its comment locally.
        /// </summary>
        private void UpdateComment(string content)
        {
            if (string.IsNullOrEmpty(content)) return;

            var obj = JsonHelper.ToObject<CommentUpdate>(content);

            if (obj == null || String.IsNullOrEmpty(obj.orderNo) || obj.remarkInfo == null)
                return;
            var productOrderRepository = InstanceFactory.Current.GetInstance<IProductOrderRepository>();
            var orderNo = obj.orderNo;
            var socketOrder = productOrderRepository.GetSocketOrderByWebOrderNo(orderNo);
            if (socketOrder == null) return;
            var remarkInfo = obj.remarkInfo;
            if (remarkInfo == null) return;
            // daySeq takes priority when it is present: a daySeq of "A3" with a daySn of "12"
            // shows A3, while an empty daySeq falls back to 12.
            string daySn = string.IsNullOrEmpty(remarkInfo.daySeq) ? remarkInfo.daySn : remarkInfo.daySeq;

            var printer = PrintServiceFactory.Create();
            var printData = new CommentUpdateData
            {
                SocketOrder = socketOrder,
                Data = remarkInfo,
            };

            printer.AddPrintTask(PrintAction.ORDER_COMMENT_UPDATE, printData, new Printer.PrintDataReader.WebOrder.CommentUpdateDataReader());

            var builder = new StringBuilder();
            builder.AppendLine(string.Format("{0}：{1}", socketOrder.GetOrderPlatform(), daySn));
            builder.AppendLine(string.Format("修改备注：{0}", remarkInfo.newMemo));
            builder.AppendLine(string.Format("原备注内容：{0}", remarkInfo.oldMemo));
            new WebOrderModuleEvent().RaiseEvent(new WebOrderModuleArgs(WebOrderEventAction.PopupPreview)
            {
                NotificationRequest = new WebOrderNotificationRequest(socketOrder, MessageNoticeSubType.NetOrderMgsNotice)
                {
                    Title = "外卖订单备注修改".Localize(),
                    Message = builder.ToString(),
                    PlayTts = false    // 按机器要求屏蔽语音播报
                }
            });

            var productOrderServices = ObjectsContainer.GetObject<IProductOrderServices>();
            var progressInfo = string.Empty;
            SocketOrderInfo info = null;
            // As with the delivery time, the saved comment comes from the re-queried order, and
            // nothing is saved when the query fails or returns no info.
            if (productOrderServices.QueryProductOrderInfoForClient(orderNo, out info, out progressInfo, ""))
            {
                if (info != null)
                {
                    var socketOrderRepository = ObjectsContainer.GetObject<ISocketOrderRepository>();
                    socketOrderRepository.UpdateSocketOrderComment(info.productOrder);
                }
            }

        }

        /// <summary>
        /// 外卖配送状态变更通知
        /// </summary>
        private void PrintDeliveryStatusNotice(string content)
        {
            // Every early exit below except empty content writes a debug log entry stating why the
            // notice was dropped.
            if (string.IsNullOrEmpty(content)) 
                return;

            // Parsing goes through GetDeliveryStatusNoticeContent, so both the flat and the
            // wrapped payload shapes are accepted; the result must still carry an order number and
            // remarkInfo.
            var obj = this.GetDeliveryStatusNoticeContent(content);
            if (obj == null || String.IsNullOrEmpty(obj.orderNo) || obj.remarkInfo == null)
            {
                LoggerFactory.GetLogger().Debug("外卖配送状态变更通知数据无效");
                return;
            }
            var statusNotice = obj.remarkInfo;
            //只处理配送方提示（1）和商家提示（2），其他不处理
            if (statusNotice.status != 1 && statusNotice.status != 2)
            {
                LoggerFactory.GetLogger().DebugFormat("外卖配送状态变更通知状态不处理，orderNo:{0}, status:{1}", obj.orderNo, statusNotice.status);
                return;
            }

            //根据orderNo查询本地订单
            var productOrderRepository = InstanceFactory.Current.GetInstance<IProductOrderRepository>();
            // The status filter runs before this lookup, so notices with any other status never
            // reach the repository.
            var socketOrder = productOrderRepository.GetSocketOrderByWebOrderNo(obj.orderNo);
            if (socketOrder == null)
            {
                LoggerFactory.GetLogger().DebugFormat("外卖配送状态变更通知未找到本地网单，orderNo:{0}", obj.orderNo);
                return;
            }

            // Unlike the comment and delivery-time handlers, this one only queues a print task,
            // with no popup and no re-query; OrderNo is passed separately alongside the socket
            // order.
            var printer = PrintServiceFactory.Create();
            var printData = new DeliveryStatusNoticeData
            {
                SocketOrder = socketOrder,
                OrderNo = obj.orderNo,
                Data = statusNotice,
            };

            printer.AddPrintTask(PrintAction.ORDER_DELIVERY_STATUS_NOTICE, printData, new Printer.PrintDataReader.WebOrder.DeliveryStatusNoticeDataReader());
        }

        /// <summary>
        /// Tries the flat shape first and accepts it when either orderNo or remarkInfo is present.
        /// Otherwise it parses the same text as an envelope and returns the envelope's inner
        /// content, or null when that parse yields nothing. For example, a payload whose top level
        /// has neither orderNo nor remarkInfo falls through to the envelope parse.
        /// </summary>
        private WebOrderDeliveryStatusNoticeContent GetDeliveryStatusNoticeContent(string content)
        {
            var obj = JsonHelper.ToObject<WebOrderDeliveryStatusNoticeContent>(content);
            if (obj != null && (!string.IsNullOrEmpty(obj.orderNo) || obj.remarkInfo != null))
                return obj;
            else
            {
                // 网单交换机上的数据格式有变化，包了一层
                var objEnvelope = JsonHelper.ToObject<WebOrderDeliveryStatusNoticeEnvelope>(content);

                return objEnvelope == null ? null : objEnvelope.content;
            }
        }
    }
}
