/*
 * Persists pending orders, their items and their payments into the pendingOrder, pendingOrderItem
 * and pendingorderpayment tables, and keeps related tableStatus rows in step. Every public write
 * opens its own connection and transaction, deletes the rows it is about to replace, calls the
 * private Add to insert order, items and payments through the parameter builders, then commits, or
 * logs and rolls back when anything throws. Rows are matched by the userId and uid pair, and child
 * rows are linked to their order through pendingOrderUid. Reads run separate queries for orders,
 * items and payments and group the child rows under their order in memory.
 */
using PeltaLin.HostExtension.Common;
using PeltaLin.HostExtension.Objects;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
namespace PeltaLin.HostExtension
{
    public partial class PendingOrderService : BaseDataService
    {
        /// <summary>
        /// Builds the named parameters for insertSql in the private Add; each name must match a
        /// placeholder there, because the values are bound by name and not by position. State is
        /// cast to short so the enum is stored as its number.
        /// </summary>
        private DbParameter[] CreateParametersForOrder(PendingOrder order)
        {
            return new DbParameter[]
            {
                CreateDbParameter("@uid",order.Uid),
                CreateDbParameter("@userId",order.UserId),
                CreateDbParameter("@wipeZero",order.WipeZero),
                CreateDbParameter("@discount",order.Discount),
                CreateDbParameter("@promotionDiscount",order.PromotionDiscount),
                CreateDbParameter("@manualDiscount",order.ManualDiscount),
                CreateDbParameter("@serviceFee",order.ServiceFee),
                CreateDbParameter("@totalProfit",order.TotalProfit),
                CreateDbParameter("@totalAmount",order.TotalAmount),
                CreateDbParameter("@unpaidAmount",order.UnpaidAmount),
                CreateDbParameter("@taxAmount",order.TaxAmount),
                CreateDbParameter("@originalTotalAmount",order.OriginalTotalAmount),
                CreateDbParameter("@receivedAmount",order.ReceivedAmount),
                CreateDbParameter("@peopleCount",order.PeopleCount),
                CreateDbParameter("@remark",order.Remark),
                CreateDbParameter("@guiders",order.Guiders),
                CreateDbParameter("@customerUid",order.CustomerUid),
                CreateDbParameter("@cashierUid",order.CashierUid),
                CreateDbParameter("@tableUid",order.TableUid),
                CreateDbParameter("@regionUid",order.RegionUid),
                CreateDbParameter("@orderTagUids",order.OrderTagUids,true),
                CreateDbParameter("@sourceType",order.SourceType),
                CreateDbParameter("@sourceUid",order.SourceUid),
                CreateDbParameter("@sourceNumber",order.SourceNumber),
                CreateDbParameter("@state",(short)order.State),
                CreateDbParameter("@createdDateTime",order.CreatedDateTime),
                CreateDbParameter("@updatedDateTime",order.UpdatedDateTime),
                CreateDbParameter("@quantity",order.Quantity),
                CreateDbParameter("@tableStatusUid",order.TableStatusUid),
                CreateDbParameter("@deposit",order.Deposit),
            };
        }
        private DbParameter[] CreateParametersForOrderItem(PendingOrderItem orderItem)
        {
            return new DbParameter[]
            {
                CreateDbParameter("@userId",orderItem.UserId),
                CreateDbParameter("@uid",orderItem.Uid),
                CreateDbParameter("@pendingOrderUid",orderItem.PendingOrderUid),
                CreateDbParameter("@productUid",orderItem.ProductUid),
                CreateDbParameter("@isNullCodeProduct",orderItem.IsNullCodeProduct),
                CreateDbParameter("@buyPrice",orderItem.BuyPrice),
                CreateDbParameter("@systemPrice",orderItem.SystemPrice),
                CreateDbParameter("@sellPrice",orderItem.SellPrice),
                CreateDbParameter("@promotionalPrice",orderItem.PromotionalPrice),
                CreateDbParameter("@customerPrice",orderItem.CustomerPrice),
                CreateDbParameter("@customerDiscount",orderItem.CustomerDiscount),
                CreateDbParameter("@manualDiscount",orderItem.ManualDiscount),
                CreateDbParameter("@promotionDiscount",orderItem.PromotionDiscount),
                CreateDbParameter("@productAttributeSubtotal",orderItem.ProductAttributeSubtotal),
                CreateDbParameter("@discountedProductAttributeSubtotal",orderItem.DiscountedProductAttributeSubtotal),
                CreateDbParameter("@quantity",orderItem.Quantity),
                CreateDbParameter("@sellPriceWithoutTax",orderItem.SellPriceWithoutTax),
                CreateDbParameter("@taxFee",orderItem.TaxFee),
                CreateDbParameter("@promotionComboGroupBatchNo",orderItem.PromotionComboGroupBatchNo),
                CreateDbParameter("@promotionComboGroupUid",orderItem.PromotionComboGroupUid),
                CreateDbParameter("@promotionComboGroupQuantity",orderItem.PromotionComboGroupQuantity),
                CreateDbParameter("@promotionComboGroupName",orderItem.PromotionComboGroupName),
                CreateDbParameter("@promotionComboGroupSystemPrice",orderItem.PromotionComboGroupSystemPrice),
                CreateDbParameter("@promotionComboGroupSellPrice",orderItem.PromotionComboGroupSellPrice),
                CreateDbParameter("@PromotionComboGroupRuleUid",orderItem.PromotionComboGroupRuleUid),
                CreateDbParameter("@productName",orderItem.ProductName),
                CreateDbParameter("@barcode",orderItem.Barcode),
                CreateDbParameter("@scanBarcode",orderItem.ScanBarcode),
                CreateDbParameter("@totalProfit",orderItem.TotalProfit),
                CreateDbParameter("@subTotal",orderItem.SubTotal),
                CreateDbParameter("@giveReason",orderItem.GiveReason),
                CreateDbParameter("@orderBatchUid",orderItem.OrderBatchUid),
                CreateDbParameter("@orderBatch",orderItem.OrderBatch,true),
                CreateDbParameter("@productAttributes",orderItem.ProductAttributes,true),
                CreateDbParameter("@guiders",orderItem.Guiders),
                CreateDbParameter("@discountDetails",orderItem.DiscountDetails),
                CreateDbParameter("@dishesStatus",(short)orderItem.DishesStatus),
                CreateDbParameter("@createdDateTime",orderItem.CreatedDateTime),
                CreateDbParameter("@updatedDateTime",orderItem.UpdatedDateTime),
                CreateDbParameter("@remark",orderItem.Remark),
            };
        }
        private DbParameter[] CreateParametersForPayment(PendingOrderPayment payment)
        {
            return new DbParameter[]
            {
                CreateDbParameter("@userId",payment.UserId),
                CreateDbParameter("@uid",payment.Uid),
                CreateDbParameter("@pendingOrderUid",payment.PendingOrderUid),
                CreateDbParameter("@payMethodCode",payment.PayMethodCode),
                CreateDbParameter("@payMethod",payment.PayMethod),
                CreateDbParameter("@payMethodCaption",payment.PayMethodCaption),
                CreateDbParameter("@localOrderNo",payment.LocalOrderNo),
                CreateDbParameter("@paymentId",payment.PaymentId),
                CreateDbParameter("@extenalOrderNo",payment.ExtenalOrderNo),
                CreateDbParameter("@code",payment.Code),
                CreateDbParameter("@otherDatas",payment.OtherDatas),
                CreateDbParameter("@amount",payment.Amount),
                CreateDbParameter("@changeAmount",payment.ChangeAmount),
                CreateDbParameter("@createdDateTime",payment.CreatedDateTime),
            };
        }
        /// <summary>
        /// Inserts one order row, then one row per item, then one row per payment, all on the
        /// caller's transaction, so a failure in any insert is rolled back with the caller's other
        /// work. It does no deleting: callers remove the existing rows with the same uid first.
        /// Items must not be null, because the loop enumerates them without a check, while payments
        /// may be null or empty.
        /// </summary>
        private void Add(DbTransaction transaction, PendingOrder order, IEnumerable<PendingOrderItem> items, IEnumerable<PendingOrderPayment> payments = null)
        {
            // The order row is written first and the item and payment rows after it, so every
            // child row's pendingOrderUid refers to an order that is already inserted in the same
            // transaction.
            string insertSql = "INSERT INTO pendingOrder "
            + "(uid,userId,wipeZero,discount,promotionDiscount,manualDiscount,serviceFee,totalProfit,totalAmount,"
            + "unpaidAmount,taxAmount,originalTotalAmount,receivedAmount,peopleCount,remark,guiders,customerUid,"
            + "cashierUid,tableUid,regionUid,orderTagUids,sourceType,sourceUid,sourceNumber,state,createdDateTime,updatedDateTime,quantity,tableStatusUid,deposit) "
            + "VALUES(@uid,@userId,@wipeZero,@discount,@promotionDiscount,@manualDiscount,"
            + "@serviceFee,@totalProfit,@totalAmount,@unpaidAmount,@taxAmount,@originalTotalAmount,@receivedAmount,"
            + "@peopleCount,@remark,@guiders,@customerUid,@cashierUid,@tableUid,"
            + "@regionUid,@orderTagUids,@sourceType,@sourceUid,@sourceNumber,@state,@createdDateTime,@updatedDateTime,@quantity,@tableStatusUid,@deposit);";
            // Every parameter produced by CreateParametersForOrderItem appears here, including
            // productAttributeSubtotal, discountedProductAttributeSubtotal and promotionalPrice,
            // which are placed at the end of the column list.
            string insertItemSql = "INSERT INTO pendingOrderItem"
            + "(userId,uid,pendingOrderUid,productUid,isNullCodeProduct,"
            + "buyPrice,systemPrice,sellPrice,customerPrice,customerDiscount,manualDiscount,promotionDiscount,quantity,"
            + "sellPriceWithoutTax,taxFee ,promotionComboGroupBatchNo,promotionComboGroupUid,promotionComboGroupQuantity,"
            + "promotionComboGroupName ,promotionComboGroupSystemPrice,promotionComboGroupSellPrice,PromotionComboGroupRuleUid,productName,barcode,scanBarcode,totalProfit,"
            + "subTotal,giveReason,orderBatchUid,orderBatch,productAttributes,guiders,discountDetails,dishesStatus,createdDateTime,updatedDateTime,remark,productAttributeSubtotal,"
            + "discountedProductAttributeSubtotal,promotionalPrice) VALUES(@userId,@uid,@pendingOrderUid,@productUid,@isNullCodeProduct,"
            + "@buyPrice,@systemPrice,@sellPrice,@customerPrice,@customerDiscount,@manualDiscount,@promotionDiscount,@quantity,@sellPriceWithoutTax,@taxFee,@promotionComboGroupBatchNo,@promotionComboGroupUid,"
            + "@promotionComboGroupQuantity,@promotionComboGroupName,@promotionComboGroupSystemPrice,@promotionComboGroupSellPrice,@PromotionComboGroupRuleUid,@productName,@barcode,@scanBarcode,@totalProfit,"
            + "@subTotal,@giveReason,@orderBatchUid,@orderBatch,@productAttributes,@guiders,@discountDetails,@dishesStatus,@createdDateTime,@updatedDateTime,@remark,@productAttributeSubtotal,"
            + "@discountedProductAttributeSubtotal,@promotionalPrice)";
            // The payment statement is used only when at least one payment is passed in.
            string insertPaymentSql = "INSERT INTO pendingorderpayment (userId,uid,pendingOrderUid,"
            + "payMethodCode,payMethod,payMethodCaption,localOrderNo,paymentId,extenalOrderNo,code,otherDatas,amount,"
            + "changeAmount,createdDateTime)VALUES(@userId,@uid,@pendingOrderUid,@payMethodCode,@payMethod,@payMethodCaption,"
            + "@localOrderNo,@paymentId,@extenalOrderNo,@code,@otherDatas,@amount,@changeAmount,@createdDateTime);";
            // ExecuteNonQuery runs on the transaction, so nothing written here becomes visible to
            // other connections until the caller commits.
            transaction.ExecuteNonQuery(insertSql, CreateParametersForOrder(order));
            // Each item is its own INSERT, so three items mean three statements. An exception on
            // the second item leaves the first one inserted only until the caller rolls back.
            foreach (var item in items)
            {
                transaction.ExecuteNonQuery(insertItemSql, CreateParametersForOrderItem(item));
            }

            // Count() enumerates the sequence once before the loop enumerates it again. With null
            // or zero payments, no payment statement runs.
            if (payments != null && payments.Count() > 0)
            {
                foreach (var p in payments)
                {
                    transaction.ExecuteNonQuery(insertPaymentSql, CreateParametersForPayment(p));
                }
            }
        }


        /// <summary>
        /// 保存同步过来的订单信息
        /// </summary>       
        /// <param name="orders">完整订单信息</param>  
        /// <param name="isDeleteDifferenceData">是否删除订单表、订单项表、订单付款表中本地有但同步到的数据中没有的订单数据</param> 
        /// <returns></returns>
        public bool AddRange(IEnumerable<PendingOrderExtend> orders, bool isDeleteDifferenceData)
        {
            // Returns true only after the commit succeeds. Any exception is logged, the whole
            // batch is rolled back, and false is returned, so a partial sync is never kept.
            using (DbConnection connection = CreateConnection())
            {
                using (DbTransaction transaction = connection.BeginTransaction())
                {
                    try
                    {
                        // In full-replace mode, rows in the three tables whose uid is absent from
                        // the incoming data are removed. Each table is compared only with the uids
                        // of its own kind: for example, an item is kept only if its own uid was
                        // sent, whatever order it belongs to.
                        if (isDeleteDifferenceData)
                        {
                            var oUids = new List<long>();
                            var oiUids = new List<long>();
                            var opUids = new List<long>();
                            // Collects the order, item and payment uids separately. Entries with a
                            // null Order add no order uid, but their items and payments are still
                            // collected.
                            foreach (var o in orders)
                            {
                                if (o.Order != null)
                                    oUids.Add(o.Order.Uid);
                                if (o.Items != null && o.Items.Any())
                                {
                                    oiUids.AddRange(o.Items.Select(T => T.Uid));
                                }
                                if (o.Payments != null && o.Payments.Any())
                                {
                                    opUids.AddRange(o.Payments.Select(T => T.Uid));
                                }
                            }
                            // The uid lists are numbers joined with commas, so an order list
                            // holding 10 and 11 gives "not in (10,11)". This delete has no userId
                            // condition, so it applies to rows of every userId.
                            transaction.ExecuteNonQuery("delete from pendingOrder where uid not in (" + string.Join(",", oUids.ToArray()) + ")");
                            transaction.ExecuteNonQuery("delete from pendingOrderItem where uid not in (" + string.Join(",", oiUids.ToArray()) + ")");
                            transaction.ExecuteNonQuery("delete from pendingOrderPayment where uid not in (" + string.Join(",", opUids.ToArray()) + ")");
                        }
                        // Each incoming order replaces any stored copy: its items, its order row
                        // and its payments are deleted, and then all of them are inserted again.
                        foreach (var order in orders)
                        {
                            // When Order is null, both parameters are null, and "userId = NULL" is
                            // never true in SQL, so these deletes match nothing for that entry.
                            transaction.ExecuteNonQuery("delete from pendingOrderItem where userId=@userId and pendingOrderUid=@pendingOrderUid",
                               CreateDbParameter("@userId", order.Order?.UserId),
                               CreateDbParameter("@pendingOrderUid", order.Order?.Uid)
                            );
                            transaction.ExecuteNonQuery("delete from pendingOrder where userId=@userId and uid=@uid",
                                CreateDbParameter("@userId", order.Order?.UserId),
                                CreateDbParameter("@uid", order.Order?.Uid)
                            );
                            transaction.ExecuteNonQuery("delete from pendingOrderPayment where userId=@userId and pendingOrderUid=@pendingOrderUid",
                                CreateDbParameter("@userId", order.Order?.UserId),
                                CreateDbParameter("@pendingOrderUid", order.Order?.Uid)
                            );
                            // Entries without an Order are skipped. Null Items are passed as an
                            // empty sequence, because Add loops over them without a null
                            // check.
                            if (order.Order != null)
                                Add(transaction, order.Order, order.Items ?? Enumerable.Empty<PendingOrderItem>(), order.Payments);
                        }
                        // The commit covers both the difference deletes and every replaced order,
                        // so the table never holds a mix of old and new sync data.
                        transaction.Commit();
                        return true;
                    }
                    catch (Exception ex)
                    {
                        // The exception is logged and not rethrown, so callers learn of the
                        // failure only through the false return value.
                        LogHelper.LogError("更新PendingOrder失败!", ex);
                        transaction.Rollback();
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// 判断是否存在不同的数据
        /// </summary>
        /// <param name="pendingOrderExtends"></param>
        /// <returns></returns>
        public bool IsExistDiffrentData(IEnumerable<PendingOrderExtend> pendingOrderExtends)
        {
            // With no incoming data, the method returns false at once, without running any query.
            if (pendingOrderExtends == null || !pendingOrderExtends.Any()) return false;
            var oUids = new List<long>();
            var oiUids = new List<long>();
            var opUids = new List<long>();
            // Gathers the uids the same way AddRange does in full-replace mode, so this answers
            // whether that mode would delete anything.
            foreach (var o in pendingOrderExtends)
            {
                if (o.Order != null)
                    oUids.Add(o.Order.Uid);
                if (o.Items != null && o.Items.Any())
                {
                    oiUids.AddRange(o.Items.Select(T => T.Uid));
                }
                if (o.Payments != null && o.Payments.Any())
                {
                    opUids.AddRange(o.Payments.Select(T => T.Uid));
                }
            }
            // Each query selects local rows whose uid is not in the incoming set. For example, if
            // the incoming orders are 10 and 11 and the table also holds 12, the order query
            // returns row 12, and the method returns true.
            var sqlOrder = "select * from pendingOrder where uid not in (" + string.Join(",", oUids.ToArray()) + ")";
            var sqlOrderItem = "select * from pendingOrderItem where uid not in (" + string.Join(",", oiUids.ToArray()) + ")";
            var sqlOrderPayment = "select * from pendingOrderPayment where uid not in (" + string.Join(",", opUids.ToArray()) + ")";
            System.Data.DataTable dtOrder, dtOrderItem, dtOrderPayment;
            // All three tables are read on one connection, which is disposed before the results
            // are inspected.
            using (var conn = CreateConnection())
            {
                dtOrder = conn.GetDataTable(DbProviderFactory, sqlOrder);
                dtOrderItem = conn.GetDataTable(DbProviderFactory, sqlOrderItem);
                dtOrderPayment = conn.GetDataTable(DbProviderFactory, sqlOrderPayment);
            }
            // Returns true as soon as any one of the three tables has at least one row missing
            // from the incoming data. A null table or a null Rows collection counts as no
            // difference.
            if ((dtOrder != null && dtOrder.Rows?.Count > 0) || (dtOrderItem != null && dtOrderItem.Rows?.Count > 0) || (dtOrderPayment != null && dtOrderPayment.Rows?.Count > 0))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 添加订单
        /// </summary>
        /// <param name="order">订单信息</param>
        /// <param name="items">订单项信息</param>
        /// <param name="payments">订单付款信息</param>
        /// <returns></returns>
        public PendingOrderExtend Add(PendingOrder order, IEnumerable<PendingOrderItem> items, IEnumerable<PendingOrderPayment> payments = null)
        {
            // Failures are logged and rolled back but not rethrown. In either case the method
            // returns what is stored for this order afterwards, so after a rollback the caller
            // gets the previously stored state.
            using (DbConnection connection = CreateConnection())
            {
                using (DbTransaction transaction = connection.BeginTransaction())
                {
                    try
                    {
                        // Unlike Modify, nothing is deleted first, so the order's uid must not
                        // already exist in pendingOrder.
                        Add(transaction, order, items, payments);
                        // The table status is updated only for an order linked to a table; a
                        // TableStatusUid of 0 or less skips it.
                        if (order != null && order.TableStatusUid > 0)
                        {
                            var tableStatusService = new TableStatusService();
                            tableStatusService.UpdateOrderInfo(transaction, order, TableInStatus.Ordered);
                        }
                        transaction.Commit();
                    }
                    catch (Exception ex)
                    {
                        LogHelper.LogError("更新PendingOrder失败!", ex);
                        transaction.Rollback();
                    }
                }
                // Reads the order back on the same connection after the transaction has ended. A
                // null order is looked up with a null userId and uid 0.
                return GetOrder(connection, order?.UserId, order?.Uid ?? 0);
            }
        }
        /// <summary>
        /// 换台并修改订单
        /// </summary>
        /// <param name="tableStatus"></param>
        /// <param name="pendingOrderExtend"></param>
        /// <returns></returns>
        public bool HuanTaiAndModifyPendingOrder(TableStatus tableStatus, PendingOrderExtend pendingOrderExtend)
        {
            // Stays false unless every step commits. Any exception, including a null Order on
            // pendingOrderExtend, sends control to the catch, which returns false.
            var isSuccess = false;
            using (DbConnection connection = CreateConnection())
            {
                using (DbTransaction transaction = connection.BeginTransaction())
                {
                    try
                    {
                        //换台删除已有订单
                        transaction.ExecuteNonQuery("delete from pendingOrderItem where userId=@userId and pendingOrderUid=@pendingOrderUid",
                            CreateDbParameter("@userId", tableStatus.UserId),
                            CreateDbParameter("@pendingOrderUid", tableStatus.PendingOrderUid)
                        );
                        // The old table's order is identified through tableStatus.PendingOrderUid
                        // and not through the incoming order, so the two can have different uids.
                        transaction.ExecuteNonQuery("delete from pendingOrder where userId=@userId and uid=@uid",
                            CreateDbParameter("@userId", tableStatus.UserId),
                            CreateDbParameter("@uid", tableStatus.PendingOrderUid)
                        );
                        transaction.ExecuteNonQuery("delete from pendingOrderPayment where userId=@userId and pendingOrderUid=@pendingOrderUid",
                            CreateDbParameter("@userId", tableStatus.UserId),
                            CreateDbParameter("@pendingOrderUid", tableStatus.PendingOrderUid)
                        );
                        // Removes the old table's status row, identified by tableStatus.Uid. The
                        // incoming order points at its own table through Order.TableStatusUid,
                        // which the update below uses.
                        transaction.ExecuteNonQuery("delete from tableStatus where userId=@userId and uid=@uid", CreateDbParameter("@userId", tableStatus.UserId), CreateDbParameter("@uid", tableStatus.Uid));
                        //修改订单
                        transaction.ExecuteNonQuery("delete from pendingOrderItem where userId=@userId and pendingOrderUid=@pendingOrderUid",
                            CreateDbParameter("@userId", pendingOrderExtend.Order.UserId),
                            CreateDbParameter("@pendingOrderUid", pendingOrderExtend.Order.Uid)
                        );
                        // Clears any stored copy of the incoming order, so the Add below can
                        // insert its rows again without colliding with existing uids.
                        transaction.ExecuteNonQuery("delete from pendingOrder where userId=@userId and uid=@uid",
                            CreateDbParameter("@userId", pendingOrderExtend.Order.UserId),
                            CreateDbParameter("@uid", pendingOrderExtend.Order.Uid)
                        );
                        transaction.ExecuteNonQuery("delete from pendingOrderPayment where userId=@userId and pendingOrderUid=@pendingOrderUid",
                            CreateDbParameter("@userId", pendingOrderExtend.Order.UserId),
                            CreateDbParameter("@pendingOrderUid", pendingOrderExtend.Order.Uid)
                        );
                        // Updates the status row that the incoming order names: its people count
                        // is copied from the order, and its status is set to 2.
                        transaction.ExecuteNonQuery("update tableStatus set peopleCount = @peopleCount, status = 2 where userId=@userId and uid=@uid", CreateDbParameter("@peopleCount", pendingOrderExtend.Order.PeopleCount), CreateDbParameter("@userId", pendingOrderExtend.Order.UserId), CreateDbParameter("@uid", pendingOrderExtend.Order.TableStatusUid));
                        //下单
                        Add(transaction, pendingOrderExtend.Order, pendingOrderExtend.Items, pendingOrderExtend.Payments);

                        // The deletes of the old table's order, its status row, the replacement of
                        // the incoming order and the update of the target table are committed
                        // together, or none of them is.
                        transaction.Commit();
                        isSuccess = true;
                    }
                    catch (Exception ex)
                    {
                        // The failure is logged and rolled back, and no exception leaves this
                        // method.
                        isSuccess = false;
                        LogHelper.LogError("换台失败!", ex);
                        transaction.Rollback();
                    }
                }
                return isSuccess;
            }
        }

        /// <summary>
        /// 修改预点订单
        /// </summary>
        /// <param name="tableStatuses"></param>
        /// <param name="pendingOrderExtends"></param>
        /// <returns></returns>
        public bool AddPendingOrderByAppointment(List<TableStatus> tableStatuses, List<PendingOrderExtend> pendingOrderExtends)
        {
            // Returns true only after every table status and every order has been written and the
            // transaction has committed. tableStatuses must not be null, since it is looped over
            // without a check.
            var isSuccess = false;
            using (DbConnection connection = CreateConnection())
            {
                using (DbTransaction transaction = connection.BeginTransaction())
                {
                    try
                    {
                        //加载桌台开台记录
                        foreach (var tableStatus in tableStatuses)
                        {
                            // Each status row is written through TableStatusService on this
                            // transaction, so a later failure in the order inserts also rolls
                            // these status rows back.
                            var tableStatusService = new TableStatusService();
                            tableStatusService.Add(transaction, tableStatus);
                        }
                        //添加订单
                        if (pendingOrderExtends != null && pendingOrderExtends.Any())
                        {
                            // Entries without an Order are skipped. Each remaining order replaces
                            // its stored copy through DeletePendingOrderExtend followed by Add.
                            foreach (var pendingOrderExtend in pendingOrderExtends)
                            {
                                if (pendingOrderExtend.Order != null)
                                {
                                    // The status rows are added before this call, so the cleanup
                                    // of unused orders inside DeletePendingOrderExtend already
                                    // sees their pendingOrderUid values and keeps the orders they
                                    // point to.
                                    DeletePendingOrderExtend(transaction, pendingOrderExtend.Order.UserId, pendingOrderExtend.Order.Uid);
                                    Add(transaction, pendingOrderExtend.Order, pendingOrderExtend.Items, pendingOrderExtend.Payments);
                                }
                            }
                        }
                        // Once committed, the status rows and orders become visible together.
                        transaction.Commit();
                        isSuccess = true;
                    }
                    catch (Exception ex)
                    {
                        isSuccess = false;
                        LogHelper.LogError("换台失败!", ex);
                        transaction.Rollback();
                    }
                }
                return isSuccess;
            }
        }

        /// <summary>
        /// Runs on the caller's transaction in two stages. First it removes items and order rows
        /// whose uid appears in no tableStatus.pendingOrderUid, for every userId, and does so items
        /// first, because the item delete finds its targets through pendingorder, which would no
        /// longer hold them if the order rows went first. Then it deletes the given order's items,
        /// order row and payments by userId and uid. Under SQL null rules, a null pendingOrderUid
        /// in any tableStatus row makes the "not in" test match nothing, so the first stage then
        /// deletes no rows.
        /// </summary>
        public void DeletePendingOrderExtend(DbTransaction tran, int userId, long orderUid)
        {
            //先删除所有错误订单项
            tran.ExecuteNonQuery("delete from pendingOrderItem where pendingOrderUid in (" +
                                "select uid from pendingorder where uid not in (select pendingorderUid from tableStatus)" +
                                ")");
            //然后把没被使用的订单删除
            tran.ExecuteNonQuery("delete from pendingOrder where uid in (" +
                                "select uid from pendingorder where uid not in (select pendingorderUid from tableStatus)" +
                                ")");
            //最后删除要删除的订单
            tran.ExecuteNonQuery("delete from pendingOrderItem where userId=@userId and pendingOrderUid=@pendingOrderUid",
                    CreateDbParameter("@userId", userId),
                    CreateDbParameter("@pendingOrderUid", orderUid)
                );
            // This delete removes the named order even when a tableStatus row still points to it,
            // which the first stage would not do.
            tran.ExecuteNonQuery("delete from pendingOrder where userId=@userId and uid=@uid",
                CreateDbParameter("@userId", userId),
                CreateDbParameter("@uid", orderUid)
            );
            // Only the named order's payments are deleted; the first stage removes items and
            // orders but no payments.
            tran.ExecuteNonQuery("delete from pendingorderpayment where userId=@userId and pendingOrderUid=@pendingOrderUid",
                CreateDbParameter("@userId", userId),
                CreateDbParameter("@pendingOrderUid", orderUid)
            );
        }
        /// <summary>
        /// 修改菜肴状态
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="pendingOrderUid"></param>
        /// <param name="uids"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        public bool ModifyDishesStatus(int userId, long pendingOrderUid, IEnumerable<long> uids, DishesStatus status)
        {
            // The uids are joined into the SQL text as a comma list, so uids 5 and 6 give "uid in
            // (5,6)". The other values are bound as parameters, and DishesStatus is stored as a
            // short, matching CreateParametersForOrderItem.
            var sql = string.Format("update PendingOrderItem set DishesStatus =@status where pendingOrderUid =@pendingOrderUid and uid in ({0}) and userId=@userId", string.Join(",", uids));
            using (DbConnection connection = CreateConnection())
            {
                // A single statement, run without a transaction or a try block, so an error
                // reaches the caller. The result is true if at least one item row changed.
                return connection.ExecuteNonQuery(sql,
                    CreateDbParameter("@status", (short)status),
                    CreateDbParameter("@pendingOrderUid", pendingOrderUid),
                    CreateDbParameter("@userId", userId)
                ) > 0;
            }
        }
        /// <summary>
        /// 修改订单
        /// </summary>
        /// <param name="order">订单信息</param>
        /// <param name="items">订单项信息</param>
        /// <param name="payments">订单付款信息</param>
        /// <returns></returns>
        public PendingOrderExtend Modify(PendingOrder order, IEnumerable<PendingOrderItem> items, IEnumerable<PendingOrderPayment> payments = null)
        {
            using (DbConnection connection = CreateConnection())
            {
                using (var transaction = connection.BeginTransaction())
                {
                    try
                    {
                        // Removes the stored order, items and payments, plus any orders that no
                        // table status refers to, before the new versions are inserted.
                        DeletePendingOrderExtend(transaction, order.UserId, order.Uid);
                        //当完成订单时，更新餐台为部分付款 corresponding db table column StatusName='部分付款'
                        if (order.State == PendingOrderState.Paid)
                        {
                            // Only a Paid order changes the table status: the row named by
                            // TableStatusUid is set to 3, which the comment above maps to partial
                            // payment.
                            transaction.ExecuteNonQuery("update tableStatus set status= 3 where userId=@userId and uid=@uid", CreateDbParameter("@userId", order.UserId), CreateDbParameter("@uid", order.TableStatusUid));
                        }

                        // Inserts the order again with the given items and payments, so the stored
                        // order after the commit is exactly what was passed in.
                        Add(transaction, order, items, payments);

                        transaction.Commit();
                    }
                    catch (Exception ex)
                    {
                        LogHelper.LogError("更新PendingOrder失败!", ex);
                        transaction.Rollback();
                    }
                }
                // Reads the order back on the same connection after the transaction ends, whether
                // it committed or rolled back.
                return GetOrder(connection, order.UserId, order.Uid);
            }
        }

        /// <summary>
        /// Moves items between two orders by replacing both of them. The caller passes the complete
        /// item lists for both orders as they are after the move. Payment rows are neither deleted
        /// nor inserted here, so any stored payments of both orders stay as they are.
        /// </summary>
        public bool ChangePendingOrderItemToOtherOrder(PendingOrder formOrder,
            IEnumerable<PendingOrderItem> fromItems,
            PendingOrder toOrder,
            IEnumerable<PendingOrderItem> toItems)
        {
            var result = false;
            using (DbConnection connection = CreateConnection())
            {
                using (var transaction = connection.BeginTransaction())
                {
                    try
                    {
                        //移除原未单子内容
                        transaction.ExecuteNonQuery("delete from pendingOrderItem where userId=@userId and pendingOrderUid=@pendingOrderUid",
                            CreateDbParameter("@userId", formOrder.UserId),
                            CreateDbParameter("@pendingOrderUid", formOrder.Uid)
                        );
                        // Both order rows are deleted before either is inserted again, so the
                        // inserts below cannot collide with the old rows.
                        transaction.ExecuteNonQuery("delete from pendingOrder where userId=@userId and uid=@uid",
                            CreateDbParameter("@userId", formOrder.UserId),
                            CreateDbParameter("@uid", formOrder.Uid)
                        );
                        //移除目标单子内容(因为转菜后会把转菜后的总数据全部传过来)
                        transaction.ExecuteNonQuery("delete from pendingOrderItem where userId=@userId and pendingOrderUid=@pendingOrderUid",
                            CreateDbParameter("@userId", toOrder.UserId),
                            CreateDbParameter("@pendingOrderUid", toOrder.Uid)
                        );
                        // The target order is removed as well, because the incoming toItems
                        // already hold its full item list after the move.
                        transaction.ExecuteNonQuery("delete from pendingOrder where userId=@userId and uid=@uid",
                            CreateDbParameter("@userId", toOrder.UserId),
                            CreateDbParameter("@uid", toOrder.Uid)
                        );
                        //原单
                        if (fromItems != null && fromItems.Count() > 0)
                        {
                            // The source order is inserted again only when items remain. When none
                            // remain, it is not inserted, so it ends up deleted, and its table
                            // status is set to 1 instead.
                            Add(transaction, formOrder, fromItems);
                        }
                        else
                        {
                            //当原单子转菜后没菜时，桌台被清空
                            transaction.ExecuteNonQuery("update tableStatus set status= 1 where userId=@userId and uid=@uid", CreateDbParameter("@userId", formOrder.UserId), CreateDbParameter("@uid", formOrder.TableStatusUid));
                        }
                        //目标单子
                        Add(transaction, toOrder, toItems);
                        // As in Add, the target's table status is updated only when the target
                        // order links to a table with a uid greater than 0.
                        if (toOrder != null && toOrder.TableStatusUid > 0)
                        {
                            var tableStatusService = new TableStatusService();
                            tableStatusService.UpdateOrderInfo(transaction, toOrder, TableInStatus.Ordered);
                        }
                        // The deletes, both inserts and the status updates commit together, so an
                        // item is never stored under both orders or under neither.
                        transaction.Commit();
                        result = true;
                    }
                    catch (Exception ex)
                    {
                        LogHelper.LogError("转菜失败!", ex);
                        transaction.Rollback();
                        result = false;
                    }
                }
                return result;
            }
        }
        /// <summary>
        /// 开台，并下订单
        /// </summary>
        /// <param name="status"></param>
        /// <param name="order"></param>
        /// <param name="items"></param>
        /// <returns></returns>
        public bool KaiTaiAndAddPendingOrder(TableStatus status, PendingOrder order, IEnumerable<PendingOrderItem> items)
        {
            var isSuccess = false;
            using (DbConnection connection = CreateConnection())
            {
                using (DbTransaction transaction = connection.BeginTransaction())
                {
                    try
                    {
                        //加载历史开台记录
                        var sql = @"delete from tablestatus where uid =@uid and userId=@userId";
                        // Deletes any existing status row with this uid first, so the insert below
                        // cannot conflict with an existing row and the row ends up holding exactly
                        // the given values.
                        transaction.ExecuteNonQuery(sql, CreateDbParameter("@uid", status.Uid), CreateDbParameter("@userId", status.UserId));

                        // The placeholders match the names produced by
                        // CreateParametersForTableStatus.
                        var insertSql = "insert into tablestatus (userId,uid,regionUid,tableUid,peopleCount,childrenCount,status,pendingOrderUid,cashierUid,guiders,markNo,updatedDateTime,createdDateTime) "
                            + "VALUES (@userId,@uid,@regionUid,@tableUid,@peopleCount,@childrenCount,@status,@pendingOrderUid,@cashierUid,@guiders,@markNo,@updatedDateTime,@createdDateTime);";
                        // The status row is written before the order cleanup, so
                        // DeletePendingOrderExtend already sees its pendingOrderUid and does not
                        // treat the order it points to as unused.
                        transaction.ExecuteNonQuery(insertSql, CreateParametersForTableStatus(status));

                        //加载历史订单
                        DeletePendingOrderExtend(transaction, order.UserId, order.Uid);

                        // Inserts the order and its items with no payments.
                        Add(transaction, order, items);

                        transaction.Commit();
                        isSuccess = true;
                    }
                    catch (Exception ex)
                    {
                        LogHelper.LogError("开台并下单失败!", ex);
                        transaction.Rollback();
                        isSuccess = false;
                    }
                }
                return isSuccess;
            }
        }

        public PendingOrder GetPendingOrderBySourceNumber(string sourceNumber)
        {
            // Looks for a substring match on sourceNumber among rows with sourceType 1, building
            // the pattern with the SQL || concatenation operator. For example, "12" matches a
            // stored "A1203". The query has no ORDER BY, so when several rows match, the one
            // returned is not defined.
            var sql = @"select * from pendingOrder where sourceType = 1 and sourceNumber like '%'||@sourceNumber||'%'";
            using (DbConnection connection = CreateConnection())
            {
                var dt = connection.GetDataTable(DbProviderFactory, sql, CreateDbParameter("@sourceNumber", sourceNumber));
                // Only the first row is mapped to a PendingOrder.
                return dt.FirstOrDefault(o => Objects.PendingOrder.Create(o), true);
            }
        }

        /// <summary>
        /// Deletes the order's items, order row and payments, and sets its table status to 1, all
        /// in one transaction. Returns false after a logged rollback and true otherwise. Only the
        /// given order is touched; no cleanup of unused orders runs here.
        /// </summary>
        public bool DeletePendingOrder(PendingOrder order)
        {
            using (DbConnection connection = CreateConnection())
            {
                using (var transaction = connection.BeginTransaction())
                {
                    try
                    {
                        // The rows are matched by both userId and uid, so an order with the same
                        // uid under a different userId is left alone.
                        transaction.ExecuteNonQuery("delete from pendingOrderItem where userId=@userId and pendingOrderUid=@pendingOrderUid",
                            CreateDbParameter("@userId", order.UserId),
                            CreateDbParameter("@pendingOrderUid", order.Uid)
                        );
                        transaction.ExecuteNonQuery("delete from pendingOrder where userId=@userId and uid=@uid",
                            CreateDbParameter("@userId", order.UserId),
                            CreateDbParameter("@uid", order.Uid)
                        );
                        transaction.ExecuteNonQuery("delete from pendingorderpayment where userId=@userId and pendingOrderUid=@pendingOrderUid",
                            CreateDbParameter("@userId", order.UserId),
                            CreateDbParameter("@pendingOrderUid", order.Uid)
                        );
                        //更新餐台为自由状态 corresponding db column StatusName="自由"
                        transaction.ExecuteNonQuery("update tableStatus set status= 1 where userId=@userId and uid=@tableStatusUid", CreateDbParameter("@userId", order.UserId), CreateDbParameter("@tableStatusUid", order.TableStatusUid));
                        // Without this commit, disposing the transaction would discard the deletes
                        // and the status change.
                        transaction.Commit();
                    }
                    catch (Exception ex)
                    {
                        LogHelper.LogError("删除PendingOrder失败!", ex);
                        transaction.Rollback();
                        return false;
                    }
                }
                // Reached only when the commit did not throw.
                return true;
            }
        }
        /// <summary>
        /// 同步数据完成,支持批量操作
        /// </summary>
        /// <param name="orders">完成的订单集合</param>
        /// <param name="isClearTable">是否清台</param>
        /// <returns></returns>
        public bool ConfirmPendingOrders(List<PendingOrder> orders, bool isClearTable)
        {
            // Works on all the given orders in one transaction, so one failure rolls every order
            // back and returns false. An empty list commits nothing and returns true. A null list
            // throws inside the try block and returns false.
            using (DbConnection connection = CreateConnection())
            {
                using (var transaction = connection.BeginTransaction())
                {
                    try
                    {
                        // Each order's rows are removed, and then its table status row is either
                        // deleted or set to 5, depending on isClearTable.
                        foreach (var order in orders)
                        {
                            // Besides removing this order's rows, DeletePendingOrderExtend also
                            // removes any orders that no table status refers to.
                            DeletePendingOrderExtend(transaction, order.UserId, order.Uid);
                            // With isClearTable, the status row named by TableStatusUid is deleted
                            // outright. Otherwise it is kept with status 5, which the comment
                            // below maps to checked out.
                            if (isClearTable)
                            {
                                transaction.ExecuteNonQuery("delete from tableStatus where userId=@userId and uid=@uid",
                                  CreateDbParameter("@userId", order.UserId),
                                  CreateDbParameter("@uid", order.TableStatusUid));
                            }
                            else
                            {
                                //已下订单但未付款的单，更改餐台状态为已结账 corresponding table colum StatusName='已结账'
                                transaction.ExecuteNonQuery("update tableStatus set status= 5 where userId=@userId and uid=@uid",
                                    CreateDbParameter("@userId", order.UserId),
                                    CreateDbParameter("@uid", order.TableStatusUid));
                            }
                        }
                        // Commits the deletions and status changes for every order in the list
                        // together.
                        transaction.Commit();
                    }
                    catch (Exception ex)
                    {
                        LogHelper.LogError("完成PendingOrders失败!", ex);
                        transaction.Rollback();
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// 锁定订单
        /// </summary>
        /// <param name="pendingOrderUid">订单单号</param>
        /// <param name="state">订单状态，该状态可用于结账功能</param>
        /// <param name="currentState">当锁定失败时，返回锁定的状态</param>
        /// <returns></returns>
        public bool LockPendingOrderState(int userId, long pendingOrderUid, PendingOrderState state, out PendingOrderState currentState)
        {
            // Sets the lock as a compare-and-set: the update matches only while lock is 0, so when
            // two callers race, only one sees an affected row and the other gets false.
            var escapeSql = "update pendingOrder set state =@state,lock = 1 where uid =@pendingOrderUid AND userId=@userId and lock =0 ";
            var getStateSql = "select state from pendingOrder where uid =@pendingOrderUid AND userId=@userId";
            var result = false;
            // Starts as Unknown, so a failed lock whose state cannot be read still reports
            // Unknown.
            currentState = PendingOrderState.Unknown;
            object ostate = null;
            using (DbConnection connection = CreateConnection())
            {
                // Sets the new state and lock = 1 in one statement, so no other caller can observe
                // the lock set while the state is still the old one.
                result = connection.ExecuteNonQuery(escapeSql, CreateDbParameter("@state", (short)state),
                    CreateDbParameter("@pendingOrderUid", pendingOrderUid),
                    CreateDbParameter("@userId", userId)) > 0;
                // The current state is read only when the lock failed, either because the order is
                // already locked or because no row matched.
                if (!result)
                    ostate = connection.ExecuteScalar(getStateSql, CreateDbParameter("@pendingOrderUid", pendingOrderUid),
                        CreateDbParameter("@userId", userId));
            }
            // When the lock succeeds, the reported state is the one just written, with no extra
            // read.
            if (result)
            {
                currentState = state;
            }
            else if (!Enum.TryParse(ostate == null ? null : ostate.ToString(), out currentState))
            {
                // Enum.TryParse accepts the stored number as a string; for example, a scalar of 2
                // becomes the member with value 2. A missing row gives a null scalar, TryParse
                // fails, and the state stays Unknown.
                currentState = PendingOrderState.Unknown;
            }
            return result;
        }

        /// <summary>
        /// 解锁订单
        /// </summary>
        /// <param name="pendingOrderUid">订单单号</param>
        public bool UnlockPendingOrderState(int userId, long pendingOrderUid)
        {
            // Returns true when a matching row exists, whether or not it was locked; lock is
            // cleared with no check on its current value.
            var result = false;
            // Clears only the lock and leaves the state written by LockPendingOrderState
            // unchanged.
            var escapeSql = "update pendingOrder set lock =0 where uid =@pendingOrderUid AND userId=@userId";
            using (DbConnection connection = CreateConnection())
            {
                result = connection.ExecuteNonQuery(escapeSql, CreateDbParameter("@pendingOrderUid", pendingOrderUid), CreateDbParameter("@userId", userId)) > 0;
            }
            return result;
        }

        /// <summary>
        /// Reads one order and its child rows on the caller's connection with three queries that
        /// share one parameter array. The item and payment queries find their rows through a
        /// subquery on the same uid and userId, so child rows are returned only when the order row
        /// exists for that userId.
        /// </summary>
        private PendingOrderExtend GetOrder(DbConnection conn, int? userId, long pendingOrderUid)
        {
            var sqlOrder = "select * from PendingOrder where uid =@pendingOrderUid and userId= @userId";
            var sqlOrderItem = "select * from PendingOrderItem where PendingOrderUid in (select Uid from PendingOrder where uid =@pendingOrderUid and userId= @userId)";
            var sqlPayments = "select * from PendingOrderPayment where PendingOrderUid in (select Uid from PendingOrder where uid =@pendingOrderUid and userId= @userId)";
            // The same two parameters are passed to all three queries.
            var parameters = new DbParameter[] { CreateDbParameter("@pendingOrderUid", pendingOrderUid), CreateDbParameter("@userId", userId) };
            var dt = conn.GetDataTable(DbProviderFactory, sqlOrder, parameters);
            var dt2 = conn.GetDataTable(DbProviderFactory, sqlOrderItem, parameters);
            var dt3 = conn.GetDataTable(DbProviderFactory, sqlPayments, parameters);
            // Maps the first order row, if any. The item and payment tables are mapped in full.
            var orders = dt.FirstOrDefault(o => PendingOrder.Create(o), true);
            var orderItems = dt2.ToObjects(o => PendingOrderItem.Create(o), true);
            var orderPayments = dt3.ToObjects(o => PendingOrderPayment.Create(o), true);

            var pendingOrderExtend = new PendingOrderExtend();
            pendingOrderExtend.Order = orders;
            // Keeps only the child rows whose PendingOrderUid equals the mapped order's Uid, which
            // the subquery already ensures.
            pendingOrderExtend.Items = orderItems.Where(o => o.PendingOrderUid == orders.Uid).ToList();
            pendingOrderExtend.Payments = orderPayments.Where(o => o.PendingOrderUid == orders.Uid).ToList();

            return pendingOrderExtend;
        }

        /// <summary>
        /// 获取订单列表
        /// </summary>
        /// <returns></returns>
        public IEnumerable<PendingOrderExtend> GetOrders(int userId)
        {
            // Returns every order of the userId whose state is not 4, each with its items and
            // payments. An empty list is returned when none match.
            var orders = new List<PendingOrderExtend>();
            // The state filter is repeated in the item and payment subqueries, so only children of
            // the returned orders are loaded.
            var sqlOrder = "select * from PendingOrder where state <>4 and userId= @userId";
            var sqlOrderItem = "select * from PendingOrderItem where PendingOrderUid in (select Uid from PendingOrder where state <>4 and userId= @userId)";
            var sqlPayments = "select * from PendingOrderPayment where PendingOrderUid in (select Uid from PendingOrder where state <>4 and userId= @userId)";
            var parameter = CreateDbParameter("@userId", userId);
            System.Data.DataTable dt, dt2, dt3;
            // The connection is closed before the rows are mapped; the mapping and grouping below
            // work only on the loaded DataTables.
            using (DbConnection connection = CreateConnection())
            {
                dt = connection.GetDataTable(DbProviderFactory, sqlOrder, parameter);
                dt2 = connection.GetDataTable(DbProviderFactory, sqlOrderItem, parameter);
                dt3 = connection.GetDataTable(DbProviderFactory, sqlPayments, parameter);
            }
            // All items and payments of all matching orders come back in one table each, and the
            // loop below splits them up by PendingOrderUid.
            var pendingOrders = dt.ToObjects(o => PendingOrder.Create(o), true);
            var pendingOrderItems = dt2.ToObjects(o => PendingOrderItem.Create(o), true);
            var pendingOrderPayments = dt3.ToObjects(o => PendingOrderPayment.Create(o), true);
            // Each order scans the full item and payment lists. For example, if order 10 has items
            // a and b and order 11 has item c, the filter puts a and b under 10 and c under 11.
            foreach (var order in pendingOrders)
            {
                var pendingOrderExtend = new PendingOrderExtend();
                pendingOrderExtend.Order = order;
                pendingOrderExtend.Items = pendingOrderItems.Where(o => o.PendingOrderUid == order.Uid).ToList();
                pendingOrderExtend.Payments = pendingOrderPayments.Where(o => o.PendingOrderUid == order.Uid).ToList();
                orders.Add(pendingOrderExtend);
            }

            return orders;
        }

        /// <summary>
        /// Builds the parameters for the tablestatus insert in KaiTaiAndAddPendingOrder; each name
        /// must match a placeholder in insertSql there. Status is stored as a short.
        /// </summary>
        private DbParameter[] CreateParametersForTableStatus(PeltaLin.HostExtension.Objects.TableStatus status)
        {
            return new DbParameter[] {
                CreateDbParameter("@userId",status.UserId),
                CreateDbParameter("@uid",status.Uid),
                CreateDbParameter("@regionUid",status.RegionUid),
                CreateDbParameter("@tableUid",status.TableUid),
                CreateDbParameter("@peopleCount",status.PeopleCount),
                CreateDbParameter("@childrenCount",status.ChildrenCount),
                CreateDbParameter("@status",(short)status.Status),
                CreateDbParameter("@pendingOrderUid",status.PendingOrderUid),
                CreateDbParameter("@cashierUid",status.CashierUid),
                CreateDbParameter("@guiders",status.Guiders),
                CreateDbParameter("@markNo",status.MarkNo),
                CreateDbParameter("@updatedDateTime",status.UpdatedDateTime),
                CreateDbParameter("@createdDateTime",status.CreatedDateTime)};
        }
    }
}
