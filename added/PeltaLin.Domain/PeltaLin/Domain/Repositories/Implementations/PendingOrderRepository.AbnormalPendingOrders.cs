/*
 * Reads the abnormal held orders from the POS database and maps each row through
 * AbnormalPendingOrderInfo.Create.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public partial class PendingOrderRepository
    {
        /// <summary>
        /// 异常挂单: runs PendingOrderSqlBuilder.BuildAbnormalPendingOrderListSql; the empty list
        /// when none is found or the query fails (logged).
        /// </summary>
        public IEnumerable<AbnormalPendingOrderInfo> GetAbnormalPendingOrders()
        {
            var result = new List<AbnormalPendingOrderInfo>();
            try
            {
                using (var conn = DBConnectionFactory.Create(Databases.POS))
                {
                    // The SQL comes whole from PendingOrderSqlBuilder and takes no parameters.
                    var dt = conn.GetDataTable(PendingOrderSqlBuilder.BuildAbnormalPendingOrderListSql());
                    // Mapping runs inside the using block, so it finishes before the connection is
                    // disposed.
                    result = dt.ToObjects<AbnormalPendingOrderInfo>(o => AbnormalPendingOrderInfo.Create(o));
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("查询异常挂单时出错：" + ex.ToString());
            }
            return result;
        }
    }
}
