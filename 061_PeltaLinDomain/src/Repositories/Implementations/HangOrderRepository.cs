/*
 * Stores hang orders and their items as rows of hangOrder and hangOrderItem in the Pos database,
 * using parameterized SQLite commands. Several rows that share one markNo are read back as a
 * single merged order. Single statements open a connection through DBConnectionFactory.Create,
 * while multi-statement writes share one unit of work from CreateUintOfWork that ends with
 * SaveChanges. dbReader turns rows into HangOrder objects, and the two GetParameters overloads
 * build the named parameters for the INSERT statements. Backup copies orders and their items as
 * JSON into hangOrderBackup with flag 0; CompleteBackup and DeleteBackup move the flag to 1 or -1,
 * DeleteExpiredBackupData purges old flagged rows, and RecoverFromBackup feeds flag-0 rows back
 * through the bulk AddHangOrder.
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

namespace PeltaLin.Domain.Repositories.Implementations
{
    using System.Data.Common;

    /// <summary>
    /// The class has no fields, so each call opens and disposes its own connection or unit of work,
    /// and no state carries over between calls.
    /// </summary>
    public class HangOrderRepository : IHangOrderRepository
    {
        /// <summary>
        /// Makes both tables hold exactly the given sets. Each order and item is written, then
        /// every hangOrder row whose uId is not among orders and every hangOrderItem row whose uId
        /// is not among orderItems is deleted. For example, with orders 1, 2 and 3 stored and
        /// orders 2 and 4 passed, 2 is rewritten, 4 is added, and 1 and 3 are removed. Both
        /// sequences are enumerated more than once, so they must yield the same elements each time.
        /// </summary>
        public void AddHangOrder(IEnumerable<HangOrder> orders, IEnumerable<HangOrderItem> orderItems)
        {
            try
            {
                // "replace into" deletes any row with a matching key and inserts the new one, so
                // every column, including type and ticketReferFrom, is listed and written for
                // every order here.
                var sql = @"replace into hangOrder (uId, cashierUId, discount, datetime, customerNumber, customer, areaUId, areaJson, tableUId, tableJson, markNo, peopleQty, totalAmount, remark, sent, flag, payFlag, edition, byName, cid, webOrderUId, data,saleGuiderList,paymentInfo,appointmentTicketUId,deposit,AppointmentUid,pickupStoreName,pickerTel,pickerName,selfServiceOrderId,type,ticketReferFrom)VALUES (@uId, @cashierUId, @discount, @datetime, @customerNumber, @customer, @areaUId, @areaJson, @tableUId, @tableJson, @markNo, @peopleQty, @totalAmount, @remark, @sent, @flag, @payFlag, @edition, @byName, @cid, @webOrderUId, @data,@saleGuiderList,@paymentInfo,@appointmentTicketUId,@deposit,@AppointmentUid,@pickupStoreName,@pickerTel,@pickerName,@selfServiceOrderId,@type,@ticketReferFrom)";
                // This column list covers the same columns as AddHangOrderItems, so batchCosts,
                // productPacking, discountTypes, PromotionalMoney and the others are written back
                // by the replace.
                var sqlItem = @"replace into hangOrderItem (uId, hangOrderUId, manualDiscount, productUId, currPrice, quantity, remarks, tags, barcode, sort, groupUId, flag, servingTime,saleGuiderList,DisableMergeAndSplit,GroupBatchUId,PromotionalPrice,servingStartTime, batchAddUid, package,TicketItemNextConsumptionReminder,batchCosts,productPacking,buyPassProductAvailableTimes,discountTypes,strTagWeighLogSns,PromotionalMoney)VALUES (@uId, @hangOrderUId, @manualDiscount, @productUId, @currPrice, @quantity, @remarks, @tags, @barcode, @sort, @groupUId, @flag, @servingTime,@saleGuiderList,@DisableMergeAndSplit,@GroupBatchUId,@PromotionalPrice,@servingStartTime, @batchAddUid, @package,@TicketItemNextConsumptionReminder,@batchCosts,@productPacking,@buyPassProductAvailableTimes,@discountTypes,@strTagWeighLogSns,@PromotionalMoney)";
                // The id lists are built from long values and placed straight into the SQL text.
                // Ids 2 and 4 give "DELETE FROM hangOrder WHERE uId not in(2,4)".
                var usrIds = string.Join(",", orders.Select(o => o.UId.ToString()).ToArray());
                var clearSql = string.Format( "DELETE FROM hangOrder WHERE uId not in({0})", usrIds);
                var idItemsIds = string.Join(",", orderItems.Select(o => o.UId.ToString()).ToArray());
                var clearItemSql = string.Format("DELETE FROM hangOrderItem WHERE uId not in({0})", idItemsIds);
                // One unit of work carries the order writes, the item writes and both clean-up
                // deletes, and it ends in SaveChanges.
                using (var uow = DBConnectionFactory.CreateUintOfWork(Databases.Pos))
                {
                    foreach (var order in orders)
                    {
                        // webOrderUId is bound from WebOrderNO, and dbReader reads it back into
                        // that property. A null saleGuiderList or ticketReferFrom is serialized as
                        // an empty list or a default TicketReferFrom, so those columns get JSON
                        // text rather than null.
                        uow.ExecuteCommand(sql, new SQLiteParameter("@uId", order.UId), new SQLiteParameter("@cashierUId", order.CashierUId)
                            , new SQLiteParameter("@discount", order.Discount), new SQLiteParameter("@datetime", order.Datetime), new SQLiteParameter("@customerNumber", order.CustomerNumber)
                            , new SQLiteParameter("@customer", order.Customer), new SQLiteParameter("@areaUId", order.AreaUId), new SQLiteParameter("@areaJson", order.AreaJson)
                            , new SQLiteParameter("@tableUId", order.TableUId), new SQLiteParameter("@tableJson", order.TableJson), new SQLiteParameter("@markNo", order.MarkNo)
                            , new SQLiteParameter("@peopleQty", order.PeopleQty), new SQLiteParameter("@totalAmount", order.TotalAmount), new SQLiteParameter("@remark", order.Remark)
                            , new SQLiteParameter("@sent", order.Sent), new SQLiteParameter("@flag", order.Flag), new SQLiteParameter("@payFlag", order.PayFlag), new SQLiteParameter("@edition", order.Edition),
                            new SQLiteParameter("@byName", order.ByName), new SQLiteParameter("@cid", order.CID), new SQLiteParameter("@webOrderUId", order.WebOrderNO), new SQLiteParameter("@data", order.Data)
                            , new SQLiteParameter("@paymentInfo", order.PaymentInfo), new SQLiteParameter("@saleGuiderList", (order.saleGuiderList ?? new List<SaleGuider>()).ToJson()), 
                            new SQLiteParameter("@appointmentTicketUId", order.AppointmentTicketUId),
                            new SQLiteParameter("@AppointmentUid", order.AppointmentUid), 
                            new SQLiteParameter("@pickupStoreName", order.pickupStoreName),
                            new SQLiteParameter("@pickerTel", order.pickerTel),
                            new SQLiteParameter("@pickerName", order.pickerName),
                            new SQLiteParameter("@deposit", order.Deposit) ,
                            new SQLiteParameter("@selfServiceOrderId", order.SelfServiceOrderId),
                            new SQLiteParameter("@type", (int)order.HangOrderType),
                            new SQLiteParameter("@ticketReferFrom", (order.ticketReferFrom ?? new TicketReferFrom()).ToJson())
                            );
                    }

                    // Items are written separately from the order loop and are tied to orders only
                    // through the HangOrderUId each one carries.
                    foreach (var orderItem in orderItems)
                    {
                        uow.ExecuteCommand(sqlItem, 
                            new SQLiteParameter("@uId", orderItem.UId), 
                               new SQLiteParameter("@hangOrderUId", orderItem.HangOrderUId), 
                               new SQLiteParameter("@manualDiscount", orderItem.ManualDiscount), 
                               new SQLiteParameter("@productUId", orderItem.ProductUId),
                               new SQLiteParameter("@currPrice", orderItem.CurrPrice), 
                               new SQLiteParameter("@quantity", orderItem.Quantity), 
                               new SQLiteParameter("@remarks", orderItem.Remarks),
                               new SQLiteParameter("@tags", orderItem.Tags), 
                               new SQLiteParameter("@barcode", orderItem.Barcode), 
                               new SQLiteParameter("@sort", orderItem.Sort), 
                               new SQLiteParameter("@saleGuiderList",JsonHelper.ToJson(orderItem.GuiderList)),
                               new SQLiteParameter("@groupUId", orderItem.GroupUId), 
                               new SQLiteParameter("@flag", orderItem.Flag), 
                               new SQLiteParameter("@servingTime", orderItem.ServingTime), 
                               new SQLiteParameter("@DisableMergeAndSplit", orderItem.DisableMergeAndSplit),
                                new SQLiteParameter("@GroupBatchUId", orderItem.GroupBatchUId), 
                                new SQLiteParameter("@PromotionalPrice", orderItem.PromotionalPrice),
                               new SQLiteParameter("@servingStartTime", orderItem.ServingStartTime),
                               new SQLiteParameter("@batchAddUid", orderItem.BatchAddUid),
                               new SQLiteParameter("@package",orderItem.Package),
                               new SQLiteParameter("@TicketItemNextConsumptionReminder", orderItem.TicketItemNextConsumptionReminder.ToJson()),
                               new SQLiteParameter("@batchCosts", orderItem.BatchCosts),
                               new SQLiteParameter("@productPacking", orderItem.ProductPacking),
                               new SQLiteParameter("@buyPassProductAvailableTimes", orderItem.buyPassProductAvailableTimes),
                               new SQLiteParameter("@discountTypes", orderItem.DiscountTypes),
                               new SQLiteParameter("@strTagWeighLogSns", orderItem.StrTagWeighLogSns),
                               new SQLiteParameter("@PromotionalMoney", orderItem.PromotionalMoney)
                            );
                    }
                    // The clean-up runs after all writes and uses the id lists built before the
                    // unit of work opened.
                    uow.ExecuteCommand(clearSql);
                    uow.ExecuteCommand(clearItemSql);
                    // The SaveChanges result is not returned, so failures reach callers only as
                    // exceptions.
                    uow.SaveChanges();
                }
            }
            catch (Exception ex)
            {
                // Unlike the other methods here, this one logs and then rethrows, so a caller such
                // as RecoverFromBackup sees the failure in its own catch.
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
        }

        /// <summary>
        /// Inserts one order with a plain INSERT, so the statement fails if the key already exists.
        /// That failure, like any other exception, is logged and reported as false. Items are added
        /// separately through AddHangOrderItems.
        /// </summary>
        public bool AddHangOrder(HangOrder order)
        {
            var result = false;
            try
            {
                var sql = @"INSERT INTO hangOrder (uId, cashierUId, discount, datetime, customerNumber, customer, areaUId, areaJson, tableUId, tableJson, markNo, peopleQty, totalAmount, remark, sent, flag, payFlag, edition, byName, cid, webOrderUId, data,saleGuiderList,paymentInfo,appointmentTicketUId,deposit,AppointmentUid,pickupStoreName,pickerTel,pickerName,selfServiceOrderId,type,ticketReferFrom )VALUES (@uId, @cashierUId, @discount, @datetime, @customerNumber, @customer, @areaUId, @areaJson, @tableUId, @tableJson, @markNo, @peopleQty, @totalAmount, @remark, @sent, @flag, @payFlag, @edition, @byName, @cid, @webOrderUId, @data,@saleGuiderList,@paymentInfo,@appointmentTicketUId,@deposit,@AppointmentUid,@pickupStoreName,@pickerTel,@pickerName,@selfServiceOrderId,@type,@ticketReferFrom  )";
                using (var puow = DBConnectionFactory.Create(Databases.Pos))
                {
                    // True when SQLite reports at least one affected row.
                    result = puow.ExecuteNonQuery(sql, GetParameters(order)) > 0;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("AddHangOrder 异常", ex);
            }
           
            return result;
        }
        /// <summary>
        /// Inserts every item in one unit of work and returns what SaveChanges reports. An empty
        /// sequence runs no insert command, and any exception is logged and gives false.
        /// </summary>
        public bool AddHangOrderItems(IEnumerable<HangOrderItem> orderItems)
        {
            var result = false;
            try
            {
                // The placeholders match the parameter names built by
                // GetParameters(HangOrderItem), so a column added here needs an entry there too.
                var sqlItem = @"INSERT INTO hangOrderItem (uId, hangOrderUId, manualDiscount, productUId, currPrice, quantity, remarks, tags, barcode, sort, groupUId, flag, servingTime,saleGuiderList,DisableMergeAndSplit,Package,GroupBatchUId,PromotionalPrice,TicketItemNextConsumptionReminder,servingStartTime, batchAddUid, batchCosts,productPacking,buyPassProductAvailableTimes,discountTypes,strTagWeighLogSns,PromotionalMoney )VALUES (@uId, @hangOrderUId, @manualDiscount, @productUId, @currPrice, @quantity, @remarks, @tags, @barcode, @sort, @groupUId, @flag, @servingTime,@saleGuiderList,@DisableMergeAndSplit,@Package,@GroupBatchUId,@PromotionalPrice,@TicketItemNextConsumptionReminder,@servingStartTime, @batchAddUid, @batchCosts,@productPacking,@buyPassProductAvailableTimes,@discountTypes,@strTagWeighLogSns,@PromotionalMoney )";
                using (var uow = DBConnectionFactory.CreateUintOfWork(Databases.Pos))
                {
                    foreach (var orderItem in orderItems)
                    {
                        uow.ExecuteCommand(sqlItem, GetParameters(orderItem));
                    }
                    result = uow.SaveChanges();
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("AddHangOrderItems 异常", ex);
            }
            return result;
        }

        /// <summary>
        /// Rewrites only the promotional price, promotional money, current price and discount types
        /// of each item, matched by uid. Other columns stay as they are, and an item with no
        /// matching row changes nothing without raising an error.
        /// </summary>
        public bool UpdateHangOrderItemPrice(IEnumerable<HangOrderItem> orderItems)
        {
            var result = false;
            var sqlItem = @"UPDATE hangOrderItem SET promotionalPrice = @promotionalPrice, promotionalMoney = @promotionalMoney, currPrice = @currPrice, discountTypes = @discountTypes WHERE uid = @uid";
            try
            {
                using (var uow = DBConnectionFactory.CreateUintOfWork(Databases.Pos))
                {
                    foreach (var orderItem in orderItems)
                    {
                        uow.ExecuteCommand(sqlItem, new SQLiteParameter("@promotionalPrice", orderItem.PromotionalPrice), new SQLiteParameter("@promotionalMoney", orderItem.PromotionalMoney), new SQLiteParameter("@currPrice", orderItem.CurrPrice), new SQLiteParameter("@discountTypes", orderItem.DiscountTypes), new SQLiteParameter("@uid", orderItem.UId));
                    }
                    result = uow.SaveChanges();
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("UpdateHangOrderItemPrice 异常", ex);
            }
            return result;
        }

        public bool UpdateHangOrderData(IEnumerable<HangOrder> hangOrders)
        {
            var result = false;
            // A null or empty sequence returns false before any database work. Count() enumerates
            // the sequence here, and the loop below enumerates it again.
            if (hangOrders == null || hangOrders.Count() == 0) return result;
            var update = @"UPDATE hangOrder SET data=@data WHERE uId=@uId";
            try
            {
                using (var uow = DBConnectionFactory.CreateUintOfWork(Databases.Pos))
                {
                    foreach (var order in hangOrders)
                    {
                        // Only the data column changes; each order is matched by its uId.
                        uow.ExecuteCommand(update, new SQLiteParameter("@data", order.Data), new SQLiteParameter("@uId", order.UId));
                    }
                    result = uow.SaveChanges();
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("UpdateHangOrderData 异常", ex);
            }
            return result;
        }

        //切换桌台时检查目标桌台是否存在挂单  如果有按预约处理
        public bool IsExistHangOrderByAppointment(long? appointmentTicketUid)
        {
            // A missing ticket id counts as no match, and no query is run.
            if (!appointmentTicketUid.HasValue)
                return false;

            var sql = @"SELECT * FROM hangOrder WHERE appointmentTicketUid=@appointmentTicketUid";
            try
            {
                DataTable dt;
                using (var puow = DBConnectionFactory.Create(Databases.Pos))
                {
                    dt = puow.GetDataTable(sql, new SQLiteParameter("@appointmentTicketUid", appointmentTicketUid));
                }
                // Any matching row counts, so several orders with the same appointment ticket
                // still give true. An exception also ends in false, which callers cannot tell
                // apart from "no match".
                if (dt != null && dt.Rows.Count > 0)
                    return true;
                return false;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取hangOrder时出错：" + ex.ToString());
            }
            return false;
        }
        
        //是否已存在此预约的挂单
        public bool IsExistHangOrderByAppointmentUid(long? appointmentUid)
        {
            // Same check as the appointment-ticket variant above, but against the AppointmentUid
            // column.
            if (!appointmentUid.HasValue)
                return false;

            var sql = @"SELECT * FROM hangOrder WHERE AppointmentUid=@appointmentUid";
            try
            {
                DataTable dt;
                using (var puow = DBConnectionFactory.Create(Databases.Pos))
                {
                    dt = puow.GetDataTable(sql, new SQLiteParameter("@appointmentUid", appointmentUid));
                }
                if (dt != null && dt.Rows.Count > 0)
                    return true;
                return false;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取hangOrder时出错：" + ex.ToString());
            }
            return false;
        }
        //条码预约时，根据AppointmentUid获取挂单关联的餐台
        public string GetHangOrderTableNameByAppointmentUid(long appointmentUid)
        {
            // The name stays empty unless exactly one order has this appointment and its first
            // table id matches a restaurantTable row.
            var tableName = "";
            if (appointmentUid == 0)
                return tableName;

            var sql = @"SELECT * FROM hangOrder WHERE AppointmentUid=@appointmentUid";
            try
            {
                using (var puow = DBConnectionFactory.Create(Databases.Pos))
                {
                    var dt = puow.GetDataTable(sql, new SQLiteParameter("@AppointmentUid", appointmentUid));
                    // Zero matching orders and several matching orders both leave the name empty.
                    if (dt != null && dt.Rows.Count == 1)
                    {
                        //先找到此单
                        var hangOrderTableUid = dt.Rows[0]["tableUId"]?.ToString();
                        //根据餐台UId查找对应的餐台名称
                        var list = hangOrderTableUid?.Split(';');
                        if (list != null && (list.Count() > 0))
                        {
                            // Only the first ';'-separated id is used: a tableUId of "12;15;"
                            // looks up table 12. An empty tableUId splits into one empty segment,
                            // Convert.ToInt64 then throws, and the catch returns the empty name.
                            var tableUid = Convert.ToInt64(list[0]);
                            sql = @"SELECT name FROM restaurantTable WHERE uId=@uId";
                            // The second query runs on the same connection as the first.
                            var dt2 = puow.GetDataTable(sql, new SQLiteParameter("@uId", tableUid));
                            if (dt2 != null && dt2.Rows.Count > 0)
                                tableName = dt2.Rows[0]["name"]?.ToString();
                        }
                    }
                };
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取GetHangOrderTableNameByAppointmentUid时出错：" + ex.ToString());
            }
            return tableName;
        }
        
        //修改人数
        public bool UpdateHangOrderPeopleQty(long tableUId, int peopleQty)
        {
            // A table id of 0 returns false without touching the database.
            if (tableUId == 0)
                return false;

            // LIKE matches the id as a whole ';'-separated segment, so 12 does not match 112 or
            // 120. Rows come newest first, so the newest order gets the head count.
            var sql = @"SELECT * FROM hangOrder WHERE ';'||tableUId||';' like '%;'||@tableUId||';%' order by datetime desc";
            var result = false;
            try
            {
                using (var puow = DBConnectionFactory.Create(Databases.Pos))
                {
                    using (var dt = puow.GetDataTable(sql, new SQLiteParameter("@tableUId", tableUId)))
                    {
                        // A null table is reported as success.
                        if (dt == null)
                        {
                            result = true;
                        }
                        else if (dt.Rows.Count == 1)
                        {
                            // With exactly one order, the result reflects whether that row was
                            // updated.
                            var count = puow.ExecuteNonQuery(@"UPDATE hangOrder SET peopleQty=@peopleQty WHERE uId=@uId", new SQLiteParameter("@peopleQty", peopleQty), new SQLiteParameter("@uId", dt.Rows[0]["uId"].ToString()));
                            result = count > 0;
                        }
                        else
                        {
                            // Zero rows also land in this branch: the loop does nothing and the
                            // result is true. With orders A and B in that row order and peopleQty
                            // 6, A ends with 6 and B with 0. Summing over the table then gives 6,
                            // and the max() in the merged reads also gives 6.
                            var peopleCount = peopleQty;
                            for (int i = 0; i < dt.Rows.Count; i++)
                            {
                                //只记第一个桌
                                if (i > 0)
                                {
                                    peopleCount = 0;
                                }
                                var affectRowCount = puow.ExecuteNonQuery(@"UPDATE hangOrder SET peopleQty=@peopleQty WHERE uId=@uId",
                                    new SQLiteParameter("@peopleQty", peopleCount), new SQLiteParameter("@uId", dt.Rows[i]["uId"].ToString()));
                            }
                            // The per-row update counts are not checked, so this branch reports
                            // true even if a row was not updated.
                            result = true;;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                result = false;
                LoggerFactory.GetLogger().ErrorAsync("修改hangOrder人数时出错："+ ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// 更新扩展字段
        /// </summary>
        /// <param name="uId"></param>
        /// <param name="extraData"></param>
        /// <returns></returns>
        public bool UpdateHangOrderExtraData(long uId, string extraData)
        {
            bool result = false;
            // Updates the same column as UpdateHangOrderData but for a single order. It returns
            // true only when a row with that uId exists and was updated.
            var sql = @"UPDATE hangOrder SET data=@data WHERE uId=@uId";
            try
            {
                using (var puow = DBConnectionFactory.Create(Databases.Pos))
                {
                    var affectRowCount = puow.ExecuteNonQuery(sql,
                        new SQLiteParameter("@uId", uId),
                        new SQLiteParameter("@data", extraData)
                        );
                    result = affectRowCount > 0;
                }
                return result;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("修改hangOrder扩展信息时出错：" + ex.ToString());
            }
            return false;
        }
  
        /// <summary>
        /// Matches orders whose tableUId is exactly the given table number followed by ';', so only
        /// orders on that single table are found. An order stored as "12;15;" is not found for
        /// "12". markNO is 0 unless a match is found; it is then the mark number of the first group
        /// returned.
        /// </summary>
        public bool IsExistsHangOrderInTable(string tabletNO, out long markNO)
        {

            markNO = 0;
            var hangOrders = new List<HangOrder>();
            // GROUP BY markNO reduces the matches to one row per mark number.
            var sql = @"SELECT * FROM hangOrder WHERE tableUId = @tableUId||';' GROUP BY markNO";
            try
            {
                using (var puow = DBConnectionFactory.Create(Databases.Pos))
                {
                    var dt = puow.GetDataTable(sql, new SQLiteParameter("@tableUId", tabletNO));
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        hangOrders = dt.ToObjects(o => dbReader(o)).ToList();
                        markNO = hangOrders?.FirstOrDefault()?.MarkNo ?? 0;
                        return true;
                    }
                    return false;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }
            return false;
        }

        /// <summary>
        /// True when any row with this mark number has flag 5. Errors also give false.
        /// </summary>
        public bool IsPrepareHangOrder(long markNO)
        {
            var sql = "SELECT 1 FROM hangOrder WHERE markNO = @markNO AND flag = 5";
            try
            {
                using (var puow = DBConnectionFactory.Create(Databases.Pos))
                {
                    var dt = puow.GetDataTable(sql, new SQLiteParameter("@markNO", markNO));
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        return true;
                    }
                    return false;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }
            return false;
        }

        /// <summary>
        /// Reads every row that shares the mark number as one merged order: earliest datetime,
        /// largest customerNumber, peopleQty and byName, summed totalAmount and comma-joined
        /// remarks. Two rows with totals 30 and 20 and remarks "a" and "b" come back as totalAmount
        /// 50 and remark "a,b". Other columns, uid among them, are SQLite bare columns taken from
        /// one row of the group.
        /// </summary>
        public HangOrder GetHangOrderByMarkNO(long markNO)
        {
            var hangOrder = new HangOrder();
            // The query selects every column dbReader reads, with each aggregate aliased back to
            // its column name. A field added to dbReader needs its column here and in
            // GetAllHangOrders; otherwise the indexer throws and this call returns the empty
            // order.
            var sql = @"SELECT uid, cashierUId, discount, min(datetime) as datetime, max(customerNumber) as customerNumber, customer, areaUId, areaJson, tableUId, tableJson, markNO, max(peopleQty) as peopleQty, sum(totalAmount) as totalAmount, group_concat(remark) remark, sent, flag, payFlag, edition, max(byName) byName, cid, webOrderUId, data,saleGuiderList,paymentInfo,appointmentTicketUId,deposit,AppointmentUid,pickerTel,pickerName,pickupStoreName FROM hangOrder WHERE markNo = @MarkNO GROUP BY markNo";
            try
            {
                using (var puow = DBConnectionFactory.Create(Databases.Pos))
                {
                    var dt = puow.GetDataTable(sql, new SQLiteParameter("@MarkNO", markNO));
                    // dt is null-checked with ?., so a missing table leaves result null.
                    var result = dt?.FirstOrDefault(o => dbReader(o));
                    // No row, or a row with UId 0, keeps the empty HangOrder, so callers never get
                    // null from this method.
                    if (result != null && result.UId != 0)
                        hangOrder = result;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }
            return hangOrder;
        }

        /// <summary>
        /// Uses the same aggregates as GetHangOrderByMarkNO. An empty table or an error gives an
        /// empty list, never null.
        /// </summary>
        public List<HangOrder> GetAllHangOrders()
        {
            var hangOrders = new List<HangOrder>();
            // Rows are merged per mark number, giving one merged row for each parked order.
            var sql = @"SELECT uid, cashierUId, discount, min(datetime) as datetime, max(customerNumber) as customerNumber, customer, areaUId, areaJson, tableUId, tableJson, markNO, max(peopleQty) as peopleQty, sum(totalAmount) as totalAmount, group_concat(remark) remark, sent, flag, payFlag, edition, max(byName) byName, cid, webOrderUId, data,saleGuiderList,paymentInfo,appointmentTicketUId,deposit,AppointmentUid,pickerTel,pickerName,pickupStoreName FROM hangOrder GROUP BY markNo";
            try
            {
                using (var puow = DBConnectionFactory.Create(Databases.Pos))
                {
                    var dt = puow.GetDataTable(sql);
                    // A null table or an empty result leaves the initial empty list in place.
                    var result = dt?.ToObjects(o => dbReader(o));
                    if (result != null && result.Any())
                        hangOrders = result;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }
            return hangOrders;
        }

        /// <summary>
        /// Returns the uid of every row without merging by mark number, so each row that shares a
        /// mark number contributes its own uid. On error the empty list is returned.
        /// </summary>
        public IEnumerable<long> GetAllHangOrderUids()
        {
            IEnumerable<long> hangOrders = new List<long>();
            var sql = @"SELECT uid FROM hangOrder";
            try
            {
                using (var puow = DBConnectionFactory.Create(Databases.Pos))
                {
                    var dt = puow.GetDataTable(sql);
                    // Each uid is read as a long from its row through GetValue.
                    hangOrders = dt.ToObjects(row => row.GetValue<long>("uid")).ToList();
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }
            return hangOrders;
        }

        /// <summary>
        /// Unlike GetAllHangOrders, this maps each row separately with all its columns, so rows
        /// that share a mark number come back as separate orders.
        /// </summary>
        public List<HangOrder> GetAllHangOrdersForAppointment()
        {
            var hangOrders = new List<HangOrder>();
            var sql = @"SELECT * FROM hangOrder";
            try
            {
                using (var puow = DBConnectionFactory.Create(Databases.Pos))
                {
                    var dt = puow.GetDataTable(sql);
                    var result = dt?.ToObjects(o => dbReader(o));
                    if (result != null && result.Any())
                        hangOrders = result;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }
            return hangOrders;
        }

        /// <summary>
        /// Returns the individual rows behind GetHangOrderByMarkNO's merged view, one HangOrder per
        /// row. Errors leave the empty list.
        /// </summary>
        public List<HangOrder> GetAllHangOrdersByMarkNO(long markNO)
        {
            var hangOrders = new List<HangOrder>();
            var sql = @"SELECT * FROM hangOrder WHERE markNo = @MarkNO";
            try
            {
                using (var puow = DBConnectionFactory.Create(Databases.Pos))
                {
                    var dt = puow.GetDataTable(sql, new SQLiteParameter("@MarkNO", markNO));
                    hangOrders = dt.ToObjects(o => dbReader(o));
                }
            }
            catch (Exception exc)
            {
                LoggerFactory.GetLogger().ErrorAsync("GetAllHangOrdersByMarkNO 失败", exc);
            }
            return hangOrders;
        }

        //根据挂单UID删除挂单明细
        public bool DeleteHangOrderItemsByHangOrderUid(long hangOrderUid)
        {
            // Returns false both when an error occurs and when the order had no items to delete.
            var result = false;
            var sql = @"DELETE FROM hangOrderItem WHERE hangOrderUid=@hangOrderUid";
            try
            {
                using (var puow = DBConnectionFactory.Create(Databases.Pos))
                {
                    result = puow.ExecuteNonQuery(sql, new SQLiteParameter("@hangOrderUid", hangOrderUid)) > 0;
                    return result;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据hangOrderUid删除挂单商品时出错：" + ex.ToString());
            }
            return false;
        }


        #region 暂存单

        /// <summary>
        /// 是否存在暂存单
        /// </summary>
        /// <returns></returns>
        public bool IsExistTemporaryTicket()
        {
            // type holds the int value of HangOrderType written by GetParameters and by the bulk
            // AddHangOrder. This checks for rows where that value is 1.
            var sql = @"SELECT uid FROM hangOrder WHERE type = 1";
            try
            {
                using (var puow = DBConnectionFactory.Create(Databases.Pos))
                {
                    var dt = puow.GetDataTable(sql);
                    // A null table throws here; the exception is caught, so that case also reports
                    // false.
                    return dt.Rows.Count > 0;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取是否存在暂存单失败", ex);
            }
            return false;
        }

        /// <summary>
        /// 获取暂存单数量
        /// </summary>
        /// <returns></returns>
        public int GetTemporaryTicketCount()
        {
            // Counts rows, not mark numbers, so two type-1 rows that share a mark number count as
            // 2. Errors give 0.
            var count = 0;
            var sql = @"SELECT uid FROM hangOrder WHERE type = 1";
            try
            {
                using (var puow = DBConnectionFactory.Create(Databases.Pos))
                {
                    var dt = puow.GetDataTable(sql);
                    count = dt.Rows.Count;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取是暂存单数量失败", ex);
            }
            return count;
        }

        public List<HangOrder> GetAllTemporaryTicket()
        {
            var temporaryTicket = new List<HangOrder>();
            // The LEFT JOIN keeps orders that have no items; for them SUM is NULL, and dbReader
            // leaves ProductQty at its default. An order with items of quantity 2 and 3 gets
            // ProductQty 5. DataRow lookup falls back to a case-insensitive match, so dbReader's
            // "productQty" finds this ProductQty alias.
            var sql = @"SELECT *,SUM(i.quantity) as ProductQty FROM hangOrder h LEFT JOIN hangOrderItem i ON h.uId = i.hangOrderUId WHERE h.type = 1 GROUP BY h.uid";
            try
            {
                using (var puow = DBConnectionFactory.Create(Databases.Pos))
                {
                    var dt = puow.GetDataTable(sql);
                    temporaryTicket = dt.ToObjects(o => dbReader(o));
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取暂存单列表失败", ex);
            }
            return temporaryTicket;
        }


        #endregion
        #region 挂单备份

        /// <summary>
        /// 根据挂单UID从挂单备份表中查询备份挂单
        /// </summary>
        /// <param name="hangOrderUid"></param>
        /// <returns></returns>
        public HangOrder GetHangOrderFromBakByHangOrderUid(long hangOrderUid)
        {
            // Reads from hangOrder_bak in the Pos database, not from the hangOrderBackup table
            // that Backup writes in the backup database.
            var hangOrder = new HangOrder();
            var sql = @"SELECT * FROM hangOrder_bak WHERE uid = @uid";
            try
            {
                using (var puow = DBConnectionFactory.Create(Databases.Pos))
                {
                    var dt = puow.GetDataTable(sql, new SQLiteParameter("@uid", hangOrderUid));
                    // Whatever FirstOrDefault yields replaces the empty HangOrder, without the UId
                    // check GetHangOrderByMarkNO applies.
                    hangOrder = dt.FirstOrDefault(o => dbReader(o));
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("挂单备份表内获取挂单失败！", ex);
            }
            return hangOrder;
        }

        #region 挂单转备份私有方法
        /// <summary>
        /// Maps one row to a HangOrder and leaves a property at its default when its column is
        /// DBNull. Every column read outside the try below must exist in the row; otherwise the
        /// indexer throws ArgumentException into the caller's catch. selfServiceOrderId, type and
        /// ticketReferFrom are not read, so HangOrderType and ticketReferFrom keep their defaults
        /// on orders loaded here.
        /// </summary>
        private HangOrder dbReader(DataRow reader)
        {
            var hangOrder = new HangOrder();

            // Casts such as (long), (int) and (string) unbox, so the stored value's runtime type
            // must match exactly. The Convert calls accept any convertible value, which matters
            // for aggregates like sum(totalAmount) and max(peopleQty).
            if (DBNull.Value != reader["uId"]) hangOrder.UId = (long)reader["uId"];
            if (DBNull.Value != reader["cashierUId"]) hangOrder.CashierUId = (long)reader["cashierUId"];
            if (DBNull.Value != reader["discount"]) hangOrder.Discount = Convert.ToDecimal(reader["discount"]);
            if (DBNull.Value != reader["datetime"]) hangOrder.Datetime = Convert.ToDateTime(reader["datetime"]);
            if (DBNull.Value != reader["customerNumber"]) hangOrder.CustomerNumber = (string)reader["customerNumber"];
            if (DBNull.Value != reader["customer"]) hangOrder.Customer = (string)reader["customer"];
            if (DBNull.Value != reader["areaUId"]) hangOrder.AreaUId = (string)reader["areaUId"];
            if (DBNull.Value != reader["areaJson"]) hangOrder.AreaJson = (string)reader["areaJson"];
            if (DBNull.Value != reader["tableUId"]) hangOrder.TableUId = (string)reader["tableUId"];
            if (DBNull.Value != reader["tableJson"]) hangOrder.TableJson = (string)reader["tableJson"];
            if (DBNull.Value != reader["markNo"]) hangOrder.MarkNo = (long)reader["markNo"];
            if (DBNull.Value != reader["peopleQty"]) hangOrder.PeopleQty = Convert.ToInt32(reader["peopleQty"]);
            if (DBNull.Value != reader["totalAmount"]) hangOrder.TotalAmount = Convert.ToDecimal(reader["totalAmount"]);
            if (DBNull.Value != reader["remark"]) hangOrder.Remark = Convert.ToString(reader["remark"]);
            if (DBNull.Value != reader["sent"]) hangOrder.Sent = (int)reader["sent"];
            if (DBNull.Value != reader["flag"]) hangOrder.Flag = Convert.ToInt32(reader["flag"]);
            if (DBNull.Value != reader["payFlag"]) hangOrder.PayFlag = Convert.ToInt32(reader["payFlag"]);
            if (DBNull.Value != reader["edition"]) hangOrder.Edition = Convert.ToString(reader["edition"]);
            if (DBNull.Value != reader["byName"]) hangOrder.ByName = Convert.ToString(reader["byName"]);
            if (DBNull.Value != reader["cid"]) hangOrder.CID = Convert.ToString(reader["cid"]);
            if (DBNull.Value != reader["webOrderUId"]) hangOrder.WebOrderNO = Convert.ToString(reader["webOrderUId"]);
            if (DBNull.Value != reader["paymentInfo"]) hangOrder.PaymentInfo = reader["paymentInfo"].ToString();
            if (DBNull.Value != reader["data"]) hangOrder.Data = Convert.ToString(reader["data"]);
            // The column holds the JSON written from saleGuiderList and is parsed back into the
            // same list type.
            if (DBNull.Value != reader["saleGuiderList"]) hangOrder.saleGuiderList = reader["saleGuiderList"].ToString().ToObject<List<SaleGuider>>();
            if (DBNull.Value != reader["appointmentTicketUId"]) hangOrder.AppointmentTicketUId =(long)reader["appointmentTicketUId"];
            if (DBNull.Value != reader["AppointmentUid"]) hangOrder.AppointmentUid = (long)reader["AppointmentUid"];
            if (DBNull.Value != reader["pickupStoreName"]) hangOrder.pickupStoreName =(string)reader["pickupStoreName"]; // 自提取货商店名称
            if (DBNull.Value != reader["pickerTel"]) hangOrder.pickerTel =(string)reader["pickerTel"]; // 自提取货人手机号
            if (DBNull.Value != reader["pickerName"]) hangOrder.pickerName =(string)reader["pickerName"]; // 自提取货人姓名
            if (DBNull.Value != reader["deposit"]) hangOrder.Deposit = Convert.ToDecimal(reader["deposit"]);

            // productQty exists only in GetAllTemporaryTicket's query. Elsewhere the lookup throws
            // and the empty catch swallows it, leaving ProductQty unset.
            try
            {
                if (DBNull.Value != reader["productQty"]) hangOrder.ProductQty = Convert.ToDecimal(reader["productQty"]); 
            }
            catch
            {
            }
            return hangOrder;
        }


        /// <summary>
        /// Builds the 33 named parameters for the hangOrder INSERTs in AddHangOrder(HangOrder) and
        /// AddAndDeleteHangOrderByHangOrderUid. Names, not positions, tie each value to its
        /// placeholder, so a new column needs both a placeholder there and an entry here.
        /// </summary>
        private SQLiteParameter[] GetParameters(HangOrder hangOrder)
        {
            // Values are bound the same way as the bulk AddHangOrder's inline parameters,
            // including the empty-list and default-object fallbacks for the two JSON columns.
            var parameters = new[]{
                new SQLiteParameter("@uId", hangOrder.UId),
                new SQLiteParameter("@cashierUId", hangOrder.CashierUId),
                new SQLiteParameter("@discount", hangOrder.Discount),
                new SQLiteParameter("@datetime", hangOrder.Datetime),
                new SQLiteParameter("@customerNumber", hangOrder.CustomerNumber),
                new SQLiteParameter("@customer", hangOrder.Customer),
                new SQLiteParameter("@areaUId", hangOrder.AreaUId),
                new SQLiteParameter("@areaJson", hangOrder.AreaJson),
                new SQLiteParameter("@tableUId", hangOrder.TableUId),
                new SQLiteParameter("@tableJson", hangOrder.TableJson),
                new SQLiteParameter("@markNo", hangOrder.MarkNo),
                new SQLiteParameter("@peopleQty", hangOrder.PeopleQty),
                new SQLiteParameter("@totalAmount", hangOrder.TotalAmount),
                new SQLiteParameter("@remark", hangOrder.Remark),
                new SQLiteParameter("@sent", hangOrder.Sent),
                new SQLiteParameter("@flag", hangOrder.Flag),
                new SQLiteParameter("@payFlag", hangOrder.PayFlag),
                new SQLiteParameter("@edition", hangOrder.Edition),
                new SQLiteParameter("@byName", hangOrder.ByName),
                new SQLiteParameter("@cid", hangOrder.CID),
                new SQLiteParameter("@webOrderUId", hangOrder.WebOrderNO),
                new SQLiteParameter("@data", hangOrder.Data),
                new SQLiteParameter("@paymentInfo", hangOrder.PaymentInfo),
                new SQLiteParameter("@saleGuiderList", (hangOrder.saleGuiderList ?? new List<SaleGuider>()).ToJson()),    //预约单的导购员信息
                new SQLiteParameter("@appointmentTicketUId", hangOrder.AppointmentTicketUId),
                new SQLiteParameter("@AppointmentUid", hangOrder.AppointmentUid), //app预约
                new SQLiteParameter("@pickupStoreName", hangOrder.pickupStoreName), //自提取货商店
                new SQLiteParameter("@pickerTel", hangOrder.pickerTel), //自提取货人手机号
                new SQLiteParameter("@pickerName", hangOrder.pickerName), //自提取货人
                new SQLiteParameter("@deposit", hangOrder.Deposit), //定金
                new SQLiteParameter("@selfServiceOrderId", hangOrder.SelfServiceOrderId),//自助点餐单关联Id
                new SQLiteParameter("@type", (int)hangOrder.HangOrderType),
                new SQLiteParameter("@ticketReferFrom", (hangOrder.ticketReferFrom ?? new TicketReferFrom()).ToJson())
            };
            return parameters;
        }
        /// <summary>
        /// Builds the 27 named parameters for the hangOrderItem INSERTs in AddHangOrderItems and
        /// AddAndDeleteHangOrderByHangOrderUid. GuiderList and TicketItemNextConsumptionReminder
        /// are stored as JSON text.
        /// </summary>
        private SQLiteParameter[] GetParameters(HangOrderItem hangOrderItem)
        {
            var parameters = new[]{
                                          new SQLiteParameter("@uId", hangOrderItem.UId),
                                          new SQLiteParameter("@hangOrderUId", hangOrderItem.HangOrderUId),
                                          new SQLiteParameter("@manualDiscount", hangOrderItem.ManualDiscount),
                                          new SQLiteParameter("@productUId", hangOrderItem.ProductUId),
                                          new SQLiteParameter("@currPrice", hangOrderItem.CurrPrice),
                                          new SQLiteParameter("@quantity", hangOrderItem.Quantity),
                                          new SQLiteParameter("@remarks", hangOrderItem.Remarks),
                                          new SQLiteParameter("@tags", hangOrderItem.Tags),
                                          new SQLiteParameter("@barcode", hangOrderItem.Barcode),
                                          new SQLiteParameter("@sort", hangOrderItem.Sort),
                                          new SQLiteParameter("@saleGuiderList",JsonHelper.ToJson(hangOrderItem.GuiderList)),
                                          new SQLiteParameter("@groupUId", hangOrderItem.GroupUId),
                                          new SQLiteParameter("@flag", hangOrderItem.Flag),
                                          new SQLiteParameter("@servingTime", hangOrderItem.ServingTime),
                                          new SQLiteParameter("@DisableMergeAndSplit", hangOrderItem.DisableMergeAndSplit),
                                          new SQLiteParameter("@Package", hangOrderItem.Package),
                                          new SQLiteParameter("@GroupBatchUId", hangOrderItem.GroupBatchUId),
                                          new SQLiteParameter("@PromotionalPrice", hangOrderItem.PromotionalPrice),
                                          new SQLiteParameter("@TicketItemNextConsumptionReminder", hangOrderItem.TicketItemNextConsumptionReminder.ToJson()),
                                          new SQLiteParameter("@servingStartTime", hangOrderItem.ServingStartTime),
                                          new SQLiteParameter("@batchAddUid", hangOrderItem.BatchAddUid),
                                          new SQLiteParameter("@batchCosts", hangOrderItem.BatchCosts),
                                          new SQLiteParameter("@productPacking", hangOrderItem.ProductPacking)
                                         ,new SQLiteParameter("@buyPassProductAvailableTimes", hangOrderItem.buyPassProductAvailableTimes)
                                         ,new SQLiteParameter("@discountTypes", hangOrderItem.DiscountTypes)
                                         ,new SQLiteParameter("@strTagWeighLogSns", hangOrderItem.StrTagWeighLogSns)
                                         ,new SQLiteParameter("@PromotionalMoney", hangOrderItem.PromotionalMoney)
                                     };
            return parameters;
        }

        /// <summary>
        /// Maps rows through the generic ToObjects&lt;HangOrderItem&gt;() rather than a
        /// hand-written reader. Errors leave the empty list.
        /// </summary>
        public IEnumerable<HangOrderItem> GetHangOrderItemsByHangOrderUid(long hangOrderUId)
        {
            IEnumerable<HangOrderItem> hangOrderItems = new List<HangOrderItem>();
            var sql = @"SELECT * FROM hangOrderItem WHERE hangOrderUId = @hangOrderUId";
            try
            {
                using (var puow = DBConnectionFactory.Create(Databases.Pos))
                {
                    var dt = puow.GetDataTable(sql, new SQLiteParameter("@hangOrderUId", hangOrderUId));
                    hangOrderItems = dt.ToObjects<HangOrderItem>().ToList();
                }
            }
            catch (Exception exc)
            {
                LoggerFactory.GetLogger().ErrorAsync("GetHangOrderItemsByHangOrderUid失败", exc);
            }
            return hangOrderItems;
        }

        public IEnumerable<HangOrderItem> GetHangOrderItemsByHangOrderUids(IEnumerable<long> hangOrderUids)
        {
            IEnumerable<HangOrderItem> hangOrderItems = new List<HangOrderItem>();
            // The ids are joined into the IN list as text: ids 3 and 8 give "IN (3,8)". Every item
            // of every listed order is returned, in one query.
            var sql = string.Format( @"SELECT * FROM hangOrderItem WHERE hangOrderUId IN ({0})", string.Join(",", hangOrderUids));
            try
            {
                using (var puow = DBConnectionFactory.Create(Databases.Pos))
                {
                    var dt = puow.GetDataTable(sql);
                    hangOrderItems = dt.ToObjects<HangOrderItem>().ToList();
                }
            }
            catch (Exception exc)
            {
                LoggerFactory.GetLogger().ErrorAsync("GetHangOrderItemsByHangOrderUids失败", exc);
            }
            return hangOrderItems;
        }

        /// <summary>
        /// 根据挂单UID删除挂单
        /// </summary>
        /// <param name="hangOrderUId"></param>
        /// <returns></returns>
        public bool DeleteHangOrderByHangOrderUid(long hangOrderUId)
        {
            // Removes the order row and all its items in one unit of work; the result is what
            // SaveChanges reports.
            var result = false;
            var sql = @"DELETE FROM hangOrder WHERE uId = @hangOrderUId";
            var nsql = @"DELETE FROM hangOrderItem WHERE hangOrderUId = @hangOrderUId";
            try
            {
                using (var uow = DBConnectionFactory.CreateUintOfWork(Databases.Pos))
                {
                    uow.ExecuteCommand(sql, new SQLiteParameter("@hangOrderUId", hangOrderUId));
                    uow.ExecuteCommand(nsql, new SQLiteParameter("@hangOrderUId", hangOrderUId));
                    result = uow.SaveChanges();
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("通过hangOrderUId删除挂单失败", ex);
            }
            return result;
        }

        /// <summary>
        /// Gives the listed orders one shared mark number, after which GetHangOrderByMarkNO and
        /// GetAllHangOrders read them as a single merged order. Returns true when at least one row
        /// changed.
        /// </summary>
        public bool UpdateMarkNoByHangOrderUids(IEnumerable<long> hangOrderUids, long markNO)
        {
            var update = "UPDATE hangOrder SET markNo=@markNO WHERE uId IN (" + string.Join(",", hangOrderUids) + ")";
            try
            {
                using (var puow = DBConnectionFactory.Create(Databases.Pos))
                {
                    var result = puow.ExecuteNonQuery(update, new SQLiteParameter("@markNO", markNO)) > 0;
                    return result;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("UpdateMarkNoByHangOrderUids时出错", ex);
            }
            return false;
        }

        /// <summary>
        /// Returns null for a null or empty id list but an empty list when the query fails, which
        /// is why Backup checks for both.
        /// </summary>
        public IEnumerable<HangOrder> GetHangOrdersByUids(IEnumerable<long> hangOrderUids)
        {
            if (hangOrderUids == null || !hangOrderUids.Any()) return null;
            var hangOrders = new List<HangOrder>();
            var sql = string.Format("SELECT * FROM hangOrder WHERE uid IN ({0})", string.Join(",", hangOrderUids));
            try
            {
                using (var puow = DBConnectionFactory.Create(Databases.Pos))
                {
                    var dt = puow.GetDataTable(sql);
                    hangOrders = dt.ToObjects(o => dbReader(o));
                }
            }
            catch (Exception exc)
            {
                LoggerFactory.GetLogger().ErrorAsync("GetHangOrdersByUids 失败", exc);
            }
            return hangOrders;
        }
        #endregion 挂单转备份相关方法 END

        #region 挂单备份
        /// <summary>
        /// Snapshots the given orders into hangOrderBackup, creating the backup database first if
        /// needed. Each order gets one row holding the order and its own items as JSON, the current
        /// user's id and flag 0.
        /// </summary>
        public void Backup(IEnumerable<long> hangOrderUids)
        {
            if (hangOrderUids == null || !hangOrderUids.Any()) return;
            try
            {
                DatabaseContext.IfNotExitCreateDB(Databases.HangOrderBackup);
                var ids = string.Join(",", hangOrderUids);
                var hangOrders = GetHangOrdersByUids(hangOrderUids);
                var hangOrderItems = GetHangOrderItemsByHangOrderUids(hangOrderUids);
                // Nothing is written when no orders, or no items at all, are found for the whole
                // id list.
                if (hangOrders == null || hangOrders.Count() == 0 || hangOrderItems == null || hangOrderItems.Count() == 0)
                    return;
                // Earlier backup rows for these ids are deleted first, so backing up the same
                // order twice leaves only the newer row.
                var deleteSql = string.Format("DELETE FROM hangOrderBackup WHERE hangOrderUId IN ({0})", ids);
                var insertSql = @"INSERT INTO hangOrderBackup (userid, hangOrderUid, hangOrderContent, hangOrderItemContent, flag, hangOrderDateTime) VALUES (@userid, @hangOrderUid, @hangOrderContent, @hangOrderItemContent, @flag, @hangOrderDateTime);";
                using (var uow = DBConnectionFactory.CreateUintOfWork(Databases.HangOrderBackup))
                {
                    //先删掉没有删除成功的数据
                    try
                    {
                        uow.ExecuteCommand(deleteSql);
                        foreach (var hangOrder in hangOrders)
                        {
                            // An order with no items of its own gets no backup row.
                            var currHangOrderItems = hangOrderItems.Where(T => T.HangOrderUId == hangOrder.UId);
                            if (currHangOrderItems == null || currHangOrderItems.Count() == 0)
                                continue;
                            uow.ExecuteCommand(insertSql, new SQLiteParameter("@userid", SecurityContext.Account.UserIdInt)
                                    , new SQLiteParameter("@hangOrderUid", hangOrder.UId)
                                    , new SQLiteParameter("@hangOrderContent", hangOrder.ToJson())
                                    , new SQLiteParameter("@hangOrderItemContent", currHangOrderItems.ToJson())
                                    , new SQLiteParameter("@flag", DbType.Int32) { Value = 0 }
                                    , new SQLiteParameter("@hangOrderDateTime", hangOrder.Datetime)
                                    );
                        }
                        uow.SaveChanges();
                    }
                    catch (Exception exc)
                    {
                        // Failures are logged at info level and not rethrown, so the caller is not
                        // told the backup failed.
                        LoggerFactory.GetLogger().InfoAsync("备份挂单数据过程中出错！", exc);
                    }
                }
            }
            catch (Exception exc)
            {
                LoggerFactory.GetLogger().InfoAsync("挂单备份时出错！", exc);
            }
        }

        /// <summary>
        /// Restores the current user's flag-0 backups into the Pos tables through the bulk
        /// AddHangOrder. That call also deletes every hang order and item not among the restored
        /// ones. With no flag-0 rows, the method returns before touching the Pos database.
        /// </summary>
        public void RecoverFromBackup()
        {
            try
            {
                DatabaseContext.IfNotExitCreateDB(Databases.HangOrderBackup);
                var sql = @"SELECT * FROM hangOrderBackup WHERE userid = @userid AND flag = 0";
                IEnumerable<HangOrderBackup> backups;
                using (var puow = DBConnectionFactory.Create(Databases.HangOrderBackup))
                {
                    // Only rows for the current account are read, keyed by the same UserIdInt that
                    // Backup stores.
                    var dt = puow.GetDataTable(sql, new SQLiteParameter("@userid", SecurityContext.Account.UserIdInt));
                    backups = dt.ToObjects(o => HangOrderBackup.Create(o));
                }
                if (backups == null || backups.Count() == 0)
                    return;
                // Select is lazy, so each order's JSON is parsed again each time AddHangOrder
                // enumerates hangOrders.
                var hangOrders = backups.Select(T => JsonHelper.ToObject<HangOrder>(T.HangOrderContent));
                var hangOrderItems = new List<HangOrderItem>();
                foreach (var backup in backups)
                {
                    // Items from all backups are collected into one list, and AddHangOrder keeps
                    // only these item uIds in hangOrderItem.
                    hangOrderItems.AddRange(JsonHelper.ToObject<List<HangOrderItem>>(backup.HangOrderItemContent));
                }
                // Exceptions rethrown by AddHangOrder end in this method's catch and are logged
                // there.
                AddHangOrder(hangOrders, hangOrderItems);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("挂单恢复时出错！", ex);
            }
        }

        /// <summary>
        /// Marks backups with flag -1 instead of deleting their rows; DeleteExpiredBackupData
        /// removes them later. The affected row count is not used.
        /// </summary>
        public void DeleteBackup(IEnumerable<long> hangOrderUids)
        {
            if (hangOrderUids == null || !hangOrderUids.Any()) return;
            var sql = "UPDATE hangOrderBackup SET flag = -1 WHERE hangOrderUid IN (" + string.Join(",", hangOrderUids) + ")";
            try
            {
                using (var puow = DBConnectionFactory.Create(Databases.HangOrderBackup))
                {
                    var result = puow.ExecuteNonQuery(sql);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("删除挂单备份时出错", ex);
            }
        }

        /// <summary>
        /// Marks backups with flag 1, which also takes them out of RecoverFromBackup's flag-0
        /// query.
        /// </summary>
        public void CompleteBackup(IEnumerable<long> hangOrderUids)
        {
            if (hangOrderUids == null || !hangOrderUids.Any()) return;
            var sql = "UPDATE hangOrderBackup SET flag = 1 WHERE hangOrderUid IN (" + string.Join(",", hangOrderUids) + ")";
            try
            {
                using (var puow = DBConnectionFactory.Create(Databases.HangOrderBackup))
                {
                    var result = puow.ExecuteNonQuery(sql);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("完成挂单备份时出错", ex);
            }
        }

        /// <summary>
        /// Purges flag -1 rows whose order datetime is more than three months before today, and
        /// flag 1 rows more than one month before. DATE('now', ...) yields UTC 'YYYY-MM-DD' text,
        /// which is compared with hangOrderDateTime as stored. Rows with flag 0 are never purged
        /// here.
        /// </summary>
        public void DeleteExpiredBackupData()
        {
            var deleteHangOrderBackupFlagNegativeOne = "DELETE FROM hangOrderBackup WHERE flag = -1 AND hangOrderDateTime < DATE('now', '-3 months');";
            var deleteHangOrderBackupFlagOne = "DELETE FROM hangOrderBackup WHERE flag = 1 AND hangOrderDateTime < DATE('now', '-1 months');";
            try
            {
                DatabaseContext.IfNotExitCreateDB(Databases.HangOrderBackup);
                using (var uow = DBConnectionFactory.CreateUintOfWork(Databases.HangOrderBackup))
                {
                    try
                    {
                        // Both deletes share one unit of work, and their failure is logged at info
                        // level without rethrowing.
                        uow.ExecuteCommand(deleteHangOrderBackupFlagNegativeOne);
                        uow.ExecuteCommand(deleteHangOrderBackupFlagOne);
                        uow.SaveChanges();
                    }
                    catch (Exception exc)
                    {
                        LoggerFactory.GetLogger().InfoAsync("删除过期备份挂单数据过程中出错！", exc);
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("删除过期挂单备份时出错", ex);
            }
        }
        #endregion 挂单备份 END

        //根据挂单UID删除挂单
        public bool AddAndDeleteHangOrderByHangOrderUid(long hangOrderUId,HangOrder oldHangOrder,IEnumerable<HangOrderItem> oldHangOrderItems)
        {
            // Inserts oldHangOrder with its items, then deletes order hangOrderUId and its items,
            // all in one unit of work. The deletes run after the inserts, so hangOrderUId must
            // differ from oldHangOrder.UId, or the rows just inserted are removed too.
            var result = false;
            var sql = @"DELETE FROM hangOrder WHERE uId = @hangOrderUId";
            var nsql = @"DELETE FROM hangOrderItem WHERE hangOrderUId = @hangOrderUId";
            string sqlTobok = @"INSERT INTO hangOrder (uId, cashierUId, discount, datetime, customerNumber, customer, areaUId, areaJson, tableUId, tableJson, markNo, peopleQty, totalAmount, remark, sent, flag, payFlag, edition, byName, cid, webOrderUId, data,saleGuiderList,paymentInfo,appointmentTicketUId,deposit,AppointmentUid,pickupStoreName,pickerTel,pickerName,selfServiceOrderId,type,ticketReferFrom )VALUES (@uId, @cashierUId, @discount, @datetime, @customerNumber, @customer, @areaUId, @areaJson, @tableUId, @tableJson, @markNo, @peopleQty, @totalAmount, @remark, @sent, @flag, @payFlag, @edition, @byName, @cid, @webOrderUId, @data,@saleGuiderList,@paymentInfo,@appointmentTicketUId,@deposit,@AppointmentUid,@pickupStoreName,@pickerTel,@pickerName,@selfServiceOrderId,@type,@ticketReferFrom  )";
            string sqlItemToook = @"INSERT INTO hangOrderItem (uId, hangOrderUId, manualDiscount, productUId, currPrice, quantity, remarks, tags, barcode, sort, groupUId, flag, servingTime,saleGuiderList,DisableMergeAndSplit,Package,GroupBatchUId,PromotionalPrice,TicketItemNextConsumptionReminder,servingStartTime, batchAddUid, batchCosts,productPacking,buyPassProductAvailableTimes,discountTypes,strTagWeighLogSns,PromotionalMoney )VALUES (@uId, @hangOrderUId, @manualDiscount, @productUId, @currPrice, @quantity, @remarks, @tags, @barcode, @sort, @groupUId, @flag, @servingTime,@saleGuiderList,@DisableMergeAndSplit,@Package,@GroupBatchUId,@PromotionalPrice,@TicketItemNextConsumptionReminder,@servingStartTime, @batchAddUid, @batchCosts,@productPacking,@buyPassProductAvailableTimes,@discountTypes,@strTagWeighLogSns,@PromotionalMoney )";

            try
            {
                using (var uow = DBConnectionFactory.CreateUintOfWork(Databases.Pos))
                {
                    // This is a plain INSERT, so an existing row with oldHangOrder's uId makes it
                    // fail, and the catch then returns false.
                    uow.ExecuteCommand(sqlTobok, GetParameters(oldHangOrder));

                    foreach (var orderItem in oldHangOrderItems)
                    {
                        uow.ExecuteCommand(sqlItemToook, GetParameters(orderItem));
                    }
                    // Items are removed by their hangOrderUId, so every item of the replaced order
                    // goes, whatever its own uId.
                    uow.ExecuteCommand(sql, new SQLiteParameter("@hangOrderUId", hangOrderUId));
                    uow.ExecuteCommand(nsql, new SQLiteParameter("@hangOrderUId", hangOrderUId));
                    result = uow.SaveChanges();
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("通过hangOrderUId删除挂单失败", ex);
            }
            return result;
        }

        #endregion
    }
}
