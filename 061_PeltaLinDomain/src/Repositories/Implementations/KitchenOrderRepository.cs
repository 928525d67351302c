/*
 * Stores kitchen display orders in the SQLite database selected by Databases.KDS, across three
 * tables: order headers, their product items and their payments. AddKitchenOrder writes all three
 * inside one transaction through the private add helpers. Each new order is stamped with the Make
 * state and the current time, and ModifyKDSState later moves orders to other states by numberName.
 * The read methods open a short-lived connection per call, copy rows into a DataTable, map them to
 * objects after the connection is disposed, and log errors instead of throwing. Items and payments
 * are linked to a header by orderUid, and the delete methods clear either all three tables or the
 * rows for chosen order uids.
 */
namespace PeltaLin.Domain.Repositories.Implementations
{
    using PeltaLin.Domain.Objects;
    using PeltaLin.Infrastructure.Data.Log;
    using PeltaLin.Infrastructure.Extensions;
    using PeltaLin.Persistence;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.Data.SQLite;
    using System.Linq;
    public class KitchenOrderRepository:IKitchenOrderRepository
    {
        /// <summary>
        /// Saves the header, items and payments as one unit: a normal run commits and returns true,
        /// while any exception from the helpers is logged, rolled back and gives false. The
        /// helpers' bool results are not inspected, so only a thrown exception causes a rollback.
        /// </summary>
        public bool AddKitchenOrder(KitchenOrder order, List<KitchenOrderPayment> payments, List<KitchenProductItem> orderItems)
        {
            using (DBThreadConnection threadConnection = DBConnectionFactory.Create(Databases.KDS))
            {
                using (TransactionWrapper rollback = threadConnection.BeginTransaction())
                {
                    try
                    {
                        // The header goes first, then items, then payments. The payment helper
                        // reads order.Uid for every payment, so a null order writes no header, and
                        // if payments are present it throws there, which rolls everything back.
                        this.addKitchenOrder(rollback, order);
                        this.addKitchenOrderItem(rollback, orderItems);
                        this.addKitchenOrderPayment(rollback, payments, order);
                        rollback.Commit();
                        return true;
                    }
                    catch (Exception ex)
                    {
                        LoggerFactory.GetLogger().ErrorAsync("新增KDS订单失败", ex);
                        rollback.Rollback();
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// addKitchenOrder
        /// </summary>
        /// <param name="transaction">transaction</param>
        /// <param name="order">order</param>
        /// <returns></returns>
        private bool addKitchenOrder(TransactionWrapper transaction, KitchenOrder order)
        {
            // REPLACE INTO is SQLite's INSERT OR REPLACE: when the new row clashes with a stored
            // one on a primary key or unique constraint, the old row is deleted and this one
            // inserted, so re-sending an order overwrites it instead of failing.
            const string SQL = @"replace INTO kitchenOrder_KDS 
                          (uid, storeName, storeTel, storeAddress, account, cashierName,webOrderNo,orderSn,numberName,
                           orderType, mealNotice, mealNoticeId, orderDateTime,orderState, markNo, edition,
                           CID, remarks, orderId,daySeq,reservationTime,reservationTel,orderSource,pickupStoreName,pickerTel,appointmentUid,
                           pickerName,appointmentOrderNO, takeType,takeMsg, totalAmount,discountAmount,realAmount,areaUid,appointmentAutomation,KDSState,sendTime,deliveryType)
                           VALUES(@uid, @storeName, @storeTel, @storeAddress,  @account, @cashierName, @webOrderNo, @orderSn, @numberName,
                                  @orderType, @mealNotice, @mealNoticeId, @orderDateTime,@orderState, @markNo, @edition,
                                  @CID, @remarks, @orderId, @daySeq, @reservationTime, @reservationTel, @orderSource, @pickupStoreName, @pickerTel, @appointmentUid,
                           @pickerName, @appointmentOrderNO, @takeType, @takeMsg, @totalAmount, @discountAmount,@realAmount,@areaUid,@appointmentAutomation,@KDSState,@sendTime,@deliveryType);";

            try
            {
                // A null order counts as success without touching the table; otherwise true means
                // SQLite reported at least one affected row. KDSState is always TVOperateType.Make
                // and sendTime is always the local DateTime.Now, whatever the order object holds,
                // so a re-saved order starts over in the Make state.
                return order == null ||
                       transaction.ExecuteNonQuery(SQL,
                       new SQLiteParameter("@uid", order.Uid),
                       new SQLiteParameter("@storeName", order.StoreName),
                       new SQLiteParameter("@storeTel", order.StoreTel),
                       new SQLiteParameter("@storeAddress", order.StoreAddress),
                       new SQLiteParameter("@account", order.Account),
                       new SQLiteParameter("@cashierName", order.CashierName),
                       new SQLiteParameter("@webOrderNo", order.WebOrderNo),
                       new SQLiteParameter("@orderSn", order.OrderSn),
                       new SQLiteParameter("@numberName", order.NumberName),
                       new SQLiteParameter("@orderType", order.OrderType),
                       new SQLiteParameter("@mealNotice", order.MealNotice),
                       new SQLiteParameter("@mealNoticeId", order.MealNoticeId),
                       new SQLiteParameter("@orderDateTime", order.OrderDateTime),
                       new SQLiteParameter("@orderState", order.OrderState),
                       new SQLiteParameter("@markNo", order.MarkNo),
                       new SQLiteParameter("@edition", order.Edition),
                       new SQLiteParameter("@CID", order.CID),
                       new SQLiteParameter("@remarks", order.Remarks),
                       new SQLiteParameter("@orderId", order.OrderId),
                       new SQLiteParameter("@daySeq", order.DaySeq),
                       new SQLiteParameter("@reservationTime", order.ReservationTime),
                       new SQLiteParameter("@reservationTel", order.ReservationTel),
                       new SQLiteParameter("@orderSource", order.OrderSource),
                       new SQLiteParameter("@pickupStoreName", order.pickupStoreName),
                       new SQLiteParameter("@pickerTel", order.pickerTel),
                       new SQLiteParameter("@appointmentUid", order.AppointmentUid),
                       new SQLiteParameter("@pickerName", order.pickerName),
                       new SQLiteParameter("@appointmentOrderNO", order.AppointmentOrderNO),
                       new SQLiteParameter("@takeType", order.TakeType),
                       new SQLiteParameter("@takeMsg", order.TakeMsg),
                       new SQLiteParameter("@totalAmount", order.TotalAmount),
                       new SQLiteParameter("@discountAmount", order.DiscountAmount),
                       new SQLiteParameter("@realAmount", order.RealAmount),
                       new SQLiteParameter("@areaUid", order.AreaUid),
                       new SQLiteParameter("@appointmentAutomation", order.AppointmentAutomation),
                       new SQLiteParameter("@KDSState", (int)TVOperateType.Make),
                       new SQLiteParameter("@sendTime",DateTime.Now),
                       new SQLiteParameter("@deliveryType",order.DeliveryType)
                       ) > 0;
            }
            catch (Exception err)
            {
                throw;
            }

            return false;
        }
        /// <summary>
        /// addKitchenOrderItem
        /// </summary>
        /// <param name="transaction">transaction</param>
        /// <param name="orderItems">orderItem</param>
        /// <returns></returns>
        private bool addKitchenOrderItem(TransactionWrapper transaction, List<KitchenProductItem> orderItems)
        {
            const string SQL = @"replace INTO kitchenOrderItem_KDS 
                          (uid, productUid, orderUid, name, comboName, price,qty,datetime,remarks,
                           promotionalPrice, specification, sdkProductAttributes, orderItemId,materialRecipes, barcode, productImgPath)
                           VALUES(@uid, @productUid, @orderUid, @name,  @comboName, @price, @qty, @datetime, @remarks,
                                  @promotionalPrice, @specification, @sdkProductAttributes, @orderItemId,@materialRecipes, @barcode, @productImgPath);";
            var result = false;
            // A null or empty item list counts as success and issues no SQL.
            if (orderItems == null || !orderItems.Any()) return true;

            foreach (var order in orderItems)
            {
                // Each item is its own statement in the shared transaction, and result is
                // overwritten on every pass. The return value therefore reflects only the last
                // item: for two items with counts 1 then 0, false is returned.
                result = transaction.ExecuteNonQuery(SQL,
                                   new SQLiteParameter("@uid", order.uid),
                                   new SQLiteParameter("@productUid", order.productUid),
                                   new SQLiteParameter("@orderUid", order.orderUid),
                                   new SQLiteParameter("@name", order.name),
                                   new SQLiteParameter("@comboName", order.comboName),
                                   new SQLiteParameter("@price", order.price),
                                   new SQLiteParameter("@qty", order.qty),
                                   new SQLiteParameter("@datetime", order.datetime),
                                   new SQLiteParameter("@remarks", order.remarks),
                                   new SQLiteParameter("@promotionalPrice", order.PromotionalPrice),
                                   new SQLiteParameter("@specification", order.Specification),
                                   new SQLiteParameter("@sdkProductAttributes", order.sdkProductAttributes),
                                   new SQLiteParameter("@orderItemId", order.orderItemId),
                                   new SQLiteParameter("@materialRecipes", order.materialRecipes),
                                   new SQLiteParameter("@barcode",order.barcode),
                                   new SQLiteParameter("@productImgPath",order.productImgPath)
                                   ) > 0;
            }


            return result;
        }

        /// <summary>
        /// addKitchenOrderPayment
        /// </summary>
        /// <param name="transaction">transaction</param>
        /// <param name="payments">_payment</param>
        /// <param name="order">order</param>
        /// <returns></returns>
        private bool addKitchenOrderPayment(TransactionWrapper transaction, List<KitchenOrderPayment> payments,KitchenOrder order)
        {
            // Every payment row gets a new uid from UIdGenerator, so its uid never matches a
            // stored payment.
            const string SQL = @"replace INTO kitchenOrderPayment_KDS 
                          (uid, amount, payMethod, payMethodCode,orderUid)
                           VALUES(@uid, @amount, @payMethod, @payMethodCode,@orderUid);";
            var result = false;
            // A null or empty payment list counts as success and issues no SQL.
            if (payments == null || !payments.Any()) return true;

            foreach (var payment in payments)
            {
                // orderUid comes from the order argument, not from the payment, which ties every
                // payment to the header just written. As with items, only the last payment's count
                // decides the result.
                result = transaction.ExecuteNonQuery(SQL,
                                   new SQLiteParameter("@uid", Infrastructure.Data.UIdGenerator.CreateNew()),
                                   new SQLiteParameter("@amount", payment.Amount),
                                   new SQLiteParameter("@payMethod", payment.PayMethod),
                                   new SQLiteParameter("@payMethodCode", payment.PayMethodCode),
                                   new SQLiteParameter("@orderUid", order.Uid)) > 0;
            }
            return result;
        }
        /// <summary>
        /// Sets the state and send time on every order row with this numberName, not just one. It
        /// runs on its own connection outside any transaction and returns true when at least one
        /// row changed.
        /// </summary>
        public bool ModifyKDSState(string numberName, int KDSState,DateTime sendTime)
        {
            var result = false;
            const string SQL = @"UPDATE kitchenOrder_KDS SET KDSState = @KDSState, sendTime = @sendTime WHERE numberName = @numberName";
            try
            {
                using (var threadConnection = DBConnectionFactory.Create(Databases.KDS))
                {
                    result = threadConnection.ExecuteNonQuery(SQL,
                        new SQLiteParameter("@numberName", numberName),
                        new SQLiteParameter("@KDSState", KDSState),
                        new SQLiteParameter("@sendTime", sendTime)
                        ) > 0;
                }
            }
            catch (SQLiteException sqlEx)
            {
                // Database errors are logged and give false; any other exception is logged and
                // rethrown to the caller.
                LoggerFactory.GetLogger().ErrorAsync("修改KDS订单状态失败：" + sqlEx.ToString());
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
            return result;
        }

        public List<KitchenOrder> GetKitchenOrdersForKDSState(int KDSState)
        {
            var kitchenOrders = new List<KitchenOrder>();
            // Returns only orders in the given state whose orderDateTime compares greater than
            // SQLite's datetime('now'). That function gives UTC text in the form YYYY-MM-DD
            // HH:MM:SS.
            const string SQL = "SELECT * FROM kitchenOrder_KDS WHERE KDSState = @KDSState and orderDateTime > datetime('now')";
            try
            {
                DataTable dt;
                using (var threadConnection = DBConnectionFactory.Create(Databases.KDS))
                {
                    dt = threadConnection.GetDataTable(SQL, new SQLiteParameter("@KDSState", KDSState));
                }
                // Mapping works only on the detached DataTable. On any failure the empty list
                // created above is returned, so callers can't tell an error from having no
                // matches.
                kitchenOrders = dt.ToObjects<KitchenOrder>(true).ToList();
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取KDS订单失败：" + ex.ToString());
            }
            return kitchenOrders;
        }

        public KitchenOrder GetKitchenOrdersForKDSNumberName(string numberName)
        {
            KitchenOrder kitchenOrder = null;
            // Several rows can share a numberName. Sorting by orderDateTime descending makes the
            // first row the latest order, and null comes back when nothing matches or the query
            // throws.
            const string SQL = "SELECT * FROM kitchenOrder_KDS WHERE numberName = @numberName ORDER BY orderDateTime DESC";
            try
            {
                DataTable dt;
                using (var threadConnection = DBConnectionFactory.Create(Databases.KDS))
                {
                    dt = threadConnection.GetDataTable(SQL, new SQLiteParameter("@numberName", numberName));
                }
                kitchenOrder = dt.FirstOrDefault<KitchenOrder>(true,true);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取KDS订单失败：" + ex.ToString());
            }
            return kitchenOrder;
        }

        public List<KitchenProductItem> GetKdsOrderItemByOrderId(long orderUid)
        {
            // The list stays null only when the query or mapping throws, so null signals a
            // failure, unlike a successful query that finds no items.
            List<KitchenProductItem> list = null;
            const string sql = "SELECT * FROM kitchenOrderItem_KDS WHERE orderUid = @orderUid";
            try
            {
                DataTable dt;
                using (var threadConnection = DBConnectionFactory.Create(Databases.KDS))
                {
                    dt = threadConnection.GetDataTable(sql, new SQLiteParameter("@orderUid", orderUid));
                }
                list = dt.ToObjects<KitchenProductItem>(true).ToList();
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取KDS订单失败：" + ex.ToString());
            }
            return list;
        }

        /// <summary>
        /// Removes orders, items and payments in one transaction. All three deletes run, even on
        /// tables that are already empty.
        /// </summary>
        public bool DeleteAll()
        {
            using (DBThreadConnection threadConnection = DBConnectionFactory.Create(Databases.KDS))
            {
                using (var transaction = threadConnection.BeginTransaction())
                {
                    try
                    {
                         // These are whole-table deletes with no WHERE clause. Nothing is
                         // committed until all three have succeeded.
                         string delsql = "Delete from kitchenOrder_KDS" ;
                         transaction.ExecuteNonQuery(delsql);
                         delsql = "Delete from kitchenOrderItem_KDS";
                         transaction.ExecuteNonQuery(delsql);
                         delsql = "Delete from kitchenOrderPayment_KDS";
                         transaction.ExecuteNonQuery(delsql);
                         transaction.Commit();
                        return true;
                    }
                    catch (Exception ex)
                    {
                        LoggerFactory.GetLogger().ErrorAsync("新增KDS订单失败", ex);
                        // A failing delete undoes the earlier ones in this transaction, and the
                        // method returns false.
                        transaction.Rollback();
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// These deletes run directly on the connection without a transaction. A failure after the
        /// first statement leaves the headers deleted while their items or payments remain.
        /// </summary>
        public bool DeleteKitchenOrderForUids(IEnumerable<long> uids)
        {
            using (DBThreadConnection threadConnection = DBConnectionFactory.Create(Databases.KDS))
            {
                try
                {
                        // The uids are joined into the SQL text, so 12 and 34 become "in (12,34)".
                        // Because they are longs, only digits, minus signs and commas reach the
                        // statement.
                        string delsql = "Delete from kitchenOrder_KDS where uid in (" + string.Join(",",uids) + ")";
                        // Each later delete runs only if the previous one removed rows. Items go
                        // only when some header was deleted, and payments only when some item was
                        // deleted, so orders saved without items keep their payment rows.
                        if (threadConnection.ExecuteNonQuery(delsql) > 0)
                        {
                            delsql = "Delete from kitchenOrderItem_KDS where orderUid in (" + string.Join(",", uids) + ")";
                            if (threadConnection.ExecuteNonQuery(delsql) > 0)
                            {
                                delsql = "Delete from kitchenOrderPayment_KDS where orderUid in ("+ string.Join(",", uids) + ")";
                                threadConnection.ExecuteNonQuery(delsql);
                            }
                        }
                    // True is returned whenever nothing threw, including when no uid matched and
                    // nothing was deleted.
                    return true;
                    }
                    catch (Exception ex)
                    {
                        // Errors are logged and give false; statements that already ran stay
                        // applied.
                        LoggerFactory.GetLogger().ErrorAsync("删除KDS订单失败", ex);
                    }
            }
            return false;
        }

    }
}
