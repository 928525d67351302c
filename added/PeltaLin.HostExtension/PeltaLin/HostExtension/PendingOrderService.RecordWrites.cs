/*
 * Stores a whole order and a table session by deleting the stored rows of the uid and inserting
 * the request's values again. SaveOrderExtend and SaveTableStatus take any executor, so the caller
 * decides whether they run inside a transaction. PartPayOnline uses them in one transaction to
 * split a partly paid bill into two orders. It then builds the sync dto from the rows as written.
 * Each written row gets the version the caller's object carries plus one, a live del flag and a
 * fresh update time.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using PeltaLin.HostExtension.Objects;
using PeltaLin.Persistence;
using PendingOrderExtend = PeltaLin.Domain.Objects.PendingOrderExtend;
using TableStatus = PeltaLin.Domain.Objects.TableStatus;

namespace PeltaLin.HostExtension
{
    /// <summary>
    /// Writes a whole order (header, lines, payments) and a table session given as the Domain's
    /// records: the stored rows of the uid are replaced, the row moves to the next version of the
    /// one the terminal sent, and the columns are those the host's own inserts write, with the
    /// version, group, soft-delete flag and UpdatedBy beside them.
    /// </summary>
    partial class PendingOrderService
    {
        /// <summary>
        /// 部分在线支付: the paid part is stored as its own order and the unpaid rest as an order on
        /// its own table session.
        /// </summary>
        public bool PartPayOnline(int userId, PendingOrderExtend paidOrderExtend, TableStatus unPaidTableStatus, PendingOrderExtend unPaidOrderExtend,
            out string msg, out ChangeTableStatusAndPendingOrderSimpleDto simpleDto)
        {
            msg = null;
            simpleDto = null;
            using (var conn = CreateHostConn(userId))
            {
                // Only the paid order's uid is checked, on the plain connection before the
                // transaction opens; the unpaid order can be a new uid. When the check fails,
                // simpleDto stays null.
                if (!hasPendingOrder(conn, userId, paidOrderExtend.Order.Uid))
                {
                    msg = "订单已不存在，请刷新后操作！";
                    return false;
                }
                using (var tran = conn.BeginTransaction())
                {
                    // The paid order is written first. The unpaid session is then tied to the
                    // unpaid order and saved, and only after that does the unpaid order take the
                    // session's uid, so the two rows point at each other once committed.
                    SaveOrderExtend(tran, userId, paidOrderExtend);
                    unPaidTableStatus.UserId = userId;
                    unPaidTableStatus.PendingOrderUid = unPaidOrderExtend.Order.Uid;
                    SaveTableStatus(tran, unPaidTableStatus);
                    unPaidOrderExtend.Order.TableStatusUid = unPaidTableStatus.Uid;
                    SaveOrderExtend(tran, userId, unPaidOrderExtend);
                    // Commit runs only after all three writes have returned, so the two orders and
                    // the new session land together.
                    tran.Commit();
                }
            }
            // The dto lists both orders and is built only after the commit.
            simpleDto = CreateOrderDto(userId, new List<long> { paidOrderExtend.Order.Uid, unPaidOrderExtend.Order.Uid });
            // A paid order with no session (TableStatusUid 0) drops out here. Paid on session 12
            // with the unpaid part on session 15 gives {12, 15}; if both carry 15, Distinct leaves
            // {15}.
            var statusUids = new[] { paidOrderExtend.Order.TableStatusUid, unPaidTableStatus.Uid }.Where(i => i > 0).Distinct();
            var statuses = new TableStatusService().GetTableStatusByUids(userId, statusUids).ToList();
            simpleDto.TableStatuses = statuses;
            // TableUids are taken from the sessions found, so a session uid with no live row adds
            // no table.
            simpleDto.TableUids = statuses.Select(i => i.TableUid).Distinct().ToList();
            return true;
        }

        /// <summary>
        /// Replaces everything stored for the order's uid: items, payments and header are deleted,
        /// then the header and items are inserted from orderExtend and the payments are handed to
        /// ReplacePayments. All of it runs on the given executor, so a caller's transaction covers
        /// the whole replace.
        /// </summary>
        internal void SaveOrderExtend(ISQLExecutor executor, int userId, PendingOrderExtend orderExtend)
        {
            var order = orderExtend.Order;
            // The stored row always takes the userId argument, whatever the order object carried;
            // the caller's object is changed too.
            order.UserId = userId;
            // One timestamp is shared by the header and every item, so they all get the same
            // updatedDateTime.
            var now = DateTime.Now;
            // Lines and payments are deleted before the header, and both of them before anything
            // is inserted.
            executor.ExecuteNonQuery("delete from pendingOrderItem where userId = @userId and pendingOrderUid = @uid", CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@uid", order.Uid));
            executor.ExecuteNonQuery("delete from pendingOrderPayment where userId = @userId and pendingOrderUid = @uid", CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@uid", order.Uid));
            executor.ExecuteNonQuery("delete from pendingOrder where userId = @userId and uid = @uid", CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@uid", order.Uid));
            // The header is always inserted live (del 0). Its version is the one on the object
            // plus one: an order sent at version 4 is stored at 5. A CreatedDateTime of
            // DateTime.MinValue counts as unset and becomes now, so a new order gets a creation
            // time and a resent one keeps its own.
            executor.ExecuteNonQuery("insert into pendingOrder (uid, userId, wipeZero, discount, promotionDiscount, manualDiscount, serviceFee, totalProfit, totalAmount, "
                + "unpaidAmount, taxAmount, originalTotalAmount, receivedAmount, peopleCount, remark, guiders, customerUid, cashierUid, tableUid, regionUid, orderTagUids, "
                + "sourceType, sourceUid, sourceNumber, state, createdDateTime, updatedDateTime, quantity, tableStatusUid, deposit, groupUid, orderNo, rowVersion, del, updatedBy) "
                + "values (@uid, @userId, @wipeZero, @discount, @promotionDiscount, @manualDiscount, @serviceFee, @totalProfit, @totalAmount, @unpaidAmount, @taxAmount, "
                + "@originalTotalAmount, @receivedAmount, @peopleCount, @remark, @guiders, @customerUid, @cashierUid, @tableUid, @regionUid, @orderTagUids, @sourceType, "
                + "@sourceUid, @sourceNumber, @state, @createdDateTime, @updatedDateTime, @quantity, @tableStatusUid, @deposit, @groupUid, @orderNo, @rowVersion, 0, @updatedBy)",
                P("@uid", order.Uid), P("@userId", userId), P("@wipeZero", order.WipeZero), P("@discount", order.Discount), P("@promotionDiscount", order.PromotionDiscount),
                P("@manualDiscount", order.ManualDiscount), P("@serviceFee", order.ServiceFee), P("@totalProfit", order.TotalProfit), P("@totalAmount", order.TotalAmount),
                P("@unpaidAmount", order.UnpaidAmount), P("@taxAmount", order.TaxAmount), P("@originalTotalAmount", order.OriginalTotalAmount), P("@receivedAmount", order.ReceivedAmount),
                P("@peopleCount", order.PeopleCount), P("@remark", order.Remark), P("@guiders", order.Guiders), P("@customerUid", order.CustomerUid), P("@cashierUid", order.CashierUid),
                P("@tableUid", order.TableUid), P("@regionUid", order.RegionUid), CreateHostDbParameter("@orderTagUids", order.OrderTagUids, true), P("@sourceType", (short)order.SourceType),
                P("@sourceUid", order.SourceUid), P("@sourceNumber", order.SourceNumber), P("@state", (short)order.State),
                P("@createdDateTime", order.CreatedDateTime == DateTime.MinValue ? now : order.CreatedDateTime), P("@updatedDateTime", now), P("@quantity", order.Quantity),
                P("@tableStatusUid", order.TableStatusUid), P("@deposit", order.Deposit), P("@groupUid", order.GroupUid), P("@orderNo", order.OrderNo),
                P("@rowVersion", order.RowVersion + 1), P("@updatedBy", order.UpdatedBy));
            // A null Items list inserts no lines. The stored lines were already deleted above, so
            // the order is left with none.
            foreach (var item in orderExtend.Items ?? Enumerable.Empty<PeltaLin.Domain.Objects.PendingOrderItem>())
            {
                // Each line is tied to the header's uid, not to any order uid the item carries,
                // and keeps its own Del value rather than a forced 0.
                executor.ExecuteNonQuery("insert into pendingOrderItem (userId, uid, pendingOrderUid, productUid, isNullCodeProduct, buyPrice, systemPrice, sellPrice, customerPrice, "
                    + "customerDiscount, manualDiscount, promotionDiscount, quantity, sellPriceWithoutTax, taxFee, promotionComboGroupBatchNo, promotionComboGroupUid, "
                    + "promotionComboGroupQuantity, promotionComboGroupName, promotionComboGroupSystemPrice, promotionComboGroupSellPrice, promotionComboGroupRuleUid, productName, "
                    + "barcode, scanBarcode, totalProfit, subTotal, giveReason, orderBatchUid, orderBatch, productAttributes, guiders, discountDetails, dishesStatus, createdDateTime, "
                    + "updatedDateTime, remark, productAttributeSubtotal, discountedProductAttributeSubtotal, promotionalPrice, del) values (@userId, @uid, @pendingOrderUid, @productUid, "
                    + "@isNullCodeProduct, @buyPrice, @systemPrice, @sellPrice, @customerPrice, @customerDiscount, @manualDiscount, @promotionDiscount, @quantity, @sellPriceWithoutTax, "
                    + "@taxFee, @promotionComboGroupBatchNo, @promotionComboGroupUid, @promotionComboGroupQuantity, @promotionComboGroupName, @promotionComboGroupSystemPrice, "
                    + "@promotionComboGroupSellPrice, @promotionComboGroupRuleUid, @productName, @barcode, @scanBarcode, @totalProfit, @subTotal, @giveReason, @orderBatchUid, "
                    + "@orderBatch, @productAttributes, @guiders, @discountDetails, @dishesStatus, @createdDateTime, @updatedDateTime, @remark, @productAttributeSubtotal, "
                    + "@discountedProductAttributeSubtotal, @promotionalPrice, @del)",
                    P("@userId", userId), P("@uid", item.Uid), P("@pendingOrderUid", order.Uid), P("@productUid", item.ProductUid), P("@isNullCodeProduct", item.IsNullCodeProduct),
                    P("@buyPrice", item.BuyPrice), P("@systemPrice", item.SystemPrice), P("@sellPrice", item.SellPrice), P("@customerPrice", item.CustomerPrice),
                    P("@customerDiscount", item.CustomerDiscount), P("@manualDiscount", item.ManualDiscount), P("@promotionDiscount", item.PromotionDiscount), P("@quantity", item.Quantity),
                    P("@sellPriceWithoutTax", item.SellPriceWithoutTax), P("@taxFee", item.TaxFee), P("@promotionComboGroupBatchNo", item.PromotionComboGroupBatchNo),
                    P("@promotionComboGroupUid", item.PromotionComboGroupUid), P("@promotionComboGroupQuantity", item.PromotionComboGroupQuantity),
                    P("@promotionComboGroupName", item.PromotionComboGroupName), P("@promotionComboGroupSystemPrice", item.PromotionComboGroupSystemPrice),
                    P("@promotionComboGroupSellPrice", item.PromotionComboGroupSellPrice), P("@promotionComboGroupRuleUid", item.PromotionComboGroupRuleUid),
                    P("@productName", item.ProductName), P("@barcode", item.Barcode), P("@scanBarcode", item.ScanBarcode), P("@totalProfit", item.TotalProfit), P("@subTotal", item.SubTotal),
                    P("@giveReason", item.GiveReason), P("@orderBatchUid", item.OrderBatchUid), CreateHostDbParameter("@orderBatch", item.OrderBatch, true),
                    CreateHostDbParameter("@productAttributes", item.ProductAttributes, true), P("@guiders", item.Guiders), P("@discountDetails", item.DiscountDetails),
                    P("@dishesStatus", (short)item.DishesStatus), P("@createdDateTime", item.CreatedDateTime == DateTime.MinValue ? now : item.CreatedDateTime), P("@updatedDateTime", now),
                    P("@remark", item.Remark), P("@productAttributeSubtotal", item.ProductAttributeSubtotal), P("@discountedProductAttributeSubtotal", item.DiscountedProductAttributeSubtotal),
                    P("@promotionalPrice", item.PromotionalPrice), P("@del", item.Del));
            }
            // Payments are replaced last and get the order's session uid as well as its own uid.
            ReplacePayments(executor, userId, order.Uid, order.TableStatusUid, orderExtend.Payments);
        }

        /// <summary>
        /// Replaces a session row by delete and insert, keyed by status.UserId; the callers set
        /// UserId before calling. The row is written live, at version RowVersion + 1, with
        /// updatedDateTime now; a MinValue CreatedDateTime becomes now.
        /// </summary>
        internal void SaveTableStatus(ISQLExecutor executor, TableStatus status)
        {
            var now = DateTime.Now;
            executor.ExecuteNonQuery("delete from tableStatus where userId = @userId and uid = @uid", P("@userId", status.UserId), P("@uid", status.Uid));
            executor.ExecuteNonQuery("insert into tableStatus (userId, uid, groupUid, regionUid, tableUid, peopleCount, childrenCount, status, pendingOrderUid, cashierUid, guiders, markNo, "
                + "updatedDateTime, createdDateTime, customerUid, remark, isPrepare, sourceType, sourceUid, sourceNumber, deposit, rowVersion, del, updatedBy) values (@userId, @uid, "
                + "@groupUid, @regionUid, @tableUid, @peopleCount, @childrenCount, @status, @pendingOrderUid, @cashierUid, @guiders, @markNo, @updatedDateTime, @createdDateTime, "
                + "@customerUid, @remark, @isPrepare, @sourceType, @sourceUid, @sourceNumber, @deposit, @rowVersion, 0, @updatedBy)",
                P("@userId", status.UserId), P("@uid", status.Uid), P("@groupUid", status.GroupUid), P("@regionUid", status.RegionUid), P("@tableUid", status.TableUid),
                P("@peopleCount", status.PeopleCount), P("@childrenCount", status.ChildrenCount), P("@status", (short)status.Status), P("@pendingOrderUid", status.PendingOrderUid),
                P("@cashierUid", status.CashierUid), P("@guiders", status.Guiders), P("@markNo", status.MarkNo), P("@updatedDateTime", now),
                P("@createdDateTime", status.CreatedDateTime == DateTime.MinValue ? now : status.CreatedDateTime), P("@customerUid", status.CustomerUid), P("@remark", status.Remark),
                P("@isPrepare", status.IsPrepare), P("@sourceType", (short)status.SourceType), P("@sourceUid", status.SourceUid), P("@sourceNumber", status.SourceNumber),
                P("@deposit", status.Deposit), P("@rowVersion", status.RowVersion + 1), P("@updatedBy", status.UpdatedBy));
        }

        /// <summary>
        /// Shorthand for CreateHostDbParameter with its default handling of the value.
        /// </summary>
        private DbParameter P(string name, object value)
        {
            return CreateHostDbParameter(name, value);
        }
    }
}
