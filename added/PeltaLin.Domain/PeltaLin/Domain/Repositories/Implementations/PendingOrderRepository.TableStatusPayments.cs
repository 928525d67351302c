using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public partial class PendingOrderRepository
    {
        /// <summary>
        /// 根据桌台状态uids查询支付方式: as GetPendingOrderPaymentsByPendingOrerUids, by the payments' table status
        /// (null for no uids; the empty list when none is found or the query fails).
        /// </summary>
        public IEnumerable<PendingOrderPaymentForTableDisplay> GetPendingOrderPaymentsByTableStatusUids(IEnumerable<long> tableStatusUids)
        {
            var uids = tableStatusUids == null ? new List<long>() : tableStatusUids.Distinct().ToList();
            if (!uids.Any())
                return null;

            IEnumerable<PendingOrderPaymentForTableDisplay> payments = new List<PendingOrderPaymentForTableDisplay>();
            var parameters = uids.Select((uid, i) => new SQLiteParameter("@tableStatusUid" + i, uid)).ToArray();
            var sql = "SELECT uid,pendingOrderUid,amount FROM PendingOrderPayment WHERE tableStatusUid IN ("
                      + string.Join(",", parameters.Select(p => p.ParameterName)) + ")";
            try
            {
                using (var conn = DBConnectionFactory.Create(Databases.POS))
                {
                    var dt = conn.GetDataTable(sql, parameters);
                    payments = dt.ToObjects(o => PendingOrderPaymentForTableDisplay.Create(o));
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("GetPendingOrderPaymentsByTableStatusUids失败！", ex);
            }
            return payments;
        }
    }
}
