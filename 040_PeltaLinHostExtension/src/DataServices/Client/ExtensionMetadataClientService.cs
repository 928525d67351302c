/*
 * Decides whether any pending order tied to a set of table statuses has a rowVersion that differs
 * from its fullRowVersion. Each public overload opens a host connection with 0, builds the list of
 * table status uids, and passes it to the internal overload, which runs the query. One overload
 * uses the given uid plus every uid sharing the mark number, and the other uses the uids looked up
 * for a group. The result is true only when no such order exists, and the uids of the orders found
 * come back through the out parameter.
 */
using PeltaLin.HostExtension.Common;
using PeltaLin.HostExtension.DataServices;
using PeltaLin.Persistence;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace PeltaLin.HostExtension.DataServices.Client
{
    public class ExtensionMetadataClientService : BaseDataService
    {
        public bool CheckMetadata(long tablestatusUid, string markNo, out IEnumerable<long> pendingOrderUids)
        {
            using (var conn = CreateHostConn(0))
            {
                var tsuids = new List<long>() { tablestatusUid };
                // With a null or empty markNo the check covers only the single given uid.
                // Otherwise the mark lookup can return the given uid again, and the duplicate in
                // the list does no harm.
                if (!string.IsNullOrEmpty(markNo))
                {
                    var tssvr = new TableStatusClientService();
                    var markTsuids = tssvr.GetTableStatusUidByMarkNo(conn, markNo);
                    tsuids.AddRange(markTsuids);
                }

                // The lookup and the check share one connection, which is disposed when this using
                // block ends.
                return CheckMetadata(conn, tsuids, out pendingOrderUids);
            }
        }

        //isfull: rowversion!=fullrowversion
        internal bool CheckMetadata(ISQLExecutor conn, IEnumerable<long> queryTablestatusUids, out IEnumerable<long> pendingOrderUids)
        {
            string SQL =
            @"select p.uid from pendingOrder p where p.rowVersion != p.fullRowVersion and p.tablestatusUid in (@tablestatusUids)";
            DataTable dt = conn.GetDataTable(SQL, new[] {
                this.CreateHostDbParameter("@tablestatusUids", queryTablestatusUids),
            });
            pendingOrderUids = dt.ToObjects(row
                     => row.GetValue<long>("uid"));

            // True means that no order is in that state. Example: when one order has rowVersion 3
            // and fullRowVersion 5, its uid is output and the method returns false.
            if (!pendingOrderUids.Any()) return true;

            return false;
        }

        public bool CheckMetadata(long groupUid, out IEnumerable<long> pendingOrderUids)
        {
            using (var conn = CreateHostConn(0))
            {
                var pendingOrderSvr = new PendingOrderClientService();
                // The group is resolved through the pending order service on this same connection.
                var tsuids = pendingOrderSvr.GetGetTableStatusUidByGroupUId(conn, groupUid);

                return CheckMetadata(conn, tsuids, out pendingOrderUids);
            }
        }
    }

}
