/*
 * Loads coupon data for a set of pending orders. Each method builds a query whose IN list is the
 * order uids joined with commas. GetByPendingOrderUids maps the thirdCouponInfo rows. The two cost
 * methods read pendingOrderCouponCost, one with every column and one with four columns for table
 * display. Errors are logged and an empty result is returned.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data.SqlBuilder;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using System.Data.SQLite;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public class ThirdCouponInfoRepository : IThirdCouponInfoRepository
    {
        public IEnumerable<OrderThirdCouponInfo> GetByPendingOrderUids(IEnumerable<long> pendingOrderUids)
        {
            var list = new List<OrderThirdCouponInfo>();

            // The uids are longs, so the joined text is only digits and commas, for example {5,9}
            // gives "IN (5,9)". An empty sequence gives "IN ()".
            var sql = SqlStatements.Select("t.*")
                          .From("thirdCouponInfo t")
                          .Where("t.pendingOrderUId IN (" + string.Join(",", pendingOrderUids) + ")");

            try
            {
                using (var conn = DBConnectionFactory.Create())
                {
                    var dataTable = conn.GetDataTable(sql);
                    // Rows are mapped while the connection is still open, inside the using block.
                    list = dataTable.ToObjects(o => OrderThirdCouponInfo.CreateForClient(o));
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据pendingOrderUids获取ThirdCouponInfos时出错：" + ex.ToString());
            }
            // If the query fails, the empty list created at the start is what is returned.
            return list;
        }

        public IEnumerable<PendingOrderCouponCost> GetPendingOrderCouponCostByPendingOrderUids(IEnumerable<long> pendingOrderUids)
        {
            var sql = SqlStatements.Select("t.*")
                          .From("pendingOrderCouponCost t")
                          .Where("t.pendingOrderUId in (" + string.Join(",", pendingOrderUids) + ")");
            try
            {
                using (var conn = DBConnectionFactory.Create())
                {
                    var dataTable = conn.GetDataTable(sql);
                    return dataTable.ToObjects(o => PendingOrderCouponCost.Create(o));
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据pendingOrderUids获取PendingOrderCouponCost时出错", ex);

                // On failure the caller gets an empty array, so it can enumerate the result
                // without a null check.
                return new PendingOrderCouponCost[0];
            }
        }

        public IEnumerable<PendingOrderCouponCostForTableDisplay> GetPendingOrderCouponCostForTableDisplayByPendingOrderUids(IEnumerable<long> pendingOrderUids)
        {
            // Each row holds only these four columns, so the display object is built from uid,
            // order uid and the unpaid and paid amounts.
            var sql = SqlStatements.Select("t.uid,t.pendingOrderUid,t.unpaidAmount,t.paidAmount")
                          .From("pendingOrderCouponCost t")
                          .Where("t.pendingOrderUId in (" + string.Join(",", pendingOrderUids) + ")");
            try
            {
                using (var conn = DBConnectionFactory.Create())
                {
                    var dataTable = conn.GetDataTable(sql);
                    return dataTable.ToObjects(o => PendingOrderCouponCostForTableDisplay.Create(o));
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据pendingOrderUids获取PendingOrderCouponCostForTableDisplay时出错", ex);

                return new PendingOrderCouponCostForTableDisplay[0];
            }
        }
    }
}
