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
        /// 根据桌台状态uids查询支付方式: the payment records taken on the given table statuses (e.g. a deposit before any
        /// order); null for no uids, the empty list when none is found or the query fails.
        /// </summary>
        public IEnumerable<PendingOrderPayment> GetPendingOrderPaymentsByTableStatusUids(IEnumerable<long> tableStatusUids)
        {
            var uids = tableStatusUids == null ? new List<long>() : tableStatusUids.Distinct().ToList();
            if (!uids.Any())
                return null;

            IEnumerable<PendingOrderPayment> payments = new List<PendingOrderPayment>();
            var parameters = uids.Select((uid, i) => new SQLiteParameter("@tableStatusUid" + i, uid)).ToArray();
            var sql = "SELECT * FROM PendingOrderPayment WHERE tableStatusUid IN ("
                      + string.Join(",", parameters.Select(p => p.ParameterName)) + ")";
            try
            {
                using (var conn = DBConnectionFactory.Create(Databases.POS))
                {
                    var dt = conn.GetDataTable(sql, parameters);
                    payments = dt.ToObjects<PendingOrderPayment>(o =>
                    {
                        // the row's table status is carried too (Create maps the order's columns only)
                        var payment = PendingOrderPayment.Create(o);
                        payment.TableStatusUid = o.GetValue("tableStatusUid", 0L);
                        return payment;
                    });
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
