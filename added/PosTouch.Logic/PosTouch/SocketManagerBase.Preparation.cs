using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PosTouch.Printer.PrintDataReader.WebOrder;

namespace PosTouch
{
    internal static partial class SocketManagerBase
    {
        /// <summary>
        /// The preparation reminder of a booked delivery order (外卖预订单备餐提醒) is due: its slip
        /// (PreparationNoticeDataReader's template: platform, day number, delivery time, the
        /// suggested start of cooking and the rider's arrival) is printed and the order's
        /// additional info is marked reminded, so the reminder is not given twice.
        /// </summary>
        public static void DoPreparationNotice(SocketOrder socketOrder, SocketOrderAdditionalInfo additionalInfo)
        {
            if (socketOrder == null || additionalInfo == null || additionalInfo.PreparationNoticeData == null)
            {
                return;
            }
            var notice = additionalInfo.PreparationNoticeData;
            var data = new P.DataTemp
            {
                Title = "外卖预订单备餐提醒",
                DaySeq = string.IsNullOrEmpty(notice.daySn) ? socketOrder.daySeq : notice.daySn,
                KnightArriveTime = notice.knightArriveTime,
                StartCookingTime = notice.startCookingTime,
                EstimatedDeliverTime = notice.deliverTime,
            };
            data.SetSocketOrder(socketOrder);
            data.WebOrderNo = socketOrder.OrderNO;
            PrintServiceFactory.Create().AddPrintTask(PrintAction.ORDER_PREPARATION_NOTICE, data, new PreparationNoticeDataReader());

            additionalInfo.IsPreparationNotice = 1;
            ObjectsContainer.GetObject<IProductOrderRepository>(false).UpdateIsPreparationNotice(additionalInfo);
        }
    }

    /// <summary>The platform name of an online order as the tickets print it (TemplateFieldDataManager.GetOrderPlatform).</summary>
    internal static class SocketOrderPlatformExtensions
    {
        public static string GetOrderPlatform(this SocketOrder socketOrder)
        {
            return TemplateFieldDataManager.GetOrderPlatform(socketOrder);
        }
    }
}
