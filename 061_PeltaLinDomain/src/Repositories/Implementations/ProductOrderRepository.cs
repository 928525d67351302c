/*
 * Reads and writes order bookkeeping in the main SQLite database. This covers per-order status
 * rows keyed by orderNo, appointment notice flags, per-order additional info, extension and
 * extra-fee rows, and socket orders with their items and payment records. Each public method
 * builds its SQL and opens a connection through DBConnectionFactory.Create(Databases.Main) inside
 * a using block. It runs one statement, or three on the same connection for the socket order
 * lookups, then maps the DataTable into domain objects through extension methods. The methods
 * share no in-memory state and coordinate only through table flags such as isPickUpNotice,
 * isShipNotice and isnotice, which one method sets and another's query filters on. They also
 * coordinate through updateTime, which some writers stamp and GetAutoCashierOrder compares against
 * the clock.
 */
using Newtonsoft.Json.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data.SqlBuilder;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;

namespace PeltaLin.Domain.Repositories.Implementations
{
    /// <summary>
    /// The class holds no fields, so its methods depend on each other only through the rows they
    /// leave in the database. Every method opens and disposes its own connection rather than
    /// reusing one across calls.
    /// </summary>
    public class ProductOrderRepository : IProductOrderRepository
    {
        /// <summary>
        /// Inserts one status row and stamps updateTime with the local clock, whatever the object
        /// carries. Columns outside the list (isPrintLabel, isMealNotice, lineUp, isPickUpNotice,
        /// isShipNotice, isDispatchPlatformReceive) are left to the table's own defaults. Unlike
        /// most writers here, every exception is logged and then rethrown, so a constraint failure
        /// reaches the caller instead of coming back as false.
        /// </summary>
        public bool Add(ProductOrderStatus productOrderStatus)
        {
            bool result = false;

            // The column list and the VALUES list are matched by position, so adding a column
            // means adding its placeholder at the same position and a matching SQLiteParameter
            // below. The parameters themselves bind by name, so their order in the call does not
            // matter.
            string sql = "INSERT INTO productOrderStatus (" +
                              "orderNo, " +
                              "status, " +
                              "dispatchStatus, " +
                              "dispatchSyncUid, " +
                              "dispatchUid, " +
                              "dispatchType, " +
                              "orderTotalAmount," +
                              "orderTotalProfit, " +
                              "dispatchTime, " +
                              "dispatchPlatform, " +
                              "isApplyRefund, " +
                              "orderRefundAmount, " +
                                      "updateTime" +
                         ") VALUES (" +
                                    "@orderNo, " +
                                    "@status, " +
                                    "@dispatchStatus, " +
                                    "@dispatchSyncUid, " +
                                    "@dispatchUid, " +
                                    "@dispatchType, " +
                                    "@orderTotalAmount," +
                                    "@orderTotalProfit, " +
                                    "@dispatchTime, " +
                                    "@dispatchPlatform, " +
                                    "@isApplyRefund, " +
                                    "@orderRefundAmount, " +
                                     "@updateTime" +
                                     ")";
            try
            {
                // The connection is disposed when the using block ends, including when
                // ExecuteNonQuery throws, before the catch below runs.
                using (DBThreadConnection sqlHelper = DBConnectionFactory.Create(Databases.Main))
                {
                    // ExecuteNonQuery's affected-row count is turned into a bool: 1 inserted row
                    // gives true, and 0 gives false.
                    result = sqlHelper.ExecuteNonQuery(sql,
                                                  new SQLiteParameter("@orderNo", productOrderStatus.OrderNo),
                                                  new SQLiteParameter("@status", productOrderStatus.Status),
                                                  new SQLiteParameter("@dispatchStatus", productOrderStatus.DispatchStatus),
                                                  new SQLiteParameter("@dispatchSyncUid", productOrderStatus.DispatchSyncUid),
                                                  new SQLiteParameter("@dispatchUid", productOrderStatus.DispatchUid),
                                                  new SQLiteParameter("@dispatchType", productOrderStatus.DispatchType),
                                                  new SQLiteParameter("@orderTotalAmount", productOrderStatus.OrderTotalAmount),
                                                  new SQLiteParameter("@orderTotalProfit", productOrderStatus.OrderTotalProfit),
                                                  new SQLiteParameter("@dispatchTime", productOrderStatus.DispatchTime),
                                                  new SQLiteParameter("@dispatchPlatform", productOrderStatus.DispatchPlatform),
                                                  new SQLiteParameter("@isApplyRefund", productOrderStatus.IsApplyRefund),
                                                  new SQLiteParameter("@orderRefundAmount", productOrderStatus.OrderRefundAmount),
                                                  new SQLiteParameter("@updateTime", DateTime.Now)) > 0;
                }
            }
            catch (Exception ex)
            {
                // The log call comes first so the failure is recorded even though the exception is
                // then passed on to the caller.
                LoggerFactory.GetLogger().ErrorAsync("新增订单状态失败：" + ex.ToString());
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Overwrites the main status columns of an existing row found by orderNo and restamps
        /// updateTime. It never inserts, so a missing orderNo gives false rather than a new row;
        /// Add is the method that creates rows.
        /// </summary>
        public bool Modify(ProductOrderStatus productOrderStatus)
        {
            bool result = false;

            // isApplyRefund, orderRefundAmount, isPrintLabel, isMealNotice and lineUp are not in
            // the SET list. Their stored values survive this call and are changed only by their
            // dedicated methods.
            string sql = "UPDATE productOrderStatus SET " +
                              "status = @status, " +
                              "dispatchSyncUid = @dispatchSyncUid, " +
                              "dispatchStatus = @dispatchStatus, " +
                              "dispatchUid = @dispatchUid, " +
                              "dispatchType = @dispatchType, " +
                              "orderTotalAmount = @orderTotalAmount, " +
                              "orderTotalProfit = @orderTotalProfit, " +
                              "dispatchTime = @dispatchTime," +
                              "dispatchPlatform =@dispatchPlatform, " +
                              "updateTime = @updateTime " +
                         "WHERE orderNo = @orderNo";
            try
            {
                using (DBThreadConnection sqlHelper = DBConnectionFactory.Create(Databases.Main))
                {
                    // Affected rows are counted by orderNo match. An UPDATE that matches no row
                    // returns 0, so the result is false without any exception.
                    result = sqlHelper.ExecuteNonQuery(sql,
                                                  new SQLiteParameter("@orderNo", productOrderStatus.OrderNo),
                                                  new SQLiteParameter("@status", productOrderStatus.Status),
                                                  new SQLiteParameter("@dispatchSyncUid", productOrderStatus.DispatchSyncUid),
                                                  new SQLiteParameter("@dispatchStatus", productOrderStatus.DispatchStatus),
                                                  new SQLiteParameter("@dispatchUid", productOrderStatus.DispatchUid),
                                                  new SQLiteParameter("@dispatchType", productOrderStatus.DispatchType),
                                                  new SQLiteParameter("@orderTotalAmount", productOrderStatus.OrderTotalAmount),
                                                  new SQLiteParameter("@orderTotalProfit", productOrderStatus.OrderTotalProfit),
                                                  new SQLiteParameter("@dispatchTime", productOrderStatus.DispatchTime),
                                                  new SQLiteParameter("@dispatchPlatform", productOrderStatus.DispatchPlatform),
                                                  new SQLiteParameter("@updateTime", DateTime.Now)) > 0;
                }
            }
            catch (SQLiteException e)
            {
                // A database-level SQLiteException is logged and swallowed, leaving result false.
                // Any other exception goes to the next catch, which logs and rethrows it.
                LoggerFactory.GetLogger().ErrorAsync("全量修改订单状态失败：" + e);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Updates only the money columns (total amount, profit and refund amount) plus updateTime.
        /// The row is selected by OrderNo from the passed object even though the method name
        /// mentions a uid. Null amounts are passed through as given and are not defaulted here.
        /// </summary>
        public bool ModifyTotalAmountByProductOrderUid(ProductOrderStatus productOrderStatus)
        {
            bool result = false;

            // Because updateTime is written here, changing an amount also restarts the one-hour
            // age test used by GetAutoCashierOrder.
            string sql = "UPDATE productOrderStatus SET " +
                             "orderTotalAmount = @orderTotalAmount," +
                             "orderTotalProfit=@orderTotalProfit, " +
                             "orderRefundAmount = @orderRefundAmount, " +
                              "updateTime = @updateTime " +
                         "WHERE orderNo = @orderNo";
            try
            {
                using (DBThreadConnection sqlHelper = DBConnectionFactory.Create(Databases.Main))
                {
                    result = sqlHelper.ExecuteNonQuery(sql,
                                                  new SQLiteParameter("@orderNo", productOrderStatus.OrderNo),
                                                 new SQLiteParameter("@orderTotalAmount", productOrderStatus.OrderTotalAmount),
                                                 new SQLiteParameter("@orderTotalProfit", productOrderStatus.OrderTotalProfit),
                                                 new SQLiteParameter("@orderRefundAmount", productOrderStatus.OrderRefundAmount),
                                                  new SQLiteParameter("@updateTime", DateTime.Now)) > 0;
                }
            }
            catch (SQLiteException e)
            {
                LoggerFactory.GetLogger().ErrorAsync("修改订单状态失败：" + e);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Sets only isPrintLabel for the order and leaves updateTime untouched, so printing a
        /// label does not affect the age checks in GetAutoCashierOrder.
        /// </summary>
        public bool ModifyIsPrintLabelByProductOrderUid(ProductOrderStatus productOrderStatus)
        {
            bool result = false;

            string sql = "UPDATE productOrderStatus SET " +
                             "isPrintLabel = @isPrintLabel " +
                         "WHERE orderNo = @orderNo";
            try
            {
                using (DBThreadConnection sqlHelper = DBConnectionFactory.Create(Databases.Main))
                {
                    result = sqlHelper.ExecuteNonQuery(sql,
                                                  new SQLiteParameter("@orderNo", productOrderStatus.OrderNo),
                                                  new SQLiteParameter("@isPrintLabel", productOrderStatus.IsPrintLabel)) > 0;
                }
            }
            catch (SQLiteException e)
            {
                LoggerFactory.GetLogger().ErrorAsync("修改订单标签打印状态失败：" + e);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Writes the refund-application flag for one order. Rows where it is stored as 1 are the
        /// ones GetApplyRefundOrderNos returns. updateTime is not changed here.
        /// </summary>
        public bool SetIsApplyRefund(ProductOrderStatus productOrderStatus)
        {
            bool result = false;

            string sql = "UPDATE productOrderStatus SET isApplyRefund = @isApplyRefund WHERE orderNo = @orderNo";
            try
            {
                using (DBThreadConnection sqlHelper = DBConnectionFactory.Create(Databases.Main))
                {
                    result = sqlHelper.ExecuteNonQuery(sql,
                                                  new SQLiteParameter("@orderNo", productOrderStatus.OrderNo),
                                                  new SQLiteParameter("@isApplyRefund", productOrderStatus.IsApplyRefund)) > 0;
                }
            }
            catch (SQLiteException e)
            {
                LoggerFactory.GetLogger().ErrorAsync("修改申请退款状态失败：" + e);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Changes status and restamps updateTime together. GetAutoCashierOrder selects rows with
        /// status 2 whose updateTime is more than an hour old, so this is the call that starts that
        /// hour.
        /// </summary>
        public bool ModifyStatusByProductOrderUid(ProductOrderStatus productOrderStatus)
        {
            bool result = false;

            string sql = "UPDATE productOrderStatus SET status = @status, updateTime = @updateTime WHERE orderNo = @orderNo";
            try
            {
                using (DBThreadConnection sqlHelper = DBConnectionFactory.Create(Databases.Main))
                {
                    result = sqlHelper.ExecuteNonQuery(sql,
                                                  new SQLiteParameter("@orderNo", productOrderStatus.OrderNo),
                                                  new SQLiteParameter("@status", productOrderStatus.Status),
                                                  new SQLiteParameter("@updateTime", DateTime.Now)) > 0;
                }
            }
            catch (SQLiteException e)
            {
                LoggerFactory.GetLogger().ErrorAsync("修改订单状态失败：" + e);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Updates the dispatch columns for one order. The optional flag decides whether
        /// dispatchSyncUid is also overwritten. With false, the stored dispatchSyncUid is kept
        /// whatever the object holds. updateTime is not touched in either case.
        /// </summary>
        public bool ModifyDispatchStatusByProductOrderUid(ProductOrderStatus productOrderStatus, bool isModifySyncUid = false)
        {
            bool result = false;
            string sql = "";
            // The statement text is chosen here and the matching parameter set is chosen again
            // inside the try. Both tests read the same flag, so they cannot disagree as long as
            // neither is edited alone.
            if (isModifySyncUid)
            {
                sql = "UPDATE productOrderStatus SET dispatchStatus = @dispatchStatus, dispatchSyncUid = @dispatchSyncUid, dispatchUid = @dispatchUid, dispatchType = @dispatchType,dispatchPlatform =@dispatchPlatform WHERE orderNo = @orderNo";
            }
            else
            {
                sql = "UPDATE productOrderStatus SET dispatchStatus = @dispatchStatus,dispatchUid = @dispatchUid, dispatchType = @dispatchType,dispatchPlatform =@dispatchPlatform WHERE orderNo = @orderNo";
            }

            try
            {
                using (DBThreadConnection sqlHelper = DBConnectionFactory.Create(Databases.Main))
                {
                    // The @dispatchSyncUid parameter is supplied only in this branch because only
                    // the first SQL text contains that placeholder.
                    if (isModifySyncUid)
                    {
                        result = sqlHelper.ExecuteNonQuery(sql,
                                                         new SQLiteParameter("@orderNo", productOrderStatus.OrderNo),
                                                         new SQLiteParameter("@dispatchStatus", productOrderStatus.DispatchStatus),
                                                         new SQLiteParameter("@dispatchSyncUid", productOrderStatus.DispatchSyncUid),
                                                         new SQLiteParameter("@dispatchUid", productOrderStatus.DispatchUid),
                                                         new SQLiteParameter("@dispatchType", productOrderStatus.DispatchType),
                                                         new SQLiteParameter("@dispatchPlatform", productOrderStatus.DispatchPlatform)) > 0;
                    }
                    else
                    {
                        result = sqlHelper.ExecuteNonQuery(sql,
                                                         new SQLiteParameter("@orderNo", productOrderStatus.OrderNo),
                                                         new SQLiteParameter("@dispatchStatus", productOrderStatus.DispatchStatus),
                                                         new SQLiteParameter("@dispatchUid", productOrderStatus.DispatchUid),
                                                         new SQLiteParameter("@dispatchType", productOrderStatus.DispatchType),
                                                         new SQLiteParameter("@dispatchPlatform", productOrderStatus.DispatchPlatform)) > 0;
                    }
                }
            }
            catch (SQLiteException e)
            {
                LoggerFactory.GetLogger().ErrorAsync("修改订单状态失败：" + e);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Looks up one status row by order number and builds the object column by column instead
        /// of through the generic mapper. This is where lineUp, isMealNotice and isPrintLabel are
        /// read back.
        /// </summary>
        public ProductOrderStatus GetProductOrderStatusByProductOrderNo(string orderNo)
        {
            // Stays null if the query throws, so callers get null both for a read failure and,
            // depending on the mapper, for an unknown orderNo.
            ProductOrderStatus productOrderStatus = null;
            string sql = "SELECT * FROM productOrderStatus WHERE orderNo = @orderNo";
            try
            {
                DataTable dt;
                using (DBThreadConnection dBThread = DBConnectionFactory.Create(Databases.Main))
                {
                    // The connection is released as soon as the DataTable is filled; the mapping
                    // below works on the in-memory table only.
                    dt = dBThread.GetDataTable(sql, new SQLiteParameter("@orderNo", orderNo));
                }
                // The three money columns are read as nullable decimals, so a NULL in the table
                // reaches the object as null and not as 0. The other columns use GetValue with a
                // fixed type.
                productOrderStatus = dt.FirstOrDefault(row => new ProductOrderStatus()
                {
                    Uid = row.GetValue<long>("uid"),
                    OrderNo = row.GetValue<string>("orderNo"),
                    Status = row.GetValue<int>("status"),
                    DispatchStatus = row.GetValue<int>("dispatchStatus"),
                    DispatchSyncUid = row.GetValue<long>("dispatchSyncUid"),
                    DispatchUid = row.GetValue<long>("dispatchUid"),
                    DispatchType = row.GetValue<int>("dispatchType"),
                    DispatchPlatform = row.GetValue<int>("dispatchPlatform"),
                    OrderTotalAmount = row.GetNullableValue<decimal>("orderTotalAmount"),
                    DispatchTime = row.GetValue<DateTime>("dispatchTime"),
                    IsPrintLabel = row.GetValue<int>("isPrintLabel"),
                    OrderTotalProfit = row.GetNullableValue<decimal>("orderTotalProfit"),
                    IsApplyRefund = row.GetValue<int>("isApplyRefund"),
                    IsMealNotice = row.GetValue<int>("isMealNotice"),
                    OrderRefundAmount = row.GetNullableValue<decimal>("orderRefundAmount"),
            LineUp = row.GetValue<string>("lineUp"),
                });
            }
            catch (Exception ex)
            {
                // Read failures are logged and not rethrown, so the caller sees the same null it
                // would get for a missing order.
                LoggerFactory.GetLogger().ErrorAsync("获取订单状态失败：" + ex.ToString());
            }

            return productOrderStatus;
        }

        /// <summary>
        /// Returns every status row with no filter or paging, mapped by the generic ToObjects
        /// mapper.
        /// </summary>
        public List<ProductOrderStatus> GetAllProductOrderStatus()
        {
            List<ProductOrderStatus> list = new List<ProductOrderStatus>();
            string sql = "SELECT * FROM productOrderStatus";
            try
            {
                DataTable dt;
                using (DBThreadConnection dBThread = DBConnectionFactory.Create(Databases.Main))
                {
                    dt = dBThread.GetDataTable(sql);
                }
                // The null-conditional means that if ToObjects yields null, list becomes null,
                // replacing the empty list set above. Callers should be ready for either.
                list = dt.ToObjects<ProductOrderStatus>()?.ToList();
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取所有订单状态失败：" + ex.ToString());
            }
            return list;
        }

        /// <summary>
        /// Finds a status row by its dispatchUid value. The id is bound as the string the caller
        /// passes.
        /// </summary>
        public ProductOrderStatus GetProductOrderStatusByDispatchUid(string dispatchUid)
        {
            ProductOrderStatus productOrderStatus = null;
            string sql = "SELECT * FROM productOrderStatus WHERE dispatchUid = @dispatchUid";
            try
            {
                DataTable dt;
                using (DBThreadConnection dBThread = DBConnectionFactory.Create(Databases.Main))
                {
                    dt = dBThread.GetDataTable(sql, new SQLiteParameter("@dispatchUid", dispatchUid));
                }
                // Uses the generic single-row mapper instead of the explicit column mapping in
                // GetProductOrderStatusByProductOrderNo, so the two lookups can fill different
                // sets of properties.
                productOrderStatus = dt.FirstOrDefault<ProductOrderStatus>();

            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取订单状态失败：" + ex.ToString());
            }

            return productOrderStatus;
        }

        /// <summary>
        /// Reports whether any status row exists for orderNo by loading the matching rows and
        /// checking that there is at least one. A failed query is logged and reported as false, the
        /// same as "not found".
        /// </summary>
        public bool IsExist(string orderNo)
        {
            bool result = false;
            string sql = "SELECT * FROM productOrderStatus WHERE orderNo = @orderNo";
            try
            {
                DataTable dt;
                using (DBThreadConnection dBThread = DBConnectionFactory.Create(Databases.Main))
                {
                    dt = dBThread.GetDataTable(sql, new SQLiteParameter("@orderNo", orderNo));
                }
                // The null check on dt keeps a null table from the helper from throwing here; in
                // that case the result stays false.
                if (dt != null && dt.Rows.Count > 0)
                    result = true;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取订单状态是否存在失败：" + ex.ToString());
            }

            return result;
        }

        /// <summary>
        /// Returns true if at least one of the given order numbers has a status row whose status
        /// column equals 4.
        /// </summary>
        public bool IsExistCancelOrder(List<string> lstOrderNo)
        {
            bool result = false;
            // Each order number gets its own named parameter, so values are never spliced into the
            // SQL text. A null list throws from Select here, before the try, so that exception
            // reaches the caller unlogged.
            List<SQLiteParameter> pars = lstOrderNo.Select((o, i) => new SQLiteParameter("@orderNo" + i, o)).ToList();
            // For ["A","B"], the parameters are @orderNo0 and @orderNo1 and the clause becomes
            // "orderNo in (@orderNo0,@orderNo1)". An empty list produces an empty IN list.
            string sql = $"SELECT * FROM productOrderStatus WHERE status = 4 AND orderNo in ({string.Join(",", pars.Select(p => p.ParameterName).ToArray())})";
            try
            {
                DataTable dt;
                using (DBThreadConnection dBThread = DBConnectionFactory.Create(Databases.Main))
                {
                    dt = dBThread.GetDataTable(sql, pars.ToArray());
                }
                if (dt != null && dt.Rows.Count > 0)
                    result = true;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据id查询会员标签失败：" + ex.ToString());
            }

            return result;

        }
        /// <summary>
        /// Writes an appointment notice row for one order. REPLACE is SQLite's insert-or-replace:
        /// when a uniqueness constraint on the table conflicts, the old row is deleted and the new
        /// one inserted. With no such conflict, it inserts a new row.
        /// </summary>
        public bool AddProductOrderAppointmentNotice(ProductOrderAppointmentNotice productOrderAppointmentNotice)
        {
            bool result = false;

            // The placeholder is spelled @orderNO, and the parameter name below matches that
            // spelling exactly.
            string sql = "REPLACE INTO productOrderAppointmentNotice (orderNO, isNotice, noticeTime) VALUES (@orderNO, @isNotice, @noticeTime)";
            try
            {
                using (DBThreadConnection sqlHelper = DBConnectionFactory.Create(Databases.Main))
                {
                    result = sqlHelper.ExecuteNonQuery(sql,
                                                  new SQLiteParameter("@orderNO", productOrderAppointmentNotice.OrderNO),
                                                  new SQLiteParameter("@noticeTime", productOrderAppointmentNotice.NoticeTime),
                                                  new SQLiteParameter("@isNotice", productOrderAppointmentNotice.IsNotice)) > 0;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("新增网单预约单提醒状态失败：" + ex.ToString());
                // Failures are logged and rethrown, so the caller must handle them; a false return
                // means only that no row was written.
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Lists appointment notices not yet marked as sent, earliest noticeTime first.
        /// ProductOrderAppointmentNoticed is what removes orders from this list.
        /// </summary>
        public List<ProductOrderAppointmentNotice> GetProductOrderAppointmentNotices()
        {
            List<ProductOrderAppointmentNotice> list = new List<ProductOrderAppointmentNotice>();
            // In SQL, NULL <> 1 is not true, so rows whose isnotice is NULL are left out here
            // along with those already set to 1.
            string sql = "SELECT * FROM productOrderAppointmentNotice WHERE isnotice <> 1 ORDER BY noticeTime ASC";
            try
            {
                DataTable dt;
                using (DBThreadConnection dBThread = DBConnectionFactory.Create(Databases.Main))
                {
                    dt = dBThread.GetDataTable(sql);
                }
                list = dt.ToObjects<ProductOrderAppointmentNotice>()?.ToList();
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取网单预约单提醒失败：" + ex.ToString());
            }
            return list;
        }

        /// <summary>
        /// Marks the listed orders' appointment notices as sent by setting isnotice to 1. They then
        /// drop out of both appointment notice queries above and below.
        /// </summary>
        public bool ProductOrderAppointmentNoticed(List<string> lstOrderNo)
        {
            bool result = false;
            List<SQLiteParameter> pars = lstOrderNo.Select((o, i) => new SQLiteParameter("@orderNo" + i, o)).ToList();
            // Uses the same per-item parameter scheme as IsExistCancelOrder. For three order
            // numbers, the clause is "in (@orderNo0,@orderNo1,@orderNo2)". Returns true if at
            // least one row changed.
            string sql = $"UPDATE productOrderAppointmentNotice SET isnotice = 1 WHERE orderNo in ({string.Join(",", pars.Select(p => p.ParameterName).ToArray())})";
            try
            {
                using (DBThreadConnection dBThread = DBConnectionFactory.Create(Databases.Main))
                {
                    result = dBThread.ExecuteNonQuery(sql, pars.ToArray()) > 0;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("网单预约单通知状态变更失败：" + ex.ToString());
            }

            return result;
        }

        /// <summary>
        /// Runs the same query as GetProductOrderAppointmentNotices and keeps only the first row.
        /// Because of ORDER BY noticeTime ASC, that row is the pending notice with the smallest
        /// noticeTime.
        /// </summary>
        public ProductOrderAppointmentNotice GetLatestProductOrderAppointmentNotice()
        {
            // If the query throws, this fresh empty object is returned. If it succeeds with no
            // rows, FirstOrDefault gives null instead, so callers can see either.
            ProductOrderAppointmentNotice list = new ProductOrderAppointmentNotice();
            string sql = "SELECT * FROM productOrderAppointmentNotice WHERE isnotice <> 1 ORDER BY noticeTime ASC";
            try
            {
                DataTable dt;
                using (DBThreadConnection dBThread = DBConnectionFactory.Create(Databases.Main))
                {
                    dt = dBThread.GetDataTable(sql);
                }
                list = dt.ToObjects<ProductOrderAppointmentNotice>()?.FirstOrDefault();
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取最新的网单预约单通知失败：" + ex.ToString());
            }
            return list;
        }

        /// <summary>
        /// Selects socket orders whose status row has status 2 and has not been updated for over an
        /// hour. The delivery conditions are deliveryType 2, or deliveryType 3 with a reservation
        /// time set. The source filter keeps empty sources and those containing "ZIYIN".
        /// </summary>
        public IEnumerable<SocketOrder> GetAutoCashierOrder()
        {
            List<SocketOrder> result = new List<SocketOrder>();

            // The cut-off is one hour before now. If the method runs at 14:30, a status row last
            // stamped at 13:29 passes "updateTime < @time", while one stamped at 13:31 does not.
            DateTime dtTicks = DateTime.Now.AddHours(-1);

            // Although this is a LEFT JOIN, the condition on p.status in WHERE drops socket orders
            // with no status row, because p.status is NULL for them.
            string sql = @"SELECT s.* FROM socketOrder s LEFT JOIN productOrderStatus p ON s.orderNO = p.orderNo
                            WHERE p.status = 2 AND p.updateTime < @time AND (s.deliveryType = 2 OR (s.deliveryType = 3 AND s.ReservationTime IS NOT NULL))";

            try
            {
                DataTable dt;
                using (DBThreadConnection dBThread = DBConnectionFactory.Create(Databases.Main))
                {
                    dt = dBThread.GetDataTable(sql, new SQLiteParameter("@time", dtTicks));
                }
                // The source filter runs in memory after the query. ToUpper makes the match
                // case-insensitive, so "ziyin-app" and "ZiYin" both pass. An empty or null
                // OrderSource also passes. A null from ToObjects makes result null.
                result = dt.ToObjects<SocketOrder>()?.Where(T => string.IsNullOrEmpty(T.OrderSource) || T.OrderSource.ToUpper().Contains("ZIYIN"))?.ToList();
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取自动收银网单失败：" + ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// Returns socket orders in state 8 or state 2 with no time, delivery-type or source
        /// filter, unlike GetAutoCashierOrder.
        /// </summary>
        public IEnumerable<SocketOrder> GetAutoCashierOrderForDQ()
        {
            List<SocketOrder> result = new List<SocketOrder>();

            string sql = @"SELECT * FROM socketOrder WHERE state = 8 OR state = 2";

            try
            {
                DataTable dt;
                using (DBThreadConnection dBThread = DBConnectionFactory.Create(Databases.Main))
                {
                    dt = dBThread.GetDataTable(sql);
                }
                result = dt.ToObjects<SocketOrder>()?.ToList();
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("(DQ)获取自动收银网单失败：" + ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// Returns one page of pickup-notice candidates and, through count, the total number of
        /// matching orders. Both figures come from GetPageDatas using two separate SQL texts that
        /// must describe the same filter.
        /// </summary>
        public IEnumerable<SocketOrder> GetNeedPickUpNoticeOrders(string keyword, DateTime beginTime, DateTime endTime, int pageNum, int pageSize, out int count)
        {
            List<SocketOrder> result = new List<SocketOrder>();

            // Page query: selfpickup-style orders (deliveryType 3) from an empty or "ziyin"
            // source, reserved between beginTime and endTime. An order is left out if it is
            // already pickup-notified, if any of its items has state 2, or if its state is 0, 1, 3
            // or 4. Grouping by orderNo collapses the extra rows produced by the item join.
            var selectOrder = SqlStatements.Select("s.*")
                                .From("socketOrder s")
                                .LeftOuterJoin(new TableClause("productOrderStatus p"), "s.orderNO = p.orderNo")
                                .LeftOuterJoin(new TableClause("socketOrderItem i"), "i.orderId = s.Id")
                                .Where("(p.isPickUpNotice IS NULL OR p.isPickUpNotice = 0) AND (s.orderSource IS NULL OR LOWER(s.orderSource) LIKE '%ziyin%') AND s.deliveryType = 3")
                                .Where("s.reservationTime IS NOT NULL AND s.reservationTime BETWEEN @beginTime AND @endTime")
                                .Where("NOT EXISTS (SELECT id FROM socketOrderItem WHERE state = 2 AND orderId = s.id)")
                                .Where("s.state > 1 AND s.state != 3 AND s.state != 4 ")
                                .GroupBy("s.orderNo");

            // Hand-written count over the same conditions as the builder query. Any filter change
            // above must be copied here or the total will disagree with the pages. Because this
            // text passes through string.Format, a literal brace added to it would have to be
            // doubled.
            string sqlCountStat = @"SELECT COUNT(*) From (
SELECT
    distinct(s.orderno)
FROM
    socketOrder s
    LEFT OUTER JOIN productOrderStatus p ON s.orderNO = p.orderNo
    LEFT OUTER JOIN socketOrderItem i ON i.orderId = s.Id
WHERE
    (p.isPickUpNotice IS NULL OR p.isPickUpNotice = 0) AND (s.orderSource IS NULL OR LOWER(s.orderSource) LIKE '%ziyin%') AND s.deliveryType = 3 AND
    s.reservationTime IS NOT NULL AND s.reservationTime BETWEEN @beginTime AND @endTime AND
    NOT EXISTS (SELECT id FROM socketOrderItem WHERE state = 2 AND orderId = s.id) AND
    s.state > 1 AND s.state != 3 AND s.state != 4 {0}
GROUP BY
    s.orderNo)";

            // Both queries share this one parameter list, so every placeholder used in either
            // query must be supplied here.
            List<SQLiteParameter> pars = new List<SQLiteParameter>
            {
                new SQLiteParameter("@beginTime", beginTime),
                new SQLiteParameter("@endTime", endTime)
            };

            //搜索商品名关键词
            if (!string.IsNullOrEmpty(keyword))
            {
                // The keyword matches product names anywhere in the text. Since items are joined
                // per order, an order qualifies if any of its items matches.
                selectOrder.Where(" i.productName LIKE @keyword");

                // Fills the {0} slot so the count query gets the same keyword condition as the
                // page query.
                sqlCountStat = string.Format(sqlCountStat, " AND i.productName LIKE @keyword");
                // Wrapping in % makes this a substring match: keyword "tea" becomes "%tea%" and
                // matches "Milk tea". A % or _ typed by the user keeps its LIKE wildcard meaning.
                pars.Add(new SQLiteParameter("@keyword", "%" + keyword + "%"));
            }
            else
            {
                // The placeholder must be formatted away even with no keyword; otherwise the
                // literal "{0}" would reach SQLite and the count query would fail.
                sqlCountStat = string.Format(sqlCountStat, "");
            }

            // Assigned before the try so the out parameter is definitely set on every path,
            // including when the query throws before GetPageDatas writes it.
            count = 0;

            try
            {
                DataTable dt;
                using (DBThreadConnection dBThread = DBConnectionFactory.Create(Databases.Main))
                {
                    dt = dBThread.GetPageDatas(selectOrder.ToString(), sqlCountStat, pageNum, pageSize, out count,
                        pars.ToArray());
                }

                // Unlike several reads above, this has no null-conditional, so a null from
                // ToObjects would throw. That exception is caught and logged, and the method
                // returns the empty list.
                result = dt.ToObjects<SocketOrder>().ToList();
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取可发送取货通知网单失败：" + ex.ToString());
            }
            return result;
        }
        /// <summary>
        /// Returns the Id and orderno of every order that GetNeedPickUpNoticeOrders would match,
        /// unpaged, as two-element object arrays. Callers get the count from the list length.
        /// </summary>
        public List<object[]> GetNeedPickUpNoticeOrdersCount(string keyword, DateTime beginTime, DateTime endTime)
        {
            List<object[]> socketObject = new List<object[]>();
            // Same conditions and {0} slot as the count query in GetNeedPickUpNoticeOrders; keep
            // all three filter texts in step when changing one.
            string sql = @"
            SELECT
                s.Id,s.orderno
            FROM
                socketOrder s
                LEFT OUTER JOIN productOrderStatus p ON s.orderNO = p.orderNo
                LEFT OUTER JOIN socketOrderItem i ON i.orderId = s.Id
            WHERE
                (p.isPickUpNotice IS NULL OR p.isPickUpNotice = 0) AND (s.orderSource IS NULL OR LOWER(s.orderSource) LIKE '%ziyin%') AND s.deliveryType = 3 AND
                s.reservationTime IS NOT NULL AND s.reservationTime BETWEEN @beginTime AND @endTime AND
                NOT EXISTS (SELECT id FROM socketOrderItem WHERE state = 2 AND orderId = s.id) AND
                s.state > 1 AND s.state != 3 AND s.state != 4 {0}
            GROUP BY
                s.orderNo";

            List<SQLiteParameter> pars = new List<SQLiteParameter>
            {
                new SQLiteParameter("@beginTime", beginTime),
                new SQLiteParameter("@endTime", endTime)
            };

            //搜索商品名关键词
            if (!string.IsNullOrEmpty(keyword))
            {
                // Inserts the keyword condition into the {0} slot, and the parameter below
                // supplies its %keyword% value; the else branch clears the slot.
                sql = string.Format(sql, @" AND i.productName LIKE @keyword");
                pars.Add(new SQLiteParameter("@keyword", "%" + keyword + "%"));
            }
            else
                sql = string.Format(sql, @"");

            try
            {
                DataTable dt;
                using (DBThreadConnection dBThread = DBConnectionFactory.Create(Databases.Main))
                {
                    dt = dBThread.GetDataTable(sql, pars.ToArray());
                }

                // Each row becomes [Id, orderno] with values left as raw objects, so callers must
                // cast them to the types they need.
                socketObject = dt.ToObjects(
                    row => new object[] {
                        row.GetValue<object>("Id"), row.GetValue<object>("orderno")}
                   );
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取可发送取货通知网单失败：" + ex.ToString());
            }
            return socketObject;
        }

        /// <summary>
        /// Loads a socket order by orderNo and, when found with a positive Id, also fills its item
        /// list and payment list from their child tables.
        /// </summary>
        public SocketOrder GetSocketOrderByWebOrderNo(string webOrderNo)
        {
            // Three outcomes reach the caller. A read failure before mapping returns this empty
            // object. A query with no match returns null from FirstOrDefault. A failure while
            // loading children returns the order with partly filled lists.
            SocketOrder webOrder = new SocketOrder();
            string sql = "SELECT * FROM socketOrder WHERE orderNo = @orderNo";
            try
            {
                DataTable dt;
                DataTable dtOrderItem;
                DataTable dtOrderPayinfos;
                using (DBThreadConnection dBThread = DBConnectionFactory.Create(Databases.Main))
                {
                    dt = dBThread.GetDataTable(sql, new SQLiteParameter("@orderNo", webOrderNo));
                    // The child queries below reuse the same open connection rather than opening
                    // one per table.
                    webOrder = dt.ToObjects<SocketOrder>()?.FirstOrDefault();

                    // An Id of 0 or less is treated as no usable key, so children are not loaded
                    // and the lists keep whatever the mapper set.
                    if (webOrder != null && webOrder.Id > 0)
                    {
                        var sqlOrderItem = @"SELECT * FROM socketOrderItem WHERE orderId = @orderId";

                        var sqlPayInfos = @"SELECT * FROM socketOrderPayinfos WHERE productOrderId = @orderId";

                        // Items are keyed by orderId, while payment records are keyed by
                        // productOrderId. Both are bound to the same socketOrder Id.
                        dtOrderItem = dBThread.GetDataTable(sqlOrderItem, new SQLiteParameter("@orderId", webOrder.Id));
                        dtOrderPayinfos = dBThread.GetDataTable(sqlPayInfos, new SQLiteParameter("@orderId", webOrder.Id));
                        webOrder.orderItems = dtOrderItem.ToObjects<SocketOrderItem>().ToList();
                        webOrder.OrderPayinfos = dtOrderPayinfos.ToObjects<SocketOrderPayinfos>().ToList();
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据webOrderNo获取SocketOrder信息时出错：" + ex.ToString());
            }

            return webOrder;
        }

        /// <summary>
        /// Same loading as GetSocketOrderByWebOrderNo, but the order is found by daySeq. If several
        /// orders share a daySeq, only the first row returned is used.
        /// </summary>
        public SocketOrder GetSocketOrderByDaySeq(string daySeq)
        {
            SocketOrder webOrder = new SocketOrder();
            string sql = "SELECT * FROM socketOrder WHERE daySeq = @daySeq";
            try
            {
                DataTable dt;
                DataTable dtOrderItem;
                DataTable dtOrderPayinfos;
                using (DBThreadConnection dBThread = DBConnectionFactory.Create(Databases.Main))
                {
                    dt = dBThread.GetDataTable(sql, new SQLiteParameter("@daySeq", daySeq));
                    // Null when no row matches; the empty object from the declaration survives
                    // only if the first query throws.
                    webOrder = dt.ToObjects<SocketOrder>()?.FirstOrDefault();
                    if (webOrder != null && webOrder.Id > 0)
                    {
                        var sqlOrderItem = @"SELECT * FROM socketOrderItem WHERE orderId = @orderId";

                        var sqlPayInfos = @"SELECT * FROM socketOrderPayinfos WHERE productOrderId = @orderId";

                        dtOrderItem = dBThread.GetDataTable(sqlOrderItem, new SQLiteParameter("@orderId", webOrder.Id));
                        dtOrderPayinfos = dBThread.GetDataTable(sqlPayInfos, new SQLiteParameter("@orderId", webOrder.Id));
                        webOrder.orderItems = dtOrderItem.ToObjects<SocketOrderItem>().ToList();
                        webOrder.OrderPayinfos = dtOrderPayinfos.ToObjects<SocketOrderPayinfos>().ToList();
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据webOrderNo获取SocketOrder信息时出错：" + ex.ToString());
            }

            return webOrder;
        }

        /// <summary>
        /// Counts socket orders whose state is in the given set. A null or empty set returns 0 at
        /// once without touching the database.
        /// </summary>
        public int GetSocketOrderCountByStates(IEnumerable<int> states)
        {
            int count = 0;

            if (states == null || states.Count() == 0)
                return count;

            // The states are integers and are written straight into the SQL text: {2, 8} gives
            // "state IN (2,8)".
            string sql = "SELECT * FROM socketOrder WHERE state IN (" + string.Join(",", states) + ")";
            try
            {
                DataTable dt;
                using (DBThreadConnection dBThread = DBConnectionFactory.Create(Databases.Main))
                {
                    dt = dBThread.GetDataTable(sql);
                }
                // The count comes from loading every matching row and reading Rows.Count, not from
                // a COUNT query.
                count = dt.Rows.Count;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据states获取网单数量失败：" + ex.ToString());
            }

            return count;
        }

        /// <summary>
        /// Returns the items of one socket order, building each through
        /// SocketOrderItem.CreateSocketOrderItem instead of the generic mapper.
        /// </summary>
        public IEnumerable<SocketOrderItem> GetSocketOrderItemsByOrderId(long orderId)
        {
            List<SocketOrderItem> list = new List<SocketOrderItem>();
            var sql = SqlStatements.Select("*")
                                .From("socketOrderItem")
                                .Where("orderId = @orderId");
            try
            {
                DataTable dt;
                using (DBThreadConnection dBThread = DBConnectionFactory.Create(Databases.Main))
                {
                    dt = dBThread.GetDataTable(sql, new SQLiteParameter("@orderId", orderId));
                }
                // A null from ToObjects makes list null, and a thrown error leaves the empty list.
                // Callers can get either one.
                list = dt.ToObjects<SocketOrderItem>(row => SocketOrderItem.CreateSocketOrderItem(row))?.ToList();
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据orderId获取SocketOrderItems失败：" + ex.ToString());
            }
            return list;
        }

        /// <summary>
        /// Sets isPickUpNotice to 1 for the listed orders. This removes them from the candidates of
        /// GetNeedPickUpNoticeOrders and GetNeedPickUpNoticeOrdersCount, which accept only NULL or
        /// 0.
        /// </summary>
        public bool NotifyPickUp(List<string> lstOrderNo)
        {
            bool result = false;

            // Per-item parameters, as in IsExistCancelOrder. A null list throws here, outside the
            // try, and the exception reaches the caller.
            List<SQLiteParameter> pars = lstOrderNo.Select((o, i) => new SQLiteParameter("@orderNo" + i, o)).ToList();
            string sql = $"UPDATE productOrderStatus SET isPickUpNotice = 1 WHERE orderNo in ({string.Join(",", pars.Select(p => p.ParameterName).ToArray())})";

            try
            {
                using (DBThreadConnection sqlHelper = DBConnectionFactory.Create(Databases.Main))
                {
                    result = sqlHelper.ExecuteNonQuery(sql, pars.ToArray()) > 0;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("修改取货通知状态失败：" + ex.ToString());
            }

            return result;
        }

        /// <summary>
        /// Returns order numbers of status rows whose isApplyRefund is 1, as set through
        /// SetIsApplyRefund.
        /// </summary>
        public IEnumerable<string> GetApplyRefundOrderNos()
        {
            List<string> list = new List<string>();
            string sql = "SELECT * FROM productOrderStatus WHERE isApplyRefund = 1";
            try
            {
                DataTable dt;
                using (DBThreadConnection dBThread = DBConnectionFactory.Create(Databases.Main))
                {
                    dt = dBThread.GetDataTable(sql);
                }
                // Whole rows are mapped to ProductOrderStatus and then reduced to OrderNo. A null
                // from ToObjects throws here, and the catch leaves the empty list.
                list = dt.ToObjects<ProductOrderStatus>().Select(T => T.OrderNo).ToList();
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取申请还款网单列表失败：" + ex.ToString());
            }
            return list;
        }

        #region 网单附加信息

        /// <summary>
        /// Upserts additional info keyed by orderNo. The conflict target orderNo means a second
        /// call for the same order updates that order's row and does not add another. Only the
        /// three listed columns are supplied.
        /// </summary>
        public bool AddSocketOrderAdditionalInfo(SocketOrderAdditionalInfo orderAdditionalInfo)
        {
            bool result = false;

            // The builder produces the SQL text once per call; the placeholder names in Values
            // must match the SQLiteParameter names passed below.
            string sql = SqlStatements.InsertOrUpdate("socketOrderAdditionalInfo")
                 .Columns("orderNo, selfTakeAvgPrepareDate, preparationDate")
                 .Values("@orderNo, @selfTakeAvgPrepareDate, @preparationDate")
                 .Conflict("orderNo")
                 .ToSql();

            try
            {
                using (DBThreadConnection sqlHelper = DBConnectionFactory.Create(Databases.Main))
                {
                    result = sqlHelper.ExecuteNonQuery(sql,
                                                  new SQLiteParameter("@orderNo", orderAdditionalInfo.OrderNo),
                                                  new SQLiteParameter("@selfTakeAvgPrepareDate", orderAdditionalInfo.SelfTakeAvgPrepareDate),
                                                  new SQLiteParameter("@preparationDate", orderAdditionalInfo.PreparationDate)) > 0;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("新增网单附加信息失败！", ex);
            }
            return result;
        }

        /// <summary>
        /// Upserts only the low-income notice flag for an order; the SQL carries just orderNo and
        /// isLowIncomeOrderNotice.
        /// </summary>
        public bool UpdateIsLowIncomeOrderNotice(SocketOrderAdditionalInfo orderAdditionalInfo)
        {
            bool result = false;

            // Only @orderNo and @isLowIncomeOrderNotice appear in this SQL; the @preparationDate
            // value passed below has no placeholder to bind to.
            string sql = SqlStatements.InsertOrUpdate("socketOrderAdditionalInfo")
                 .Columns("orderNo, isLowIncomeOrderNotice")
                 .Values("@orderNo, @isLowIncomeOrderNotice")
                 .Conflict("orderNo")
                 .ToSql();

            try
            {
                using (DBThreadConnection sqlHelper = DBConnectionFactory.Create(Databases.Main))
                {
                    result = sqlHelper.ExecuteNonQuery(sql,
                                                  new SQLiteParameter("@orderNo", orderAdditionalInfo.OrderNo),
                                                  new SQLiteParameter("@isLowIncomeOrderNotice", orderAdditionalInfo.IsLowIncomeOrderNotice),
                                                  new SQLiteParameter("@preparationDate", orderAdditionalInfo.PreparationDate)) > 0;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("UpdateIsLowIncomeOrderNotice失败！", ex);
            }
            return result;
        }

        /// <summary>
        /// Stores the preparation notice payload as JSON text. Once the column is non-null, the
        /// order becomes visible to GetPreparationNoticeOrders until its isPreparationNotice flag
        /// is set to 1.
        /// </summary>
        public bool UpdatePreparationNoticeData(SocketOrderAdditionalInfo orderAdditionalInfo)
        {
            bool result = false;

            string sql = SqlStatements.InsertOrUpdate("socketOrderAdditionalInfo")
                 .Columns("orderNo, preparationNoticeData")
                 .Values("@orderNo, @preparationNoticeData")
                 .Conflict("orderNo")
                 .ToSql();

            try
            {
                using (DBThreadConnection sqlHelper = DBConnectionFactory.Create(Databases.Main))
                {
                    // The payload object is serialized with JsonHelper.ToJson here. Reading it
                    // back into an object depends on SocketOrderAdditionalInfo.Get, which the read
                    // methods below use.
                    result = sqlHelper.ExecuteNonQuery(sql,
                                                  new SQLiteParameter("@orderNo", orderAdditionalInfo.OrderNo),
                                                  new SQLiteParameter("@preparationNoticeData", JsonHelper.ToJson(orderAdditionalInfo.PreparationNoticeData))) > 0;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("UpdatePreparationNoticeData失败！", ex);
            }
            return result;
        }

        /// <summary>
        /// Upserts the isPreparationNotice flag. Setting it to 1 removes the order from
        /// GetPreparationNoticeOrders.
        /// </summary>
        public bool UpdateIsPreparationNotice(SocketOrderAdditionalInfo orderAdditionalInfo)
        {
            bool result = false;

            string sql = SqlStatements.InsertOrUpdate("socketOrderAdditionalInfo")
                 .Columns("orderNo, isPreparationNotice")
                 .Values("@orderNo, @isPreparationNotice")
                 .Conflict("orderNo")
                 .ToSql();

            try
            {
                using (DBThreadConnection sqlHelper = DBConnectionFactory.Create(Databases.Main))
                {
                    result = sqlHelper.ExecuteNonQuery(sql,
                                                  new SQLiteParameter("@orderNo", orderAdditionalInfo.OrderNo),
                                                  new SQLiteParameter("@isPreparationNotice", orderAdditionalInfo.IsPreparationNotice)) > 0;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("UpdateIsPreparationNotice失败！", ex);
            }
            return result;
        }

        /// <summary>
        /// Lists additional-info rows that still need a preparation notice: a payload is present
        /// and the flag is not 1.
        /// </summary>
        public IEnumerable<SocketOrderAdditionalInfo> GetPreparationNoticeOrders()
        {
            List<SocketOrderAdditionalInfo> list = new List<SocketOrderAdditionalInfo>();

            // ifnull turns a NULL flag into 0, so rows that never had the flag written are
            // included. A plain "<> 1" would drop them, as it does in the appointment notice
            // queries.
            string sql = SqlStatements.Select("*")
                                .From("SocketOrderAdditionalInfo")
                                .Where("ifnull(isPreparationNotice, 0) <> 1")
                                .Where("preparationNoticeData IS NOT NULL")
                                .ToSql();
            try
            {
                DataTable dt;
                using (DBThreadConnection dBThread = DBConnectionFactory.Create(Databases.Main))
                {
                    dt = dBThread.GetDataTable(sql);
                    // Rows are built through SocketOrderAdditionalInfo.Get rather than the generic
                    // mapper. The mapping happens inside the using block while the connection is
                    // still open.
                    list = dt.ToObjects<SocketOrderAdditionalInfo>(o => SocketOrderAdditionalInfo.Get(o));
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("GetPreparationNoticeOrders出错！", ex);
            }
            return list;
        }

        /// <summary>
        /// Loads the additional-info row for one order. It returns null when no row matches, or
        /// this new empty object if the read throws.
        /// </summary>
        public SocketOrderAdditionalInfo GetSocketOrderAdditionalInfo(string orderNo)
        {
            SocketOrderAdditionalInfo item = new SocketOrderAdditionalInfo();
            try
            {
                DataTable dt;
                using (DBThreadConnection dBThread = DBConnectionFactory.Create(Databases.Main))
                {
                    string sql = "SELECT * FROM SocketOrderAdditionalInfo WHERE orderNo = @orderNo";
                    dt = dBThread.GetDataTable(sql, new SQLiteParameter("@orderNo", orderNo));
                    // FirstOrDefault is applied directly, so a null from ToObjects would throw.
                    // That would be caught below and the empty object returned.
                    item = dt.ToObjects<SocketOrderAdditionalInfo>(o => SocketOrderAdditionalInfo.Get(o)).FirstOrDefault();
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取网单附加信息出错！", ex);
            }
            return item;
        }

        /// <summary>
        /// Deletes the additional-info row of one order and returns true if a row was removed. Only
        /// SQLiteException is caught here, so other exceptions propagate to the caller.
        /// </summary>
        public bool DeleteSocketOrderAdditionalInfo(string orderNo)
        {
            bool result = false;
            try
            {
                string sql = @"DELETE FROM SocketOrderAdditionalInfo WHERE orderNo = @orderNo";
                SQLiteParameter[] pars ={
                            new SQLiteParameter("@orderNo", orderNo)
                        };

                using (DBThreadConnection sqlHelper = DBConnectionFactory.Create(Databases.Main))
                {
                    result = sqlHelper.ExecuteNonQuery(sql, pars) > 0;
                }
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("删除网单附加信息出错！", ex);
            }
            return result;
        }

        /// <summary>
        /// Deletes additional info for socket orders dated before the start of today whose state is
        /// 3 or 4. Rows for other states, and for today's orders, are kept.
        /// </summary>
        public bool DeleteSocketOrderAdditionalInfoDayAgo()
        {
            bool result = false;
            try
            {
                // The subquery matches on orderNo, because additional info is keyed by order
                // number rather than by socketOrder id.
                string sql = @"DELETE FROM SocketOrderAdditionalInfo 
                                WHERE orderNo IN (SELECT orderNo FROM socketOrder WHERE Datetime < @dt AND (state = 3 OR state = 4))";
                // DateTime.Today is midnight at the start of today. Run at 10:00, it deletes info
                // for a state-3 order dated 23:50 the previous day and keeps one dated 00:05
                // today.
                SQLiteParameter[] pars ={
                            new SQLiteParameter("@dt", DateTime.Today)
                        };

                using (DBThreadConnection sqlHelper = DBConnectionFactory.Create(Databases.Main))
                {
                    result = sqlHelper.ExecuteNonQuery(sql, pars) > 0;
                }
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("删除非本日网单附加信息出错！", ex);
            }
            return result;
        }

        #endregion

        /// <summary>
        /// Sets packageFee on a socket order found by orderNO. Failures are logged and returned as
        /// false, with no rethrow.
        /// </summary>
        public bool UpdateSocketOrderPackageFee(string orderNO, decimal packageFee)
        {
            bool result = false;

            string sql = "UPDATE socketOrder SET packageFee = @packageFee WHERE orderNO = @orderNO";

            try
            {
                using (DBThreadConnection sqlHelper = DBConnectionFactory.Create(Databases.Main))
                {
                    result = sqlHelper.ExecuteNonQuery(sql,
                                new SQLiteParameter("@packageFee", packageFee),
                                new SQLiteParameter("@orderNO", orderNO)) > 0;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("更新网单打包费失败：" + ex.ToString());
            }

            return result;
        }

        /// <summary>
        /// Sets the meal notice flag and restamps updateTime. Rows whose flag is 1 are listed by
        /// GetMealNoticeSocketOrderNos, and the stamp also restarts GetAutoCashierOrder's one-hour
        /// test.
        /// </summary>
        public bool SetIsMealNotice(ProductOrderStatus productOrderStatus)
        {
            bool result = false;

            // SQLite errors are logged and return false, while other exceptions are logged and
            // rethrown, as in the other single-flag setters.
            string sql = "UPDATE productOrderStatus SET isMealNotice = @isMealNotice, updateTime = @updateTime WHERE orderNo = @orderNo";
            try
            {
                using (DBThreadConnection sqlHelper = DBConnectionFactory.Create(Databases.Main))
                {
                    result = sqlHelper.ExecuteNonQuery(sql,
                                                  new SQLiteParameter("@orderNo", productOrderStatus.OrderNo),
                                                  new SQLiteParameter("@isMealNotice", productOrderStatus.IsMealNotice),
                                                  new SQLiteParameter("@updateTime", DateTime.Now)) > 0;
                }
            }
            catch (SQLiteException e)
            {
                LoggerFactory.GetLogger().ErrorAsync("更新网单取餐通知状态失败：" + e);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Returns order numbers whose isMealNotice is stored as 1.
        /// </summary>
        public IEnumerable<string> GetMealNoticeSocketOrderNos()
        {
            List<string> list = new List<string>();
            string sql = "SELECT * FROM productOrderStatus WHERE isMealNotice = 1";
            try
            {
                DataTable dt;
                using (DBThreadConnection dBThread = DBConnectionFactory.Create(Databases.Main))
                {
                    dt = dBThread.GetDataTable(sql);
                }
                list = dt.ToObjects<ProductOrderStatus>().Select(T => T.OrderNo).ToList();
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取已发送取餐通知的网单列表失败：" + ex.ToString());
            }
            return list;
        }

        /// <summary>
        /// Finds socket orders in state 8 that have a dispatch uid, are more than 20 minutes old,
        /// and have not yet had a ship notice. Each is returned with its order number and dispatch
        /// uid.
        /// </summary>
        public IEnumerable<SocketOrder> GetShipNoticeOrder()
        {
            List<SocketOrder> result = new List<SocketOrder>();

            // The cut-off is 20 minutes before now: at 12:00, an order with datetime 11:39 passes
            // "s.datetime < @dt" and one at 11:41 does not.
            DateTime dtTicks = DateTime.Now.AddMinutes(-20);
            // Only two columns are selected, and dispatchUid is aliased to logisticsOrderUid so
            // the mapper can put it into that property. Other SocketOrder properties stay at their
            // mapper defaults.
            string sql = @"SELECT s.orderno,p.dispatchUid as logisticsOrderUid FROM socketOrder s LEFT JOIN productOrderStatus p ON s.orderNO = p.orderNo
                            WHERE s.state = 8 AND p.dispatchUid > 0 AND s.datetime < @dt AND (p.isShipNotice IS NULL OR p.isShipNotice <> 1)";

            try
            {
                DataTable dt;
                using (DBThreadConnection dBThread = DBConnectionFactory.Create(Databases.Main))
                {
                    dt = dBThread.GetDataTable(sql, new SQLiteParameter("@dt", dtTicks));
                }
                // No null-conditional is used, so a null from ToObjects would throw. The catch
                // then returns the empty list.
                result = dt.ToObjects<SocketOrder>().ToList();
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("查询是否需要提醒配送网单失败：" + ex.ToString());
            }
            return result;

        }

        /// <summary>
        /// Sets isShipNotice to 1 so the order drops out of GetShipNoticeOrder. It then shows up in
        /// GetDispatchPlatformNotReceiveOrderNos until DispatchPlatformReceive is called.
        /// </summary>
        public bool CompleteShipNotice(string orderNo)
        {
            bool result = false;

            string sql = "UPDATE productOrderStatus SET isShipNotice = 1 WHERE orderNo = @orderNo";
            try
            {
                using (DBThreadConnection sqlHelper = DBConnectionFactory.Create(Databases.Main))
                {
                    result = sqlHelper.ExecuteNonQuery(sql,
                                                  new SQLiteParameter("@orderNo", orderNo)) > 0;
                }
            }
            catch (SQLiteException e)
            {
                LoggerFactory.GetLogger().ErrorAsync("完成配送提醒状态失败：" + e);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Marks both the ship notice and the dispatch platform receipt. This takes the order out
        /// of GetShipNoticeOrder and GetDispatchPlatformNotReceiveOrderNos in one statement.
        /// </summary>
        public bool DispatchPlatformReceive(string orderNo)
        {
            bool result = false;

            // isShipNotice is set here too, so an order whose receipt is recorded before
            // CompleteShipNotice runs is not picked up again by GetShipNoticeOrder.
            string sql = "UPDATE productOrderStatus SET isShipNotice = 1, isDispatchPlatformReceive = 1 WHERE orderNo = @orderNo";
            try
            {
                using (DBThreadConnection sqlHelper = DBConnectionFactory.Create(Databases.Main))
                {
                    result = sqlHelper.ExecuteNonQuery(sql,
                                                  new SQLiteParameter("@orderNo", orderNo)) > 0;
                }
            }
            catch (SQLiteException e)
            {
                LoggerFactory.GetLogger().ErrorAsync("修改配送平台接单状态失败：" + e);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Returns order numbers that have had a ship notice but no recorded platform receipt.
        /// </summary>
        public IEnumerable<string> GetDispatchPlatformNotReceiveOrderNos()
        {
            List<string> list = new List<string>();
            // The NULL test is spelled out because "isDispatchPlatformReceive <> 1" alone would
            // skip rows where the column was never written.
            string sql = "SELECT * FROM productOrderStatus WHERE isShipNotice = 1 AND  (isDispatchPlatformReceive IS NULL OR isDispatchPlatformReceive <> 1)";
            try
            {
                DataTable dt;
                using (DBThreadConnection dBThread = DBConnectionFactory.Create(Databases.Main))
                {
                    dt = dBThread.GetDataTable(sql);
                }
                list = dt.ToObjects<ProductOrderStatus>().Select(T => T.OrderNo).ToList();
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取配送平台未接单网单号失败：" + ex.ToString());
            }
            return list;
        }

        /// <summary>
        /// Stores the lineUp text for one order; GetProductOrderStatusByProductOrderNo reads it
        /// back. SQLite errors return false, and other errors are logged and rethrown.
        /// </summary>
        public bool UpdateLineUp(string orderNo, string lineUp)
        {
            bool result = false;

            string sql = "UPDATE productOrderStatus SET lineUp = @lineUp WHERE orderNo = @orderNo";
            try
            {
                using (DBThreadConnection sqlHelper = DBConnectionFactory.Create(Databases.Main))
                {
                    result = sqlHelper.ExecuteNonQuery(sql,
                                                  new SQLiteParameter("@lineUp", lineUp),
                                                  new SQLiteParameter("@orderNo", orderNo)) > 0;
                }
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("修改牌号信息失败", ex);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Loads extension rows for a set of order ids in one query. Ids are longs, so they are
        /// written straight into the IN list.
        /// </summary>
        public IEnumerable<ProductOrderExt> GetProductOrderExtByOrderUids(IEnumerable<long> orderUids)
        {
            List<ProductOrderExt> list = new List<ProductOrderExt>();
            // For ids {11, 12}, the clause is "orderId IN (11,12)". A null sequence makes
            // string.Join throw here, before the try, so the exception is not logged by this
            // method.
            string sql = "SELECT * FROM productOrderExt WHERE orderId IN (" + string.Join(",", orderUids) + ")";
            try
            {
                DataTable dt;
                using (DBThreadConnection dBThread = DBConnectionFactory.Create(Databases.Main))
                {
                    dt = dBThread.GetDataTable(sql);
                }
                list = dt.ToObjects<ProductOrderExt>().ToList();
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取ProductOrderExtByOrderUids失败：" + ex.ToString());
            }
            return list;
        }

        /// <summary>
        /// Deletes extension rows for socket orders dated before today whose state is 3 or 4, using
        /// the same date cut-off as DeleteSocketOrderAdditionalInfoDayAgo.
        /// </summary>
        public bool DeleteProductOrderExtDayAgo()
        {
            bool result = false;
            try
            {
                // This subquery matches on socketOrder id, because extension rows reference orders
                // by orderId rather than by order number.
                string sql = @"DELETE FROM ProductOrderExt 
                                WHERE orderId IN (SELECT id FROM socketOrder WHERE Datetime < @dt AND (state = 3 OR state = 4))";
                SQLiteParameter[] pars ={
                            new SQLiteParameter("@dt", DateTime.Today)
                        };

                using (DBThreadConnection sqlHelper = DBConnectionFactory.Create(Databases.Main))
                {
                    result = sqlHelper.ExecuteNonQuery(sql, pars) > 0;
                }
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("删除非本日网单状态子表出错！", ex);
            }
            return result;
        }

        /// <summary>
        /// Returns the extra-fee rows of one product order, each built through
        /// ProductOrderExtraFee.Create. A null from ToObjects makes the result null, while a thrown
        /// error leaves the empty list.
        /// </summary>
        public List<ProductOrderExtraFee> GetProductorderExtraFee(long productOrderId)
        {
            List<ProductOrderExtraFee> list = new List<ProductOrderExtraFee>();
            var sql = SqlStatements.Select("*")
                .From("productOrderExtraFee")
                .Where("productOrderId = @productOrderId");
            try
            {
                DataTable dt;
                using (DBThreadConnection dBThread = DBConnectionFactory.Create(Databases.Main))
                {
                    dt = dBThread.GetDataTable(sql, new SQLiteParameter("@productOrderId", productOrderId));
                    list = dt.ToObjects<ProductOrderExtraFee>(row => ProductOrderExtraFee.Create(row))?.ToList();
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取ProductorderExtraFee列表失败！", ex);
            }
            return list;
        }
    }
}
