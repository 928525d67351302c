/*
 * Reads and writes stock occupation totals and their per-order detail rows in the PosDb SQLite
 * database. The first AddRange writes totals and details inside one explicit transaction, while
 * the other two AddRange overloads and SetUploadState queue commands on a unit of work and apply
 * them with SaveChanges. Readers open a short-lived connection, load a DataTable and map each row
 * through the entity's factory method. Failures are caught rather than thrown: writers return
 * false with the exception text in msg, and readers log the error and return an empty list.
 * GetDetailsWithNeedUpload lists detail rows with state 0, and SetUploadState changes that state
 * by uId.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data.Sqlite;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;

namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    /// 商品库存占用
    /// </summary>
    public class ProductStockOccupationRepository : IProductStockOccupationRepository
    {
        /// <summary>
        /// 新增商品库存占用列表
        /// </summary>
        /// <param name="orderSn">单号</param>
        /// <param name="productStockList">商品库存占用列表</param>
        /// <param name="productStockOccupationDetailList">商品库存占用记录列表</param>
        /// <param name="msg">错误信息</param>
        /// <param name="isReplace">是否替换，两个列表</param>
        /// <returns>是否新增成功</returns>
        public bool AddRange(string orderSn, IEnumerable<ProductStockOccupation> productStockList, IEnumerable<ProductStockOccupationDetail> productStockOccupationDetailList, out string msg, bool isReplace = false)
        {
            msg = "";
            // Connection and transaction are disposed at the end of the using block; every
            // statement below runs in this one ReadCommitted transaction, so totals and details
            // are committed or rolled back together.
            using (var conn = DBConnectionFactory.Create(Databases.PosDb))
            using (var trans = conn.BeginTransaction(IsolationLevel.ReadCommitted))
            {
                try
                {
                    // A null or empty list is skipped; Count() enumerates the sequence once here
                    // and the foreach enumerates it again.
                    if (productStockList != null && productStockList.Count() > 0)
                    {
                        // REPLACE INTO deletes any existing row that conflicts on a unique key and
                        // inserts the new one, so a repeated call overwrites a total rather than
                        // adding to it.
                        var sql = "REPLACE INTO productStockOccupation (userId, productUid, occupiedQuantity) VALUES (@userId, @productUid, @occupiedQuantity);";
                        
                        foreach (var item in productStockList)
                        {
                            trans.ExecuteNonQuery(sql,
                                new SQLiteParameter("@userId", item.UserId),
                                new SQLiteParameter("@productUid", item.productUid),
                                new SQLiteParameter("@occupiedQuantity", item.occupiedQuantity)
                            );
                        }
                    }

                    if (productStockOccupationDetailList != null && productStockOccupationDetailList.Count() > 0)
                    {
                        // With isReplace, earlier detail rows for this order and these products
                        // are deleted first, so resubmitting an order does not duplicate them. The
                        // product uids are joined straight into the SQL text, so uids 101 and 205
                        // give IN (101,205), while orderSn is bound as a parameter.
                        if (isReplace)
                        {
                            trans.ExecuteNonQuery("DELETE FROM productStockOccupationDetail WHERE orderSn = @orderSn AND productUid IN (" + string.Join(",", productStockOccupationDetailList.Select(T => T.ProductUid)) + ");",
                                new SQLiteParameter("@orderSn", orderSn)
                            );
                        }

                        // The insert takes OrderSn from each item, not from the orderSn argument
                        // used by the delete above.
                        var sql = "INSERT INTO productStockOccupationDetail (uId, userId, productUid, batchNO, operationType, orderType, orderSn, stockChangeNum, createDatetime) VALUES (@uId, @userId, @productUid, @batchNO, @operationType, @orderType, @orderSn, @stockChangeNum, @createDatetime);";

                        foreach (var item in productStockOccupationDetailList)
                        {
                            // Each detail row gets a fresh uId from UIdGenerator; any uId already
                            // on the item is not written.
                            trans.ExecuteNonQuery(sql,
                                new SQLiteParameter("@uId", UIdGenerator.CreateNew()),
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
                    }

                    
                    // Commit comes only after both loops, so a failure in either one leaves no
                    // partial write.
                    trans.Commit();
                }
                catch (Exception e)
                {
                    // The full exception text goes to msg for the caller; this overload does not
                    // log it.
                    msg = "新增库存占用失败，详细原因：" + e.ToString();
                    trans.Rollback();
                    return false;
                }
            }
            // Also returns true when both lists are null or empty; the transaction is then
            // committed with no statements.
            return true;
        }

        public bool AddRange(IEnumerable<ProductStockOccupation> productStockList, out string msg)
        {
            // success stays false and is returned only after an exception is caught; the normal
            // path returns the SaveChanges result directly.
            bool success = false;
            msg = "";
            var sql = "REPLACE INTO productStockOccupation (userId, productUid, occupiedQuantity) VALUES (@userId, @productUid, @occupiedQuantity);";
            try
            {
                // A null list throws inside the try at the foreach, so the method ends with false
                // and the error text in msg.
                var unitOfWork = DBConnectionFactory.CreateUintOfWork(Databases.PosDb, true);
                foreach (var item in productStockList)
                {
                    unitOfWork.ExecuteCommand(sql,
                        new SQLiteParameter("@userId", item.UserId),
                        new SQLiteParameter("@productUid", item.productUid),
                        new SQLiteParameter("@occupiedQuantity", item.occupiedQuantity)
                    );
                }

                return unitOfWork.SaveChanges();
            }
            catch (Exception ex)
            {
                msg = "新增productStockList失败：" + ex.ToString();
                // ErrorAsync is called without await, so the method returns without waiting for
                // the log write.
                LoggerFactory.GetLogger().ErrorAsync(msg);
            }


            return success;
        }

        public bool AddRange(IEnumerable<ProductStockOccupationDetail> stockOccupationDetails, out string msg)
        {
            bool success = false;
            msg = "";
            // No rows are deleted first here, unlike the isReplace path of the transactional
            // AddRange.
            var sql = "INSERT INTO productStockOccupationDetail (uId, userId, productUid, batchNO, operationType, orderType, orderSn, stockChangeNum, createDatetime) VALUES (@uId, @userId, @productUid, @batchNO, @operationType, @orderType, @orderSn, @stockChangeNum, @createDatetime);";

            try
            {
                var unitOfWork = DBConnectionFactory.CreateUintOfWork(Databases.PosDb, true);
                foreach (var item in stockOccupationDetails)
                {
                    unitOfWork.ExecuteCommand(sql,
                        new SQLiteParameter("@uId", UIdGenerator.CreateNew()),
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

                return unitOfWork.SaveChanges();
            }
            catch (Exception ex)
            {
                msg = "新增ProductStockOccupationDetail失败：" + ex.ToString();
                LoggerFactory.GetLogger().ErrorAsync(msg);
            }


            return success;
        }

        /// <summary>
        /// Returns every stored total, or an empty list when the query or mapping fails, so a
        /// caller cannot tell an error from an empty table.
        /// </summary>
        public List<ProductStockOccupation> Get()
        {
            var list = new List<ProductStockOccupation>();
            var sql = "SELECT * FROM productStockOccupation";
            try
            {
                DataTable table;
                // The connection is closed once the DataTable is filled, and mapping then runs on
                // the in-memory table.
                using (var conn = DBConnectionFactory.Create(Databases.PosDb))
                {
                    table = conn.GetDataTable(sql);
                }

                // ToList materializes the mapped rows inside the try, so an exception from the row
                // factory is caught here.
                list = table.ToObjects(row => ProductStockOccupation.CreateProductStockOccupation(row)).ToList();
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取全部productStockOccupation列表时出错：" + ex.ToString());
            }

            return list;
        }

        public IEnumerable<ProductStockOccupation> Get(IEnumerable<long> productUIds)
        {
            var list = new List<ProductStockOccupation>() as IEnumerable<ProductStockOccupation>;
            // Null or empty input returns an empty result without opening a connection.
            if (productUIds == null || productUIds.Count() == 0)
            {
                return list;
            }

            // The ids are joined into the IN list as text, so ids 3 and 7 give productUid IN
            // (3,7).
            var sql = "SELECT * FROM productStockOccupation WHERE productUid IN (" + string.Join(",", productUIds.ToArray()) + ")";
            try
            {
                DataTable table;
                using (var conn = DBConnectionFactory.Create(Databases.PosDb))
                {
                    table = conn.GetDataTable(sql);
                }

                // Unlike Get(), the mapped sequence is returned without ToList.
                list = table.ToObjects(row => ProductStockOccupation.CreateProductStockOccupation(row));
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据productUIds获取productStockOccupation列表时出错：" + ex.ToString());
            }

            return list;
        }

        public IEnumerable<ProductStockOccupationDetail> GetDetails(string orderSN)
        {
            var list = new List<ProductStockOccupationDetail>() as IEnumerable<ProductStockOccupationDetail>;
            // A null or empty order number returns an empty result without running a query.
            if (string.IsNullOrEmpty(orderSN))
            {
                return list;
            }
            // The order number is bound as a parameter and is never placed in the SQL text.
            var sql = "SELECT * FROM productStockOccupationDetail WHERE orderSN = @orderSN";
            try
            {
                DataTable table;
                using (var conn = DBConnectionFactory.Create(Databases.PosDb))
                {
                    table = conn.GetDataTable(sql, new SQLiteParameter("@orderSN", orderSN));
                }

                list = table.ToObjects(row => ProductStockOccupationDetail.CreateProductStockOccupationDetail(row));
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据orderSN获取ProductStockOccupationDetail列表时出错：" + ex.ToString());
            }

            return list;
        }

        public IEnumerable<ProductStockOccupationDetail> GetDetailsWithNeedUpload()
        {
            var list = new List<ProductStockOccupationDetail>() as IEnumerable<ProductStockOccupationDetail>;
            // Selects detail rows whose state is still 0; within this class, SetUploadState is the
            // method that changes state.
            var sql = "SELECT * FROM productStockOccupationDetail WHERE state = 0";
            try
            {
                DataTable table;
                using (var conn = DBConnectionFactory.Create(Databases.PosDb))
                {
                    table = conn.GetDataTable(sql);
                }

                list = table.ToObjects(row => ProductStockOccupationDetail.CreateProductStockOccupationDetail(row));
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取需要上传的ProductStockOccupationDetail列表时出错：" + ex.ToString());
            }

            return list;
        }

        public bool SetUploadState(IEnumerable<ProductStockOccupationDetail> details, int state, out string msg)
        {
            var success = false;
            msg = "";
            // The update matches by uId, so only the detail rows passed in change state.
            var sql = "UPDATE productStockOccupationDetail SET state = @state WHERE uId = @uId";
            try
            {
                // Here the unit of work is disposed by the using block after SaveChanges has been
                // called.
                using (var unitOfWork = DBConnectionFactory.CreateUintOfWork(Databases.PosDb, true))
                {
                    foreach (var item in details)
                    {
                        unitOfWork.ExecuteCommand(sql,
                            new SQLiteParameter("@state", state),
                            new SQLiteParameter("@uId", item.UId)
                        );
                    }

                    // The result of SaveChanges is not read: success becomes true whenever no
                    // exception is thrown, including for an empty details list.
                    unitOfWork.SaveChanges();
                }

                success = true;
            }
            catch (Exception ex)
            {
                msg = "批量更新ProductStockOccupationDetail上传状态出错：" + ex.ToString();
                LoggerFactory.GetLogger().ErrorAsync(msg);
            }
            return success;
        }
    }
}
