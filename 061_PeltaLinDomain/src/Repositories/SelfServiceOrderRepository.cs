/*
 * Stores self-service orders and their child rows in the local SQLite database, and keeps history
 * entries that can be looked up by mark number. SaveSelfServiceOrders sends each order's items,
 * item attributes, pay records and finally the order row through one unit of work. It uses the
 * public GetSQLiteParameters overloads to turn each object into the named parameters its REPLACE
 * statement expects. The history methods each open their own connection, and the insert stamps
 * each entry with the current account's user id. Failures are logged and reported as false, an
 * empty list or an error message rather than thrown.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.SQLite;
using System.Collections.Generic;

using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data.Sqlite;
using PeltaLin.Infrastructure.Data.SqlBuilder;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Objects.SelfService;
using SelfServiceOrder = PeltaLin.Domain.Objects.SelfService.SelfServiceOrder;
using SelfServiceOrderItem = PeltaLin.Domain.Objects.SelfService.SelfServiceOrderItem;
using SelfServiceOrderItemAttribute = PeltaLin.Domain.Objects.SelfService.SelfServiceOrderItemAttribute;
using SelfServiceOrderPayInfo = PeltaLin.Domain.Objects.SelfService.SelfServiceOrderPayInfo;

namespace PeltaLin.Domain.Repositories
{
    public class SelfServiceOrderRepository : ISelfServiceOrderRepository
    {
        #region ISelfServiceOrderRepository 成员

        /// <summary>
        /// Returns false with an empty msg when orders is null or empty. Returns false with msg set
        /// to the logged text when any command or SaveChanges throws, and true otherwise. True does
        /// not mean every order was written, because orders without items are skipped.
        /// </summary>
        public bool SaveSelfServiceOrders(IEnumerable<SelfServiceOrder> orders, out string msg)
        {
            bool result = false;
            msg = string.Empty;
            if (orders == null || !orders.Any()) return result;

            // SQLite's REPLACE removes a row that conflicts on a unique key and inserts the new
            // one. Saving the same order again therefore overwrites it rather than failing, and
            // the item, attribute and pay-info statements below behave the same way.
            string insertOrderSqlOptions = "REPLACE INTO selfServiceOrder (id, orderNo, customerNumber, customerTel, customerName, peopleNum, restaurantAreaName, restaurantTableName, comment, createTime, guiderUid, status, seatingFee, serviceFee,extData)"
                + "VALUES (@id, @orderNo, @customerNumber, @customerTel, @customerName, @peopleNum, @restaurantAreaName, @restaurantTableName, @comment, @createTime, @guiderUid, @status, @seatingFee, @serviceFee,@extData)";

            string insertOrderItemSqlOptions = "REPLACE INTO selfServiceOrderItem (id, orderNo, productUId, productName, productQuantity, comment, unit, packageNo, packageUid, packageCount, packageGroupUid, discountTypes, discountPrice,extData, totalAmount)"
                + "VALUES (@id, @orderNo, @productUId, @productName, @productQuantity, @comment, @unit, @packageNo, @packageUid, @packageCount, @packageGroupUid, @discountTypes, @discountPrice,@extData, @totalAmount)";

            string insertOrderItemAttribute = "REPLACE INTO selfServiceOrderItemAttribute (id, productOrderItemId, productAttributeUid, attributeGroup, attributeName, attributeValue)"
                + "VALUES (@id, @productOrderItemId, @productAttributeUid, @attributeGroup, @attributeName, @attributeValue)";

            string insertOrderPayInfo = "REPLACE INTO selfServiceOrderPayInfo (id, userId, productOrderId, orderNo, datetime, payMethodCode, payMethodName, payAmount, extendOrderNo, state, paymentNo)"
                + "VALUES (@id, @userId, @productOrderId, @orderNo, @datetime, @payMethodCode, @payMethodName, @payAmount, @extendOrderNo, @state, @paymentNo)";

            try
            {
                // SaveChanges is called only after every order has been processed. result becomes
                // true only after the using block ends without an exception.
                using (var unitOfWork = DBConnectionFactory.CreateUintOfWork())
                {
                    foreach (var order in orders)
                    {
                        //判断，自助订单至少要有一个订单项目
                        if (order.orderItems == null || !order.orderItems.Any())
                        {
                            // An order with no items writes nothing at all, not even its pay
                            // records or the order row.
                            continue;
                        }

                        foreach (var orderItem in order.orderItems)
                        {
                            // Each item gets its parent's orderNo before its parameters are built.
                            // This overwrites whatever the caller's item object held.
                            orderItem.orderNo = order.orderNo;

                            unitOfWork.ExecuteCommand(insertOrderItemSqlOptions, GetSQLiteParameters(orderItem));

                            if (orderItem.orderItemAttributes != null && orderItem.orderItemAttributes.Any())
                            {
                                foreach (var orderItemAttribute in orderItem.orderItemAttributes)
                                {
                                    // The link to the item comes only from productOrderItemId as
                                    // already set on the attribute object, so the caller must fill
                                    // it.
                                    unitOfWork.ExecuteCommand(insertOrderItemAttribute, GetSQLiteParameters(orderItemAttribute));
                                }
                            }

                        }

                        if (order.orderPayInfos != null && order.orderPayInfos.Any())
                        {
                            foreach (var orderPayInfo in order.orderPayInfos)
                            {
                                // Unlike items, pay records keep their own orderNo and
                                // productOrderId and are not stamped from the order here.
                                unitOfWork.ExecuteCommand(insertOrderPayInfo, GetSQLiteParameters(orderPayInfo));
                            }
                        }

                        // The order row is queued after its items, attributes and pay records.
                        unitOfWork.ExecuteCommand(insertOrderSqlOptions, GetSQLiteParameters(order));
                    }

                    unitOfWork.SaveChanges();
                }

                result = true;
            }
            catch (Exception ex)
            {
                // msg carries the full exception text, including the stack trace, back to the
                // caller as well as into the log.
                msg = "保存自助订单失败：" + ex.ToString();
                LoggerFactory.GetLogger().ErrorAsync(msg);
            }

            return result;
        }


        /// <summary>
        /// userId is not taken from the argument but read from SecurityContext.Account when the
        /// call runs. Returns true when the command reports at least one affected row. Any
        /// exception is logged and leaves the result false.
        /// </summary>
        public bool AddSelfServiceOrderHistory(SelfServiceOrderHistory selfServiceOrderHistory)
        {
            var result = false;

            // The statement is built from InsertOrUpdate, with orderNo named as the conflict
            // column.
            string sql = SqlBuilderExtensions.ToSql(SqlStatements.InsertOrUpdate("selfServiceOrderHistory")
                .Columns("userId, orderNo, pendingOrderUid, markNo, createTime, deviceName")
                .Values("@userId, @orderNo, @pendingOrderUid, @markNo, @createTime, @deviceName")
                .Conflict("orderNo"));

            try
            {
                using (var dbConnection = DBConnectionFactory.Create())
                {
                    var dbcommand = dbConnection.SetCommand(sql, new SQLiteParameter[]{
                    new SQLiteParameter("@userId",SecurityContext.Account.UserId),
                    new SQLiteParameter("@orderNo",selfServiceOrderHistory.OrderNo),
                    new SQLiteParameter("@pendingOrderUid",selfServiceOrderHistory.PendingOrderUid),
                    new SQLiteParameter("@markNo",selfServiceOrderHistory.MarkNo),
                    new SQLiteParameter("@createTime",selfServiceOrderHistory.CreateTime),
                    new SQLiteParameter("@deviceName",selfServiceOrderHistory.DeviceName)});

                    result = dbcommand.ExecuteNonQuery() > 0;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("新增或更新自助单挂单历史数据时出错", ex);
            }

            return result;
        }


        /// <summary>
        /// Returns every history row whose markNo equals the argument, each mapped by
        /// CreateSelfServiceOrderHistory. Any exception is logged and the empty list created below
        /// is returned, so a failure looks like having no matches.
        /// </summary>
        public IEnumerable<SelfServiceOrderHistory> GetSelfServiceOrderHistoriesByMarkNo(string markNo)
        {
            IEnumerable<SelfServiceOrderHistory> selfServiceOrderHistories = new List<SelfServiceOrderHistory>();

            string sql = SqlBuilderExtensions.ToSql(SqlStatements
                   .Select("*")
                   .From("selfServiceOrderHistory")
                   .Where("markNo = @markNo"));

            try
            {
                using (var dbConnection = DBConnectionFactory.Create())
                {
                    DataTable dt = dbConnection.GetDataTable(sql, new SQLiteParameter("@markNo", markNo));

                    selfServiceOrderHistories = dt.ToObjects(row => SelfServiceOrderHistory.CreateSelfServiceOrderHistory(row),
                                                             true);

                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }

            return selfServiceOrderHistories;
        }

        #endregion

        #region 根据自助订单列表或自助订单项目列表或自助订单项目属性列表生成sql参数列表

        /// <summary>
        /// Each overload supplies the placeholders of one REPLACE statement in
        /// SaveSelfServiceOrders. Adding or renaming a column means changing both the SQL text and
        /// the matching overload.
        /// </summary>
        public SQLiteParameter[] GetSQLiteParameters(SelfServiceOrder order)
        {
            return new SQLiteParameter[]{new SQLiteParameter("@id",order.id),
                        new SQLiteParameter("@orderNo",order.orderNo),
                        new SQLiteParameter("@customerNumber",order.customerNumber),
                        new SQLiteParameter("@customerTel",order.customerTel),
                        new SQLiteParameter("@customerName",order.customerName),
                        new SQLiteParameter("@peopleNum",order.peopleNum),
                        new SQLiteParameter("@restaurantAreaName",order.restaurantAreaName),
                        new SQLiteParameter("@restaurantTableName",order.restaurantTableName),
                        new SQLiteParameter("@comment",order.comment),
                        new SQLiteParameter("@createTime",order.createTime),
                        new SQLiteParameter("@guiderUid",order.guiderUid),
                        new SQLiteParameter("@status",order.status),
                        new SQLiteParameter("@seatingFee",order.seatingFee),
                        new SQLiteParameter("@serviceFee",order.serviceFee),
                        new SQLiteParameter("@extData",order.extData)
                        };
        }

        public SQLiteParameter[] GetSQLiteParameters(SelfServiceOrderItem orderItem)
        {
            return new SQLiteParameter[]{new SQLiteParameter("@id",orderItem.id),
                    new SQLiteParameter("@orderNo",orderItem.orderNo),
                    new SQLiteParameter("@productUId",orderItem.productUid),
                    new SQLiteParameter("@productName",orderItem.productName),
                    new SQLiteParameter("@productQuantity",orderItem.productQuantity),
                    new SQLiteParameter("@comment",orderItem.comment),
                    new SQLiteParameter("@unit",orderItem.unit),
                    new SQLiteParameter("@packageNo",orderItem.packageNo),
                    new SQLiteParameter("@packageUid",orderItem.packageUid),
                    new SQLiteParameter("@packageCount",orderItem.packageCount),
                    new SQLiteParameter("@packageGroupUid",orderItem.packageGroupUid),
                    new SQLiteParameter("@discountTypes",orderItem.discountTypes),
                    new SQLiteParameter("@discountPrice",orderItem.discountPrice),
                     new SQLiteParameter("@extData",orderItem.extData),
                     new SQLiteParameter("@totalAmount",orderItem.totalAmount)};
        }

        /// <summary>
        /// productOrderItemId is bound exactly as the attribute carries it, because
        /// SaveSelfServiceOrders never sets it.
        /// </summary>
        public SQLiteParameter[] GetSQLiteParameters(SelfServiceOrderItemAttribute orderItemAttribute)
        {
            return new SQLiteParameter[]{new SQLiteParameter("@id",orderItemAttribute.id),
                          new SQLiteParameter("@productOrderItemId",orderItemAttribute.productOrderItemId),
                          new SQLiteParameter("@productAttributeUid",orderItemAttribute.productAttributeUid),
                          new SQLiteParameter("@attributeGroup",orderItemAttribute.attributeGroup),
                          new SQLiteParameter("@attributeName",orderItemAttribute.attributeName),
                          new SQLiteParameter("@attributeValue",orderItemAttribute.attributeValue)};
        }

        /// <summary>
        /// orderNo and productOrderId come from the pay-info object itself, which
        /// SaveSelfServiceOrders does not overwrite.
        /// </summary>
        public SQLiteParameter[] GetSQLiteParameters(SelfServiceOrderPayInfo orderPayInfo)
        {
            return new SQLiteParameter[]{new SQLiteParameter("@id",orderPayInfo.id),
                        new SQLiteParameter("@userId",orderPayInfo.userId),
                        new SQLiteParameter("@productOrderId",orderPayInfo.productOrderId),
                        new SQLiteParameter("@orderNo",orderPayInfo.orderNo),
                        new SQLiteParameter("@datetime",orderPayInfo.datetime),
                        new SQLiteParameter("@payMethodCode",orderPayInfo.payMethodCode),
                        new SQLiteParameter("@payMethodName",orderPayInfo.payMethodName),
                        new SQLiteParameter("@payAmount",orderPayInfo.payAmount),
                        new SQLiteParameter("@extendOrderNo",orderPayInfo.extendOrderNo),
                        new SQLiteParameter("@state",orderPayInfo.state),
                        new SQLiteParameter("@paymentNo",orderPayInfo.paymentNo)
                        };
        }


        #endregion
    }
}
