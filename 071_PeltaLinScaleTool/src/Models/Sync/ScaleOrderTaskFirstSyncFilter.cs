/*
 * Rewrites incoming order-task rows during a first sync, before they are saved. For each row whose
 * scheduleDatetime parses to a time before today's midnight, the status cell is set to "-2". Rows
 * with no such column, a null or empty cell, or an unparsable value are left unchanged.
 */
using cn.dalrerio.peltalin.sync.query;
using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;

namespace PeltaLin.ScaleTool.Models.Sync
{
    class ScaleOrderTaskFirstSyncFilter : IFirstSyncFilter
    {
        public IEnumerable<string> FilterSyncEntitieNames { get { return new string[] { "SyncScaleSyncOrderTask" }; }}

        public SyncState FilterInState { get { return SyncState.Received; } }

        public SyncEntry SyncEntry { get; set; }

        public void Filter(string syncEntityName, SelectResult rows)
        {
            var fieldIndexs = this.FindFieldIndexs(rows, "scheduleDatetime");
            int colIndex = -1;
            for (int i = 0, rowcount = rows.rowResults.Count; i < rowcount; i++)
            {
                // A missing column or a negative index skips the row, so tables without
                // scheduleDatetime pass through untouched.
                if (fieldIndexs.TryGetValue("scheduleDatetime", out colIndex) && colIndex >= 0)
                {
                    var dayInput = rows.rowResults[i].values[colIndex]?.ToString() ?? "";
                    var createTime = DateTime.Now;
                    if (DateTime.TryParse(dayInput, out createTime))
                    {
                        // The comparison is against today's midnight, not the current time. A task
                        // planned for yesterday 23:00 is marked, while one for today 00:30 is kept
                        // even after that hour has passed.
                        if (createTime < DateTime.Now.Date)
                        {
                            // 如果计划日期是昨天,则修改已执行，到“执行失败”那里
                            var indexs = this.FindFieldIndexs(rows, "status");
                            int indesx = -1;
                            if (indexs.TryGetValue("status", out indesx))
                            {
                                rows.rowResults[i].values[indesx] = "-2";
                            }
                        }
                    }
                }
            }
        }
    }
}
