using System.Data.SQLite;
using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PosTouch.DAL;

namespace PosTouch
{
    /// <summary>
    /// The stock-flow messages the till receives from the server (sync filters and notification
    /// handlers of Config/SyncFilters): the transfer-out and transfer-return notices are told to the
    /// cashier, and the stock-flow documents sent to the store are kept in the till's sync table,
    /// where the stock-flow screens read them (DAL.SyncService.GetAllSyncList).
    /// </summary>
    internal static class SyncManager
    {
        /// <summary>
        /// A transfer-out notice arrived (rows of SyncStockFlowOutNotify, saved by the sync itself):
        /// the cashier is told in the stock-flow notices.
        /// </summary>
        public static void DoStockFlowOutNotify(SyncContent sync)
        {
            AppMessageBox.ShowNotice(sync == null ? "stockFlowOutNotify" : sync.Key, "您有新的调拨出库单，请及时处理".Localize(), "货流通知".Localize(),
                NoticeIconType.ArrivalNotice, MessageNoticeType.ProductTransfer, MessageNoticeSubType.TransferOrder, true, false);
        }

        /// <summary>
        /// A transfer-return notice arrived (rows of SyncStockFlowOutReturnNotify): the cashier is
        /// told in the stock-flow notices.
        /// </summary>
        public static void DoStockFlowOutReturnNotify(SyncContent sync)
        {
            AppMessageBox.ShowNotice(sync == null ? "stockFlowOutReturnNotify" : sync.Key, "您有新的调拨退货出库单，请及时处理".Localize(), "货流通知".Localize(),
                NoticeIconType.ArrivalNotice, MessageNoticeType.ProductTransfer, MessageNoticeSubType.StockFlowOutReturnNotify, true, false);
        }

        /// <summary>
        /// A stock-flow document of one notification content: kept in the sync table under its type
        /// number (once: the same message received again is not kept twice), unconfirmed, and the
        /// cashier is told. False when the content is empty or was already kept.
        /// </summary>
        public static bool SyncByTypeNumber(SyncContent content)
        {
            if (content == null)
            {
                return false;
            }
            int held = DBHelper.GetScalar("SELECT COUNT(1) FROM sync WHERE id = @id AND uid = @uid AND syncTypeNumber = @syncTypeNumber", 0,
                new SQLiteParameter("@id", content.Id), new SQLiteParameter("@uid", content.UId), new SQLiteParameter("@syncTypeNumber", content.SyncTypeNumber));
            if (held > 0)
            {
                return false;
            }
            DBHelper.ExecuteCommand("INSERT INTO sync(id, uid, userId, toUserId, syncTypeNumber, json, remarks, datetime, confirmed, stockFlowId) "
                + "VALUES(@id, @uid, @userId, @toUserId, @syncTypeNumber, @json, @remarks, @datetime, @confirmed, @stockFlowId)",
                new SQLiteParameter("@id", content.Id),
                new SQLiteParameter("@uid", content.UId),
                new SQLiteParameter("@userId", content.UserId),
                new SQLiteParameter("@toUserId", content.ToUserId),
                new SQLiteParameter("@syncTypeNumber", content.SyncTypeNumber),
                new SQLiteParameter("@json", content.Json),
                new SQLiteParameter("@remarks", content.Remarks),
                new SQLiteParameter("@datetime", content.Datetime),
                new SQLiteParameter("@confirmed", content.Confirmed),
                new SQLiteParameter("@stockFlowId", content.StockFlowId));
            LoggerFactory.GetLogger().Info(string.Format("货流SYNC 已保存: {0}", content.SyncKey));
            AppMessageBox.ShowNotice(content.Key ?? content.SyncKey, "您有新的货流单据，请及时处理".Localize(), "货流通知".Localize(),
                NoticeIconType.ArrivalNotice, MessageNoticeType.ProductTransfer, null, true, false);
            return true;
        }
    }
}
