using System;
using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;

namespace PosTouch
{
    /// <summary>
    /// The restaurant's held orders on the online side (the copy the ordering apps read): removing the held
    /// order of a pending order once it left its table (cleared, paid, moved or merged away).
    /// </summary>
    public static partial class HangManager
    {
        /// <summary>
        /// Removes the online held order of the pending order from the table (tableUid: the table it was held
        /// on, empty when unknown). keepTable false removes it as moved (delete mode 1: the table stays in use
        /// online). False when the online side did not take it (the caller may try again).
        /// </summary>
        public static bool RemoveHangorderInOnline(long pendingOrderUid, string tableUid, bool keepTable = true)
        {
            if (pendingOrderUid <= 0)
            {
                return false;
            }
            try
            {
                var hangOrderService = ObjectsContainer.GetObject<IHangOrderService>(false);
                if (hangOrderService == null)
                {
                    return false;
                }
                string msg;
                var result = hangOrderService.DelHangOrderTempByUid(new DelHangOrderTempByUidRequestModel
                {
                    hangOrderUid = pendingOrderUid,
                    tableNo = tableUid ?? string.Empty,
                    delMode = keepTable ? 0 : 1
                }, out msg);
                if (!result && !string.IsNullOrEmpty(msg))
                {
                    LoggerFactory.GetLogger().ErrorAsync("删除线上挂单失败：".Localize() + msg);
                }
                return result;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("删除线上挂单失败！".Localize(), ex);
                return false;
            }
        }
    }
}
