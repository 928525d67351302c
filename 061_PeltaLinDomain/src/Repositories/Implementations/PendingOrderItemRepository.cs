/*
 * Reads the pendingOrderitem and pendingOrderRefundItem tables to report how much of each product
 * is held by pending orders, and which refund items belong to given pending orders. The stock
 * queries sum quantity per productUid, and one variant also sums the quantity whose dishesStatus
 * is 4. The batch methods return an empty list at once for null or empty input and otherwise build
 * an IN list from the ids. Each method opens its own connection, maps rows with ToObjects, and on
 * an exception logs it and returns the default it started with.
 */
namespace PeltaLin.Domain.Repositories.Implementations
{
    using Infrastructure.Extensions;
    using Infrastructure.Data;
    using Infrastructure.Data.SqlBuilder;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SQLite;
    using System.Linq;
    using Infrastructure.Data.Log;
    using Objects;
    public class PendingOrderItemRepository : IPendingOrderItemRepository
    {
        /// <summary>
        /// 根据商品UID获取商品占用库存(挂单中的商品)
        /// </summary>
        /// <param name="productUid">商品Uid</param>
        /// <returns>占用库存</returns>
        public ProductStockOccupy GetProductStockOccupy(long productUid)
        {
            // Returned only if the query throws; on success it is replaced by whatever the mapping
            // yields.
            var productStockOccupy = new ProductStockOccupy();
            try
            {
                //获取挂单中的占用库存
                var sql = @"SELECT productUid, SUM(quantity) AS stockOccupyQuantity FROM pendingOrderitem WHERE productUid = @productUid";
                DataTable result;
                using (var connnection = DBConnectionFactory.Create())
                {
                    result = connnection.GetDataTable(sql, new[] { new SQLiteParameter("@productUid", productUid) });
                    // With SUM and no GROUP BY, the query always yields exactly one row, even when
                    // no item matches; productUid and the sum are then both NULL, and how
                    // ToObjects maps those NULLs decides what the caller receives.
                    productStockOccupy = result.ToObjects<ProductStockOccupy>().FirstOrDefault();
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, leaving the empty default object as the result.
                LoggerFactory.GetLogger().ErrorAsync("根据productUid获取库存占用时出错！", ex);
            }
            return productStockOccupy;
        }

        /// <summary>
        /// 根据商品UID获取商品占用库存(挂单中的商品)
        /// </summary>
        /// <param name="productUids">商品Uid集合</param>
        /// <returns>占用库存</returns>
        public IEnumerable<ProductStockOccupy> GetProductStockOccupys(IEnumerable<long> productUids)
        {
            List<ProductStockOccupy> productStockOccupys = new List<ProductStockOccupy>();
            // Null or empty input returns the empty list without opening a connection; Count()
            // enumerates the sequence once for this check.
            if (productUids == null || productUids.Count() == 0) return productStockOccupys;
            // The ids are joined into the SQL text, so {3, 8} gives IN (3,8), and GROUP BY returns
            // one row per product found; products with no pending items produce no row, so the
            // list can be shorter than the input.
            try
            {
                //获取挂单中的占用库存
                var sql = @"SELECT productUid, SUM(quantity) AS stockOccupyQuantity FROM pendingOrderitem WHERE productUid IN (" + String.Join(",", productUids) + ") GROUP BY productUid";
                DataTable result;
                using (var connnection = DBConnectionFactory.Create())
                {
                    result = connnection.GetDataTable(sql);
                    // The mapped rows replace the empty list only when the query and the mapping
                    // both succeed.
                    productStockOccupys = result.ToObjects<ProductStockOccupy>().ToList();
                }
            }
            catch (Exception ex)
            {
                // On failure the empty list is returned, the same result as when no product has
                // pending items.
                LoggerFactory.GetLogger().ErrorAsync("根据productUids获取库存占用时出错！", ex);
            }
            return productStockOccupys;
        }

        /// <summary>
        /// 根据商品UID获取商品占用库存(挂单中的商品)
        /// </summary>
        /// <param name="productUids">商品Uid集合</param>
        /// <returns>占用库存</returns>
        public IEnumerable<ProductStockOccupyWithServeOfFoodQuantity> GetProductStockOccupysWithServeOfFoodQuantity(IEnumerable<long> productUids)
        {
            List<ProductStockOccupyWithServeOfFoodQuantity> productStockOccupys = new List<ProductStockOccupyWithServeOfFoodQuantity>();
            // As in GetProductStockOccupys, empty or null input skips the database and returns an
            // empty list.
            if (productUids == null || productUids.Count() == 0) return productStockOccupys;
            // serveOfFoodQuantity counts quantity only for rows whose dishesStatus equals 4 and
            // adds 0 for all others; rows of 2 (status 4) and 3 (other status) for one product
            // give stockOccupyQuantity 5 and serveOfFoodQuantity 2.
            try
            {
                //获取挂单中的占用库存
                var sql = SqlStatements.Select("productUid, SUM(quantity) AS stockOccupyQuantity, SUM(CASE WHEN dishesStatus = 4 THEN quantity ELSE 0 END) AS serveOfFoodQuantity")
                    .From("pendingOrderitem").Where("productUid IN(" + String.Join(", ", productUids) + ")").GroupBy("productUid");
                DataTable result;
                using (var connnection = DBConnectionFactory.Create())
                {
                    result = connnection.GetDataTable(sql);
                    // One element per product that has pending rows, in the order the grouped
                    // query returns them.
                    productStockOccupys = result.ToObjects<ProductStockOccupyWithServeOfFoodQuantity>().ToList();
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据productUids获取库存占用时出错！", ex);
            }
            return productStockOccupys;
        }

        /// <summary>
        /// 根据 PendingOrderUids 批量查询挂单退货商品列表
        /// </summary>
        /// <param name="pendingOrderUids">挂单UIDs</param>
        /// <returns>挂单退货商品列表</returns>
        public IEnumerable<PendingOrderRefundItem> GetPendingOrderRefundItemsByPendingOrderUids(IEnumerable<long> pendingOrderUids)
        {
            var pendingOrderRefundItems = new List<PendingOrderRefundItem>();
            // No pending order ids means no refund items, returned without a query.
            if (pendingOrderUids == null || pendingOrderUids.Count() == 0) return pendingOrderRefundItems;
            // Every column of each matching refund row is read, and each row is built through
            // PendingOrderRefundItem.Create rather than plain column mapping.
            try
            {
                //获取挂单退货商品列表
                var sql = @"SELECT * FROM pendingOrderRefundItem WHERE pendingOrderUid IN (" + String.Join(",", pendingOrderUids) + ")";
                DataTable result;
                using (var connnection = DBConnectionFactory.Create())
                {
                    result = connnection.GetDataTable(sql);
                    pendingOrderRefundItems = result.ToObjects<PendingOrderRefundItem>(o => PendingOrderRefundItem.Create(o)).ToList();
                }
            }
            catch (Exception ex)
            {
                // A failed query or mapping is logged and yields the empty list.
                LoggerFactory.GetLogger().ErrorAsync("根据pendingOrderUids获取退货商品列表失败！", ex);
            }
            return pendingOrderRefundItems;
        }
    }
}
