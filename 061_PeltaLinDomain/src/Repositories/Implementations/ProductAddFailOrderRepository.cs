/*
 * Stores purchase orders that failed to be added, together with their item rows, in the
 * ProductAddFailOrder and ProductAddFailOrderItem tables, and reads them back or deletes them.
 * AddFailOrder first deletes the items and header of any earlier record with the same local order
 * number and then inserts the new ones, so one local order number keeps one stored order.
 * GetAllFailOrder loads the qualifying headers and then fills each header's item list with one
 * query per order on the same connection. AddFailOrder logs and rethrows write failures. The
 * delete methods log only SQLite errors, and the read method logs any error and returns what it
 * has.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using System.Collections.Generic;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public class ProductAddFailOrderRepository : IProductAddFailOrderRepository
    {
        public void AddFailOrder(ProductAddFailOrder order)
        {
            // Items are deleted before the header because their subquery finds the order uid
            // through the header's localOrderNo. If the header went first, the subquery would
            // match nothing and the old items would remain.
            string deleteSql = "delete from ProductAddFailOrderItem where ProductAddFailOrderItem.orderUid = (select uid from ProductAddFailOrder po where po.localOrderNo = @localOrderNo);" +
                              "delete from ProductAddFailOrder where localOrderNo = @localOrderNo";

            // replace into overwrites an existing row with a conflicting key instead of failing.
            string insertOrderSql = "replace into ProductAddFailOrder (uid, specifiedDeliveryTime, specifiedArriveTime, alreadyPayAmount,cashierUid,remarks,targetUserId,targetUser,ProductRequestTemplateUserId,ProductRequestTemplateUid,externalOrderNo,localOrderNo,createOrderDatetime) \n                VALUES (@uid, @specifiedDeliveryTime, @specifiedArriveTime, @alreadyPayAmount,@cashierUid,@remarks,@targetUserId,@targetUser,@ProductRequestTemplateUserId,@ProductRequestTemplateUid,@externalOrderNo,@localOrderNo,@createOrderDatetime)";

            try
            {
                using (var thread = DBConnectionFactory.Create(Databases.Default))
                {
                    // One localOrderNo parameter serves both statements in the batch.
                    thread.ExecuteNonQuery(deleteSql, new SQLiteParameter("@localOrderNo", order.localOrderNo));

                    List<SQLiteParameter> parameters = new List<SQLiteParameter>();
                    parameters.Add(new SQLiteParameter("@uid", order.uid));
                    parameters.Add(new SQLiteParameter("@specifiedDeliveryTime", order.specifiedDeliveryTime));
                    parameters.Add(new SQLiteParameter("@specifiedArriveTime", order.specifiedArriveTime));
                    parameters.Add(new SQLiteParameter("@alreadyPayAmount", order.alreadyPayAmount));
                    parameters.Add(new SQLiteParameter("@cashierUid", order.cashierUid));
                    parameters.Add(new SQLiteParameter("@remarks", order.remarks));
                    parameters.Add(new SQLiteParameter("@targetUserId", order.targetUserId));
                    parameters.Add(new SQLiteParameter("@targetUser", order.targetUser));
                    parameters.Add(new SQLiteParameter("@ProductRequestTemplateUserId", order.ProductRequestTemplateUserId));
                    parameters.Add(new SQLiteParameter("@ProductRequestTemplateUid", order.ProductRequestTemplateUid));
                    parameters.Add(new SQLiteParameter("@externalOrderNo", order.externalOrderNo));
                    parameters.Add(new SQLiteParameter("@localOrderNo", order.localOrderNo));
                    // The stored creation time is the moment of saving, not a value taken from the
                    // order, and GetAllFailOrder filters on it.
                    parameters.Add(new SQLiteParameter("@createOrderDatetime", DateTime.Now));

                    thread.ExecuteNonQuery(insertOrderSql, parameters.ToArray());
                    // 同样操作订货单物品表
                    foreach (var item in order.SdkProductRequestItems)
                    {
                        // Each item is written with its own orderUid rather than the header's uid.
                        // GetAllFailOrder and the delete methods find it only if the caller set
                        // that field to the order's uid.
                        string insertOrderItemSql = "INSERT INTO ProductAddFailOrderItem (uid, orderUid, productUid, quantity,supplierUid,productUnitUid,productUnitPrice,remark,barcode,productName,productPrice,buyPrice,sellPrice,category,stock,unit,attribute4,attribute6) \n                                         VALUES (@uid, @orderUid, @productUid, @quantity,@supplierUid,@productUnitUid,@productUnitPrice,@remark,@barcode,@productName,@productPrice,@buyPrice,@sellPrice,@category,@stock,@unit,@attribute4,@attribute6);";

                        thread.ExecuteNonQuery(insertOrderItemSql,
                              new SQLiteParameter("@uid", item.uid),
                              new SQLiteParameter("@orderUid", item.orderUid),
                              new SQLiteParameter("@productUid", item.productUid),
                              new SQLiteParameter("@quantity", item.quantity),
                              new SQLiteParameter("@supplierUid", item.supplierUid),
                              new SQLiteParameter("@productUnitUid", item.productUnitUid),
                              new SQLiteParameter("@productUnitPrice", item.productUnitPrice),
                              new SQLiteParameter("@remark", item.remark),
                              new SQLiteParameter("@barcode", item.barcode),
                              new SQLiteParameter("@productName", item.productName),
                              new SQLiteParameter("@productPrice", item.productPrice),
                              new SQLiteParameter("@buyPrice", item.buyPrice),
                              new SQLiteParameter("@sellPrice", item.sellPrice),
                              new SQLiteParameter("@category", item.category),
                              new SQLiteParameter("@stock", item.stock),
                              new SQLiteParameter("@unit", item.unit),
                              new SQLiteParameter("@attribute4", item.attribute4),
                              new SQLiteParameter("@attribute6", item.attribute6)
                            );
                    }
                }
            }
            catch (Exception exception)
            {
                LoggerFactory.GetLogger().ErrorAsync("新增错误订货单错误" + exception.ToString());
                // Rethrown after logging, so the caller sees the failure. Statements that already
                // ran are not undone here.
                throw exception;
            }
        }

        public void DeleteFaileOrder(long uid)
        {
            try
            {
                SQLiteParameter[] parameters = new SQLiteParameter[1]
                {
                    new SQLiteParameter("@uid", uid)
                };
                // Deletes by header uid, and items match on orderUid, so the two statements do not
                // depend on each other's order.
                string query = "DELETE FROM ProductAddFailOrder where uid=@uid;DELETE FROM ProductAddFailOrderItem where orderUid=@uid";
                using (var thread = DBConnectionFactory.Create(Databases.Default))
                {
                    thread.ExecuteNonQuery(query, parameters);
                }
            }
            catch (SQLiteException exception)
            {
                // Only SQLiteException reaches this handler. Other exceptions propagate to the
                // caller, and a logged failure is not reported back.
                LoggerFactory.GetLogger().ErrorAsync("删除错误订货单错误：" + exception.ToString());
            }
        }

        public void DeleteFailOrderByLocalOrderNo(string localOrderNo)
        {
            try
            {
                SQLiteParameter[] parameters = new SQLiteParameter[1]
               {
                    new SQLiteParameter("@localOrderNo", localOrderNo)
               };

                // Same two-step delete as in AddFailOrder, items first for the same reason.
                // Nothing is removed when no order has that localOrderNo.
                string deleteSql = "delete from ProductAddFailOrderItem where ProductAddFailOrderItem.orderUid = (select uid from ProductAddFailOrder po where po.localOrderNo = @localOrderNo);" +
                             "delete from ProductAddFailOrder where localOrderNo = @localOrderNo";
                using (var thread = DBConnectionFactory.Create(Databases.Default))
                {
                    thread.ExecuteNonQuery(deleteSql, parameters);
                }
            }
            catch (SQLiteException exception)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据LocalOrderNo删除错误订货单错误：" + exception.ToString());
            }
        }

        public IEnumerable<ProductAddFailOrder> GetAllFailOrder()
        {
            // Starts as an empty list, so a failure before the query completes still returns an
            // empty, non-null result.
            IEnumerable<ProductAddFailOrder> orders = new List<ProductAddFailOrder>();
            string orderQuery = "SELECT * from ProductAddFailOrder where createOrderDatetime > @now and localOrderNo is not null";//新增需要当日且本地单号不为空情况才允许
            try
            {
                DataTable dataTable;
                using (var thread = DBConnectionFactory.Create(Databases.Default))
                {
                    // @now is today's date as yyyy-MM-dd text and is compared with
                    // createOrderDatetime in SQL.
                    dataTable = thread.GetDataTable(orderQuery, new SQLiteParameter("@now", DateTime.Now.ToString("yyyy-MM-dd")));
                    orders = dataTable.ToObjects<ProductAddFailOrder>();
                    // Each header gets its items through a separate query on the same open
                    // connection, one query per order.
                    foreach (var order in orders)
                    {
                        //根据订货单UID获取所有物品
                        string orderItemQuery = "SELECT * from ProductAddFailOrderItem where orderUid = @uid";
                        // dataTable is reused for the item query; the headers were already mapped
                        // before it was overwritten.
                        dataTable = thread.GetDataTable(orderItemQuery, new SQLiteParameter("@uid", order.uid));
                        order.SdkProductRequestItems = dataTable.ToObjects<ProductAddFailOrderItem>().ToList();
                    }
                }

            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed. If item loading fails partway, the headers
                // already read are returned, and some may have no item list.
                LoggerFactory.GetLogger().ErrorAsync("获取所有错误订货单：" + ex.ToString());
            }
            return orders;
        }
    }
}
