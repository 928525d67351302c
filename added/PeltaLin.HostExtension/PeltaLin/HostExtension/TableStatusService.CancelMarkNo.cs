using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using PeltaLin.HostExtension.DataServices;
using PeltaLin.HostExtension.Objects;
using PeltaLin.Persistence;

namespace PeltaLin.HostExtension
{
    public partial class TableStatusService
    {
        /// <summary>
        /// 取消联台: the live sessions joined under markNo lose the mark (their row version and
        /// update time move on, so the other hosts and terminals take the change) and the joined
        /// group's settings are removed. simpleDto carries the changed sessions and the removed mark;
        /// false (and no dto) when no session carries the mark.
        /// </summary>
        public bool CancelMarkNo(int userId, string deviceId, string markNo, out ChangeTableStatusAndPendingOrderSimpleDto simpleDto)
        {
            simpleDto = null;
            if (string.IsNullOrEmpty(markNo))
            {
                return false;
            }
            List<long> uids;
            using (var conn = CreateHostConn(userId))
            {
                uids = conn.GetDataTable("select uid from tableStatus where userId = @userId and markNo = @markNo and del = 0",
                        CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@markNo", markNo))
                    .Rows.Cast<DataRow>().Select(row => Convert.ToInt64(row["uid"])).ToList();
                if (!uids.Any())
                {
                    return false;
                }
                conn.ExecuteNonQuery("update tableStatus set markNo = null, rowVersion = rowVersion + 1, updatedDateTime = @updatedDateTime where userId = @userId and markNo = @markNo and del = 0",
                    CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@markNo", markNo), CreateHostDbParameter("@updatedDateTime", DateTime.Now));
                new LorroDorConfigService().Remove(conn, userId, markNo);
            }

            var statuses = GetTableStatusByUids(userId, uids).ToList();
            simpleDto = new ChangeTableStatusAndPendingOrderSimpleDto
            {
                TableStatuses = statuses,
                TableUids = statuses.Select(i => i.TableUid).Distinct().ToList(),
                DeleteMarkNos = new[] { markNo }
            };
            return true;
        }
    }
}
