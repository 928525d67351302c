using System;
using Newtonsoft.Json;
using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;

namespace PosTouch
{
    /// <summary>
    /// The restaurant's host actions done on the client after the host took them: the held order of a table
    /// kept online (the copy the ordering apps read) after it was saved, moved or split.
    /// </summary>
    public static partial class ClientActionManager
    {
        /// <summary>
        /// Tables state of a split-off unpaid part (see HangOrderTemp.tableState).
        /// </summary>
        private const int SplitRemainingTableState = 20;

        /// <summary>
        /// Sends the held order (with its lines and payments) online as the table's held order; tableStatus,
        /// when given, is the table state it is kept under. False when the online side did not take it.
        /// </summary>
        public static bool SaveHangorderInOnline(PendingOrderExtend orderExtend, TableStatus tableStatus = null)
        {
            if (orderExtend == null || orderExtend.Order == null)
            {
                return false;
            }
            return SaveHangorderInOnline(orderExtend, tableStatus != null ? (int)tableStatus.Status : 0, 0L);
        }

        /// <summary>
        /// A split table's orders online: the paid part leaves the table (its held order is removed online), the
        /// remaining unpaid part is kept as a split-off part of the paid one.
        /// </summary>
        public static bool SplitHangOrderInOnline(PendingOrderExtend paidOrder, PendingOrderExtend remainingOrder)
        {
            if (paidOrder == null || paidOrder.Order == null || remainingOrder == null || remainingOrder.Order == null)
            {
                return false;
            }
            var removed = HangManager.RemoveHangorderInOnline(paidOrder.Order.Uid, paidOrder.Order.TableUid.ToString());
            var saved = SaveHangorderInOnline(remainingOrder, SplitRemainingTableState, paidOrder.Order.Uid);
            return removed && saved;
        }

        private static bool SaveHangorderInOnline(PendingOrderExtend orderExtend, int tableState, long groupUid)
        {
            try
            {
                var hangOrderService = ObjectsContainer.GetObject<IHangOrderService>(false);
                if (hangOrderService == null)
                {
                    return false;
                }
                var order = orderExtend.Order;
                var request = new SaveHangOrderInOnlineRequestModel
                {
                    hangOrderTemp = new HangOrderTemp
                    {
                        uid = order.Uid,
                        hangTime = order.CreatedDateTime,
                        details = JsonConvert.SerializeObject(orderExtend),
                        status = 0, // 0 新单
                        tableNo = order.TableUid.ToString(),
                        orderNo = order.OrderNo.ToString(),
                        hostExtensionVersion = "V3",
                        tableState = tableState,
                        groupUid = groupUid
                    }
                };
                string msg;
                var result = hangOrderService.SaveHangOrderInOnlineV3(request, out msg);
                if (!result && !string.IsNullOrEmpty(msg))
                {
                    LoggerFactory.GetLogger().ErrorAsync("保存线上挂单失败：".Localize() + msg);
                }
                return result;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("保存线上挂单失败！".Localize(), ex);
                return false;
            }
        }
    }
}
