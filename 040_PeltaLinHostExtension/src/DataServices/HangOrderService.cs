/*
 * Removes temporary held-order data for table statuses that have a pending order.
 * DelHangOrderTempByTableStatus loads the statuses, skips those without a pending order, and calls
 * the virtual DelHangOrderTemp for each remaining one. The base DelHangOrderTemp deletes nothing
 * and reports success.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using PeltaLin.HostExtension.Common;
using PeltaLin.HostExtension.Objects;

namespace PeltaLin.HostExtension.DataServices
{
    public class HangOrderService : BaseDataService
    {
        public static String TaskType = "HangOrderTemp";

        public virtual void init()
        {
        }

        public virtual void DelHangOrderTempByTableStatus(int userId, List<long> tableStatusUids) {
            // A null or empty list returns before any status lookup is made.
            if(tableStatusUids == null || !tableStatusUids.Any()) {
                return;
            }
            TableStatusService tableStatusService = new TableStatusService();
            List<PeltaLin.Domain.Objects.TableStatus> tableStatuss = tableStatusService.GetTableStatusCores(userId, null, tableStatusUids);
            foreach(var tableStatus in tableStatuss) {
                // A null pending-order uid counts as 0, and that status is skipped.
                long pendingOrderUid = tableStatus.PendingOrderUid ?? 0;
                if(pendingOrderUid == 0) {
                    continue;
                }
                // The status row's Uid is passed as the tableUid argument.
                DelHangOrderTemp(userId, tableStatus.Uid, pendingOrderUid);
            }
        }

        public virtual bool DelHangOrderTemp(int userId, long tableUid, long pendingOrderUid) {
            return true;
        }
    }
}
