/*
 * Returns fixed SQLite query text with no parameters, for callers to run themselves. Every query
 * skips pendingOrder rows whose state is 4. The first query lists pending orders that do have a
 * tableStatus row. The other two report abnormal rows, tagged by abnormalType 1 or 2 and sorted
 * newest first, with uid breaking ties.
 */
namespace PeltaLin.Domain.Repositories.Implementations
{
    /// <summary>
    /// Pending 领域 SQL 组装器。
    /// 统一拼装悬挂单相关查询语句，避免分支判断散落到业务代码中。
    /// </summary>
    public static class PendingOrderSqlBuilder
    {
        /// <summary>
        /// 创建中餐厅挂起状态查询 SQL。
        /// </summary>
        public static string BuildChineseFoodHangOrderSql()
        {
            // The literal 41 and 0 columns fill OrderType and OrderState identically for every
            // row. EXISTS keeps each pending order once, even if several tableStatus rows point at
            // it.
            return @"select 41 OrderType,0 OrderState,p.createdDateTime as datetime,p.peopleCount PeopleCount,p.cashierUid CashierUid,p.totalAmount OrderAmount,p.uid OrderSourceUid
from pendingOrder p
where p.state != 4
and EXISTS (SELECT 1 FROM tableStatus ts WHERE ts.pendingOrderUid = p.uid)";
        }

        /// <summary>
        /// 构建异常悬单查询 SQL：
        /// 仅识别“有 pending 但无 tableStatus”的残留。
        /// 用于定时任务清理工作簿（UID 级）。
        /// </summary>
        public static string BuildAbnormalPendingOrderListSql()
        {
            // The left join plus the IS NULL test keeps only unmatched pending orders, so
            // tableStatusRowVersion always comes out as 0. The name falls back to the fixed label
            // when both area and table names are empty or missing.
            return @"select p.uid,
       p.tableStatusUid,
       p.rowVersion as pendingOrderRowVersion,
       ifnull(ts.rowVersion, 0) as tableStatusRowVersion,
       1 as abnormalType,
       p.createdDateTime,
       case
           when ifnull(ra.name,'') = '' and ifnull(rt.name,'') = '' then '未知桌台'
           else ifnull(ra.name,'') || ifnull(rt.name,'')
       end as areaTableName,
       p.peopleCount,
       p.totalAmount
from pendingOrder p
left join tableStatus ts on ts.pendingOrderUid = p.uid
left join restaurantArea ra on p.regionUid = ra.uId
left join restaurantTable rt on p.tableUid = rt.uId
where p.state != 4
and ts.pendingOrderUid IS NULL
order by p.createdDateTime desc, p.uid desc";
        }

        /// <summary>
        /// 构建“桌台已删除但挂单仍有效”查询 SQL。
        /// 用于桌台管理删除时检测正在挂起的工作簿（与绑定模式无关）。
        /// </summary>
        public static string BuildMissingRestaurantTablePendingOrderListSql()
        {
            // A row needs a tableStatus row and a tableUid with no restaurantTable match; a
            // tableUid of 0 or less is left out.
            return @"select p.uid,
       p.tableStatusUid,
       p.rowVersion as pendingOrderRowVersion,
       ts.rowVersion as tableStatusRowVersion,
       2 as abnormalType,
       p.createdDateTime,
       '【桌台已删除】' as areaTableName,
       p.peopleCount,
       p.totalAmount
from pendingOrder p
inner join tableStatus ts on ts.pendingOrderUid = p.uid
left join restaurantTable rt on p.tableUid = rt.uId
where p.state != 4
and p.tableUid > 0
and rt.uId IS NULL
order by p.createdDateTime desc, p.uid desc";
        }
    }
}
