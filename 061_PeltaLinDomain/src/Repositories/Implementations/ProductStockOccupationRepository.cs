/*
 * Stores and reads stock occupation data in a SQLite database. Per-user, per-product occupied
 * totals live in productStockOccupation, and per-order change records live in
 * productStockOccupationDetail. The order-level AddRange writes both tables in one transaction on
 * a connection it opens itself, while the other writers send commands through the object from
 * CreateUintOfWork and finish with SaveChanges. Every reader opens a connection, loads a data
 * table and maps each row through the domain object's factory; on an exception it logs and returns
 * an empty list. Detail rows carry a state column: GetDetailsWithNeedUpload selects rows whose
 * state is 0 or null, and SetUploadState writes a state by uId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SQLite;
using Newtonsoft.Json;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.Infrastructure.Data.Sqlite;
using System.Data.Common;


namespace PeltaLin.Domain.Repositories.Implementations
{
    /// <summary>
    /// 商品库存占用资料存取
    /// </summary>
    public class ProductStockOccupationRepository : IProductStockOccupationRepository
    {
        /// <summary>
        /// Writes totals and detail rows for one order as a single unit, because both loops share
        /// one transaction. If any statement throws, Rollback discards every earlier write of the
        /// call, and the method returns false with the exception text in msg. A null or empty list
        /// skips its section; when both are empty, nothing is written and the result is still true.
        /// </summary>
        public bool AddRange(string orderSn, IEnumerable<ProductStockOccupation> productStockList, IEnumerable<ProductStockOccupationDetail> productStockOccupationDetailList, out string msg, bool isReplace = false)
        {
            msg = "";
            using (var connection = DBConnectionFactory.Create(Databases.PeltaLin))
            {
                using (var transaction = connection.BeginTransaction())
                {
                    try
                    {
                        if (productStockList != null && productStockList.Count() > 0)
                        {
                            // REPLACE deletes any row that conflicts on a unique key of the table
                            // and inserts this one, so occupiedQuantity is stored as given rather
                            // than added to an existing amount.
                            var sql = "REPLACE INTO productStockOccupation (userId, productUid, occupiedQuantity) VALUES (@userId, @productUid, @occupiedQuantity);";
                            foreach (var item in productStockList)
                            {
                                transaction.ExecuteNonQuery(sql,
                                        new SQLiteParameter("@userId", item.UserId),
                                        new SQLiteParameter("@productUid", item.productUid),
                                        new SQLiteParameter("@occupiedQuantity", item.occupiedQuantity)
                                        );
                            }
                        }

                        if (productStockOccupationDetailList != null && productStockOccupationDetailList.Count() > 0)
                        {
                            // With isReplace, this order's existing detail rows for the same
                            // products are removed before inserting, so submitting an order again
                            // does not duplicate its details. Product uids are joined into the IN
                            // list as text, for example 5 and 9 give "IN (5,9)". The delete
                            // filters on the orderSn argument, while the inserted rows carry each
                            // item's own OrderSn.
                            if (isReplace)
                            {
                                transaction.ExecuteNonQuery("DELETE FROM productStockOccupationDetail WHERE orderSn = @orderSn AND productUid IN (" + string.Join(",", productStockOccupationDetailList.Select(T => T.ProductUid)) + ");", new SQLiteParameter("@orderSn", orderSn));
                            }
                            // This insert writes the state column from each item, unlike the
                            // detail-only AddRange overload, which leaves state out.
                            var sql = "INSERT INTO productStockOccupationDetail (uId, userId, productUid, batchNO, operationType, orderType, orderSn, stockChangeNum, state, createDatetime) VALUES (@uId, @userId, @productUid, @batchNO, @operationType, @orderType, @orderSn, @stockChangeNum, @state, @createDatetime);";
                            foreach (var item in productStockOccupationDetailList)
                            {
                                transaction.ExecuteNonQuery(sql,
                                        new SQLiteParameter("@uId", item.UId),
                                        new SQLiteParameter("@userId", item.UserId),
                                        new SQLiteParameter("@productUid", item.ProductUid),
                                        new SQLiteParameter("@batchNO", item.BatchNO),
                                        new SQLiteParameter("@operationType", item.OperationType),
                                        new SQLiteParameter("@orderType", item.OrderType),
                                        new SQLiteParameter("@orderSn", item.OrderSn),
                                        new SQLiteParameter("@stockChangeNum", item.StockChangeNum),
                                        new SQLiteParameter("@state", item.State),
                                        new SQLiteParameter("@createDatetime", item.CreateDatetime)
                                        );
                            }
                        }

                        // Commit is reached only after every total and detail statement has
                        // succeeded.
                        transaction.Commit();
                    }
                    catch (Exception ex)
                    {
                        msg = "新增库存占用失败，详细原因：" + ex.ToString();
                        transaction.Rollback();
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Sets per-user product totals with the same REPLACE semantics as the transactional
        /// overload, but through the object from CreateUintOfWork. A null list throws inside the
        /// try, so the call logs and returns false.
        /// </summary>
        public Boolean AddRange(IEnumerable<ProductStockOccupation> productStockList, out String msg)
        {
            Boolean revalue = false;
            msg = "";
            try
            {
                var connection = DBConnectionFactory.CreateUintOfWork(Databases.PeltaLin);
                var sql = "REPLACE INTO productStockOccupation (userId, productUid, occupiedQuantity) VALUES (@userId, @productUid, @occupiedQuantity);";
                foreach (var item in productStockList)
                {
                    connection.ExecuteCommand(sql,
                            new SQLiteParameter("@userId", item.UserId),
                            new SQLiteParameter("@productUid", item.productUid),
                            new SQLiteParameter("@occupiedQuantity", item.occupiedQuantity)
                            );
                }
                // The result of SaveChanges is returned as is, so a false from it gives false with
                // msg left empty.
                return connection.SaveChanges();
            }
            catch (Exception ex)
            {
                msg = "新增productStockList失败：" + ex.ToString();
                LoggerFactory.GetLogger().ErrorAsync(msg);
            }
            return revalue;
        }

        /// <summary>
        /// Inserts detail rows without the state column, so each row gets the table's default for
        /// state. When that default is null or 0, GetDetailsWithNeedUpload will return these rows.
        /// </summary>
        public Boolean AddRange(IEnumerable<ProductStockOccupationDetail> stockOccupationDetails, out String msg)
        {
            Boolean revalue = false;
            msg = "";
            try
            {
                var connection = DBConnectionFactory.CreateUintOfWork(Databases.PeltaLin);
                var sql = "INSERT INTO productStockOccupationDetail (uId, userId, productUid, batchNO, operationType, orderType, orderSn, stockChangeNum, createDatetime) VALUES (@uId, @userId, @productUid, @batchNO, @operationType, @orderType, @orderSn, @stockChangeNum, @createDatetime);";
                foreach (var item in stockOccupationDetails)
                {
                    connection.ExecuteCommand(sql,
                            new SQLiteParameter("@uId", item.UId),
                            new SQLiteParameter("@userId", item.UserId),
                            new SQLiteParameter("@productUid", item.ProductUid),
                            new SQLiteParameter("@batchNO", item.BatchNO),
                            new SQLiteParameter("@operationType", item.OperationType),
                            new SQLiteParameter("@orderType", item.OrderType),
                            new SQLiteParameter("@orderSn", item.OrderSn),
                            new SQLiteParameter("@stockChangeNum", item.StockChangeNum),
                            new SQLiteParameter("@createDatetime", item.CreateDatetime)
                            );
                }
                return connection.SaveChanges();
            }
            catch (Exception ex)
            {
                // The message is both logged and handed back through msg; the method then falls
                // through and returns false.
                msg = "新增ProductStockOccupationDetail失败：" + ex.ToString();
                LoggerFactory.GetLogger().ErrorAsync(msg);
            }
            return revalue;
        }

        /// <summary>
        /// 获取库存占用
        /// </summary>
        /// <returns></returns>
        public List<ProductStockOccupation> Get()
        {
            // The empty list is created first so that a failed query still returns an empty list
            // rather than null.
            List<ProductStockOccupation> productStocksOccupationList = new List<ProductStockOccupation>();
            var sql = "SELECT * FROM productStockOccupation";
            try
            {
                using (var connection = DBConnectionFactory.Create(Databases.PeltaLin))
                {
                    var dt = connection.GetDataTable(sql);
                    productStocksOccupationList = dt.ToObjects(row => ProductStockOccupation.CreateProductStockOccupation(row));
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取全部productStockOccupation列表时出错：" + ex.ToString());
            }
            return productStocksOccupationList;
        }


        /// <summary>
        /// The uids are placed into the SQL as numbers, not as parameters. For example, uids 3 and
        /// 12 give "WHERE productUid IN (3,12)".
        /// </summary>
        public IEnumerable<ProductStockOccupation> Get(IEnumerable<long> productUIds)
        {
            IEnumerable<ProductStockOccupation> productStocksOccupationList = new List<ProductStockOccupation>();
            // A null or empty list returns the empty result without opening a connection.
            if (productUIds == null || productUIds.Count() == 0) return productStocksOccupationList;
            var sql = "SELECT * FROM productStockOccupation WHERE productUid IN (" + string.Join(",", productUIds.ToArray()) + ")";

            try
            {
                using (var connection = DBConnectionFactory.Create(Databases.PeltaLin))
                {
                    var dt = connection.GetDataTable(sql);
                    productStocksOccupationList = dt.ToObjects(row => ProductStockOccupation.CreateProductStockOccupation(row));
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据productUIds获取productStockOccupation列表时出错：" + ex.ToString());
            }
            return productStocksOccupationList;
        }

        /// <summary>
        /// 获取库存占用详情
        /// </summary>
        /// <param name="orderSN"></param>
        /// <returns></returns>
        public IEnumerable<ProductStockOccupationDetail> GetDetails(string orderSN)
        {
            IEnumerable<ProductStockOccupationDetail> details = new List<ProductStockOccupationDetail>();
            // A null or empty order number returns an empty list without querying.
            if (string.IsNullOrEmpty(orderSN)) return details;
            var sql = "SELECT * FROM productStockOccupationDetail WHERE orderSN = @orderSN";

            try
            {
                using (var connection = DBConnectionFactory.Create(Databases.PeltaLin))
                {
                    var dt = connection.GetDataTable(sql, new SQLiteParameter("@orderSN", orderSN));
                    details = dt.ToObjects(row => ProductStockOccupationDetail.CreateProductStockOccupationDetail(row));
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据orderSN获取ProductStockOccupationDetail列表时出错：" + ex.ToString());
            }
            return details;
        }

        /// <summary>
        /// 根据orderSN批量获取库存占用详情
        /// </summary>
        /// <param name="lstOrderSN"></param>
        /// <returns></returns>
        public IEnumerable<ProductStockOccupationDetail> GetDetailsByOrderSns(IEnumerable<string> lstOrderSN)
        {
            IEnumerable<ProductStockOccupationDetail> details = new List<ProductStockOccupationDetail>();
            if (lstOrderSN == null || lstOrderSN.Count() == 0) return details;
            // Each order number gets its own numbered parameter, and null entries are bound as "".
            // For example, ["A","B"] gives "IN (@orderSN0,@orderSN1)" with A and B bound to those
            // names. The cast makes the array's element type DbParameter for GetDataTable.
            var parameters = lstOrderSN.Select((sn, index) => (DbParameter)new SQLiteParameter("@orderSN" + index, sn ?? "")).ToArray();
            var sql = "SELECT * FROM productStockOccupationDetail WHERE orderSN IN (" + string.Join(",", parameters.Select(p => p.ParameterName)) + ")";

            try
            {
                using (var connection = DBConnectionFactory.Create(Databases.PeltaLin))
                {
                    var dt = connection.GetDataTable(sql, parameters);
                    details = dt.ToObjects(row => ProductStockOccupationDetail.CreateProductStockOccupationDetail(row));
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据orderSN列表获取ProductStockOccupationDetail列表时出错：" + ex.ToString());
            }
            return details;
        }

        /// <summary>
        /// 获取待上传（state为0或空）的库存占用详情
        /// </summary>
        /// <returns></returns>
        public IEnumerable<ProductStockOccupationDetail> GetDetailsWithNeedUpload()
        {
            IEnumerable<ProductStockOccupationDetail> details = new List<ProductStockOccupationDetail>();
            // Both 0 and NULL count as not yet uploaded, so rows inserted without a state are
            // included.
            var sql = "SELECT * FROM productStockOccupationDetail WHERE state = 0 OR state IS NULL";

            try
            {
                using (var connection = DBConnectionFactory.Create(Databases.PeltaLin))
                {
                    var dt = connection.GetDataTable(sql);
                    details = dt.ToObjects(row => ProductStockOccupationDetail.CreateProductStockOccupationDetail(row));
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取需要上传的ProductStockOccupationDetail列表时出错：" + ex.ToString());
            }
            return details;
        }

        /// <summary>
        /// There is no guard on productUid; a uid with no rows simply yields an empty list.
        /// </summary>
        public IEnumerable<ProductStockOccupationDetail> GetDetailsByProductUid(long productUid)
        {
            IEnumerable<ProductStockOccupationDetail> details = new List<ProductStockOccupationDetail>();
            var sql = "SELECT * FROM productStockOccupationDetail WHERE productUid = @productUid";

            try
            {
                using (var connection = DBConnectionFactory.Create(Databases.PeltaLin))
                {
                    var dt = connection.GetDataTable(sql, new SQLiteParameter("@productUid", productUid));
                    details = dt.ToObjects(row => ProductStockOccupationDetail.CreateProductStockOccupationDetail(row));
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据productUid获取ProductStockOccupationDetail列表时出错：" + ex.ToString());
            }
            return details;
        }



        /// <summary>
        /// 设置上传状态
        /// </summary>
        /// <param name="details"></param>
        /// <param name="state"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public Boolean SetUploadState(IEnumerable<ProductStockOccupationDetail> details, Int32 state, out String msg)
        {
            Boolean revalue = false;
            msg = "";
            // Matches on uId, so only the detail rows in the passed list get the new state.
            var sql = "UPDATE productStockOccupationDetail SET state = @state WHERE uId = @uId";
            try
            {
                // Unlike the AddRange overloads, this unit of work is disposed by the using block.
                // SaveChanges' return value is ignored, so revalue becomes true whenever no
                // exception occurs. An empty list updates nothing and still returns true.
                using (var connection = DBConnectionFactory.CreateUintOfWork(Databases.PeltaLin))
                {
                    foreach (var item in details)
                    {
                        connection.ExecuteCommand(sql, new SQLiteParameter("@state", state), new SQLiteParameter("@uId", item.UId));
                    }
                    connection.SaveChanges();
                }
                revalue = true;
            }
            catch (Exception ex)
            {
                msg = "批量更新ProductStockOccupationDetail上传状态出错：" + ex.ToString();
                LoggerFactory.GetLogger().ErrorAsync(msg);
            }
            return revalue;
        }

        /// <summary>
        /// Deletes detail rows whose creation date is before today shifted by day days. With the
        /// default -7, the modifier "-7 day" makes DATE('now', '-7 day') the UTC date seven days
        /// ago. A positive value, such as 3, moves the cutoff three days ahead. Rows whose
        /// createDatetime SQLite cannot parse give a NULL date and are kept. Only the detail table
        /// is touched.
        /// </summary>
        public Boolean DeleteExpiredProductStockOccupation(Int32 day = -7)
        {
            var Mat = day + " day";
            var sql = "DELETE FROM productStockOccupationDetail WHERE DATE(createDatetime) < DATE('now', '" + Mat + "')";

            var v = false;
            try
            {
                using (var connection = DBConnectionFactory.Create(Databases.PeltaLin))
                {
                    var cmd = connection.SetCommand(sql);
                    // The result is true only if at least one row was deleted, so "nothing
                    // expired" and a failure both return false.
                    v = cmd.ExecuteNonQuery() > 0;
                }
            }

            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("DeleteExpiredProductStockOccupation！", ex);
            }
            return v;
        }
    }
}
