/*
 * Stores pending orders and their child rows (items, payments and refund items) in a host database
 * through an ISQLExecutor, reading a few lookups back the same way. Four private builders turn
 * each domain object into a parameter array, and the insert and update statements bind those
 * arrays by name. Single-row helpers report success as "at least one row affected". Composite
 * operations chain these helpers and stop at the first false. Public entry points open a
 * connection with CreateHostConn, begin a transaction, run the composite steps, and commit on
 * success; on a false result or an exception they roll back, and exceptions are logged. Internal
 * members take the caller's executor instead, so several of them can share one transaction.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using PeltaLin.HostExtension.Common;
using PeltaLin.Persistence;

namespace PeltaLin.HostExtension.DataServices.Client
{
    /// <summary>
    /// Holds no fields, so every call works only through the executor it is given or the connection
    /// it opens. CreateHostDbParameter, CreateHostConn and BatchAdd are not declared here, so they
    /// come from BaseDataService. TableStatusClientService and the coupon services are created
    /// fresh inside each method that needs them.
    /// </summary>
    class PendingOrderClientService : BaseDataService
    {
        private DbParameter[] CreateParametersForOrder(PendingOrder order)
        {
            return new[]
            {
                CreateHostDbParameter("@uid", order.Uid)
                , CreateHostDbParameter("@userId", order.UserId)
                , CreateHostDbParameter("@wipeZero", order.WipeZero)
                , CreateHostDbParameter("@discount", order.Discount)
                , CreateHostDbParameter("@entirePrice", order.EntirePrice)
                , CreateHostDbParameter("@isFreeDiscount", order.IsFreeDiscount)
                , CreateHostDbParameter("@promotionDiscount", order.PromotionDiscount)
                , CreateHostDbParameter("@manualDiscount", order.ManualDiscount)
                , CreateHostDbParameter("@serviceFee", order.ServiceFee)
                , CreateHostDbParameter("@totalProfit", order.TotalProfit)
                , CreateHostDbParameter("@totalAmount", order.TotalAmount)
                , CreateHostDbParameter("@unpaidAmount", order.UnpaidAmount)
                , CreateHostDbParameter("@taxAmount", order.TaxAmount)
                , CreateHostDbParameter("@originalTotalAmount", order.OriginalTotalAmount)
                , CreateHostDbParameter("@receivedAmount", order.ReceivedAmount)
                , CreateHostDbParameter("@peopleCount", order.PeopleCount)
                , CreateHostDbParameter("@remark", order.Remark)
                , CreateHostDbParameter("@guiders", order.Guiders)
                , CreateHostDbParameter("@customerUid", order.CustomerUid)
                , CreateHostDbParameter("@cashierUid", order.CashierUid)
                , CreateHostDbParameter("@tableUid", order.TableUid)
                , CreateHostDbParameter("@regionUid", order.RegionUid)
                , CreateHostDbParameter("@orderTagUids", order.OrderTagUids, true)
                , CreateHostDbParameter("@sourceType", order.SourceType)
                , CreateHostDbParameter("@sourceUid", order.SourceUid)
                , CreateHostDbParameter("@sourceNumber", order.SourceNumber)
                , CreateHostDbParameter("@state", (short) order.State)
                , CreateHostDbParameter("@busiCreateDateTime", order.BusiCreateDateTime)
                , CreateHostDbParameter("@createdDateTime", order.CreatedDateTime)
                , CreateHostDbParameter("@updatedDateTime", order.UpdatedDateTime)
                , CreateHostDbParameter("@quantity", order.Quantity)
                , CreateHostDbParameter("@lock", order.Lock)
                , CreateHostDbParameter("@tableStatusUid", order.TableStatusUid)
                , CreateHostDbParameter("@deposit", order.Deposit)
                , CreateHostDbParameter("@serviceFeeState", order.ServiceFeeState)
                , CreateHostDbParameter("@oriServiceFee", order.OriServiceFee)
                , CreateHostDbParameter("@ticketReferFrom", order.TicketReferFrom)
                , CreateHostDbParameter("@groupUid", order.GroupUid)
                , CreateHostDbParameter("@rowVersion", order.RowVersion)
                , CreateHostDbParameter("@fullRowVersion", order.FullRowVersion)
                , CreateHostDbParameter("@serviceFeeInfos", JsonHelper.ToJson(order.ServiceFeeInfos))
                , CreateHostDbParameter("@additionalInfo", JsonHelper.ToJson(order.AdditionalInfo))
                , CreateHostDbParameter("@customerRewardPoint", order.CustomerRewardPoint)
                , CreateHostDbParameter("@orderNo", order.OrderNo)
                , CreateHostDbParameter("@isHotpotBase", order.IsHotpotBase)
                , CreateHostDbParameter("@hotpotType", order.HotpotType)
                , CreateHostDbParameter("@ticketUid", order.TicketUid)
                , CreateHostDbParameter("@tipFee", order.TipFee)
            };
        }

        private DbParameter[] CreateParametersForOrderItem(PendingOrderItem orderItem, string suff = "")
        {
            return new[]
            {
                CreateHostDbParameter("@userId" + suff, orderItem.UserId),
                CreateHostDbParameter("@uid" + suff, orderItem.Uid),
                CreateHostDbParameter("@pendingOrderUid" + suff, orderItem.PendingOrderUid),
                CreateHostDbParameter("@productUid" + suff, orderItem.ProductUid),
                CreateHostDbParameter("@isNullCodeProduct" + suff, orderItem.IsNullCodeProduct),
                CreateHostDbParameter("@buyPrice" + suff, orderItem.BuyPrice),
                CreateHostDbParameter("@systemPrice" + suff, orderItem.SystemPrice),
                CreateHostDbParameter("@sellPrice" + suff, orderItem.SellPrice),
                CreateHostDbParameter("@promotionalPrice" + suff, orderItem.PromotionalPrice),
                CreateHostDbParameter("@customerPrice" + suff, orderItem.CustomerPrice),
                CreateHostDbParameter("@customerDiscount" + suff, orderItem.CustomerDiscount),
                CreateHostDbParameter("@manualDiscount" + suff, orderItem.ManualDiscount),
                CreateHostDbParameter("@manualPrice" + suff, orderItem.ManualPrice),
                CreateHostDbParameter("@manualAmount" + suff, orderItem.ManualAmount),
                CreateHostDbParameter("@promotionDiscount" + suff, orderItem.PromotionDiscount),
                CreateHostDbParameter("@productAttributeSubtotal" + suff, orderItem.ProductAttributeSubtotal),
                CreateHostDbParameter("@discountedProductAttributeSubtotal" + suff, orderItem.DiscountedProductAttributeSubtotal),
                CreateHostDbParameter("@quantity" + suff, orderItem.Quantity),
                CreateHostDbParameter("@sellPriceWithoutTax" + suff, orderItem.SellPriceWithoutTax),
                CreateHostDbParameter("@taxFee" + suff, orderItem.TaxFee),
                CreateHostDbParameter("@promotionComboGroupBatchNo" + suff, orderItem.PromotionComboGroupBatchNo),
                CreateHostDbParameter("@promotionComboGroupUid" + suff, orderItem.PromotionComboGroupUid),
                CreateHostDbParameter("@promotionComboGroupQuantity" + suff, orderItem.PromotionComboGroupQuantity),
                CreateHostDbParameter("@promotionComboGroupName" + suff, orderItem.PromotionComboGroupName),
                CreateHostDbParameter("@promotionComboGroupSystemPrice" + suff, orderItem.PromotionComboGroupSystemPrice),
                CreateHostDbParameter("@promotionComboGroupSellPrice" + suff, orderItem.PromotionComboGroupSellPrice),
                CreateHostDbParameter("@PromotionComboGroupRuleUid" + suff, orderItem.PromotionComboGroupRuleUid),
                CreateHostDbParameter("@standardPackage" + suff, orderItem.StandardPackage),
                CreateHostDbParameter("@productName" + suff, orderItem.ProductName),
                CreateHostDbParameter("@barcode" + suff, orderItem.Barcode),
                CreateHostDbParameter("@scanBarcode" + suff, orderItem.ScanBarcode),
                CreateHostDbParameter("@totalProfit" + suff, orderItem.TotalProfit),
                CreateHostDbParameter("@subTotal" + suff, orderItem.SubTotal),
                CreateHostDbParameter("@giveReason" + suff, orderItem.GiveReason),
                CreateHostDbParameter("@orderBatchUid" + suff, orderItem.OrderBatchUid),
                CreateHostDbParameter("@orderBatch" + suff, orderItem.OrderBatch, true),
                CreateHostDbParameter("@productAttributes" + suff, orderItem.ProductAttributes, true),
                CreateHostDbParameter("@guiders" + suff, orderItem.Guiders),
                CreateHostDbParameter("@discountDetails" + suff, orderItem.DiscountDetails),
                CreateHostDbParameter("@dishesStatus" + suff, (short) orderItem.DishesStatus),
                CreateHostDbParameter("@qualityCheckStatus" + suff, (short) orderItem.QualityCheckStatus),
                CreateHostDbParameter("@createdDateTime" + suff, orderItem.CreatedDateTime),
                CreateHostDbParameter("@updatedDateTime" + suff, orderItem.UpdatedDateTime),
                CreateHostDbParameter("@remark" + suff, orderItem.Remark),
                CreateHostDbParameter("@additionalInfo" + suff, JsonHelper.ToJson(orderItem.AdditionalInfo)),
                CreateHostDbParameter("@isWaitWeigh" + suff, orderItem.IsWaitWeigh),
                CreateHostDbParameter("@thirdCouponInfoUid" + suff, orderItem.ThirdCouponInfoUid),
                CreateHostDbParameter("@isHotpotBaseProduct" + suff, orderItem.IsHotpotBaseProduct),
                CreateHostDbParameter("@hotpotType" + suff, orderItem.HotpotType),
                CreateHostDbParameter("@customerPassProductUid" + suff, orderItem.CustomerPassProductUid),
                CreateHostDbParameter("@passProductUseTime" + suff, orderItem.PassProductUseTime),
                CreateHostDbParameter("@auxiliaryQuantity" + suff, orderItem.AuxiliaryQuantity),
                CreateHostDbParameter("@auxiliaryProductUnitUid" + suff, orderItem.AuxiliaryProductUnitUid),
                CreateHostDbParameter("@isPackBox" + suff, orderItem.IsPackBox),
                CreateHostDbParameter("@isPacked" + suff, orderItem.IsPacked)
            };
        }

        /// <summary>
        /// Built with the same suffix scheme as the item builder. This method is also handed to
        /// BatchAdd as a delegate during a full sync, so its signature (payment, suffix) has to
        /// stay compatible with that call. Values are bound as they are, with no casts or
        /// conversion.
        /// </summary>
        private DbParameter[] CreateParametersForPayment(PendingOrderPayment payment, string suff = "")
        {
            return new[]
            {
                CreateHostDbParameter("@id" + suff, payment.Id)
                , CreateHostDbParameter("@userId" + suff, payment.UserId)
                , CreateHostDbParameter("@uid" + suff, payment.Uid)
                , CreateHostDbParameter("@uidx" + suff, payment.Uidx)
                , CreateHostDbParameter("@pendingOrderUid" + suff, payment.PendingOrderUid)
                , CreateHostDbParameter("@tableStatusUid" + suff, payment.TableStatusUid)
                , CreateHostDbParameter("@payMethodCode" + suff, payment.PayMethodCode)
                , CreateHostDbParameter("@payMethod" + suff, payment.PayMethod)
                , CreateHostDbParameter("@payMethodCaption" + suff, payment.PayMethodCaption)
                , CreateHostDbParameter("@localOrderNo" + suff, payment.LocalOrderNo)
                , CreateHostDbParameter("@paymentId" + suff, payment.PaymentId)
                , CreateHostDbParameter("@extenalOrderNo" + suff, payment.ExtenalOrderNo)
                , CreateHostDbParameter("@code" + suff, payment.Code)
                , CreateHostDbParameter("@otherDatas" + suff, payment.OtherDatas)
                , CreateHostDbParameter("@amount" + suff, payment.Amount)
                , CreateHostDbParameter("@changeAmount" + suff, payment.ChangeAmount)
                , CreateHostDbParameter("@createdDateTime" + suff, payment.CreatedDateTime)
                , CreateHostDbParameter("@updatedDateTime" + suff, payment.UpdatedDateTime)
            };
        }

        /// <summary>
        /// Feeds AddPendingOrderRefundItem and UpdatePendingOrderRefundItem, and is passed to
        /// BatchAdd in the full-sync path. Changing a name here means changing the placeholder in
        /// every statement that uses it.
        /// </summary>
        private DbParameter[] CreateParametersForOrderRefundItem(PendingOrderRefundItem item, string suff = "")
        {
            return new[]
            {
                CreateHostDbParameter("@userId" + suff, item.UserId),
                CreateHostDbParameter("@uid" + suff, item.Uid),
                CreateHostDbParameter("@pendingOrderUid" + suff, item.PendingOrderUid),
                CreateHostDbParameter("@pendingOrderItemUid" + suff, item.PendingOrderItemUid),
                CreateHostDbParameter("@productUid" + suff, item.ProductUid),
                CreateHostDbParameter("@productName" + suff, item.ProductName),
                CreateHostDbParameter("@refundQuantity" + suff, item.RefundQuantity),
                CreateHostDbParameter("@refundTime" + suff, item.RefundTime),
                CreateHostDbParameter("@createdDateTime" + suff, item.CreatedDateTime),
                CreateHostDbParameter("@updatedDateTime" + suff, item.UpdatedDateTime),

                CreateHostDbParameter("@buyPrice" + suff, item.BuyPrice),
                CreateHostDbParameter("@sellPrice" + suff, item.SellPrice),
                CreateHostDbParameter("@systemPrice" + suff, item.SystemPrice),
                CreateHostDbParameter("@customerPrice" + suff, item.CustomerPrice),
                CreateHostDbParameter("@customerDiscount" + suff, item.CustomerDiscount),
                CreateHostDbParameter("@productAttributes" + suff, item.ProductAttributes, true),
                CreateHostDbParameter("@barcode" + suff, item.Barcode),
                CreateHostDbParameter("@remark" + suff, item.Remark),
                CreateHostDbParameter("@promotionComboGroupBatchNo" + suff, item.PromotionComboGroupBatchNo),
                CreateHostDbParameter("@promotionComboGroupUid" + suff, item.PromotionComboGroupUid),
                CreateHostDbParameter("@promotionComboGroupRuleUid" + suff, item.PromotionComboGroupRuleUid),
                CreateHostDbParameter("@promotionComboGroupName" + suff, item.PromotionComboGroupName),
                CreateHostDbParameter("@promotionComboGroupSystemPrice" + suff, item.PromotionComboGroupSystemPrice),
                CreateHostDbParameter("@promotionComboGroupSellPrice" + suff, item.PromotionComboGroupSellPrice),
                CreateHostDbParameter("@promotionComboGroupQuantity" + suff, item.PromotionComboGroupQuantity),
                CreateHostDbParameter("@cashierUid" + suff, item.CashierUid),
                CreateHostDbParameter("@updatedBy" + suff, item.UpdatedBy)
            };
        }

        #region 添加PendingOrder

        /// <summary>
        /// Copies RowVersion into FullRowVersion before the insert, so a new order starts with both
        /// stored versions equal. It then inserts the order, its items and, when payments is not
        /// null, the payments, stopping at the first step that returns false. Nothing is rolled
        /// back here: rows inserted before a failure stay unless the caller rolls back the
        /// transaction behind conn. items must not be null, because the foreach in
        /// AddPendingOrderItems would throw.
        /// </summary>
        internal bool Add(ISQLExecutor conn, PendingOrder order, IEnumerable<PendingOrderItem> items, IEnumerable<PendingOrderPayment> payments = null)
        {
            order.FullRowVersion = order.RowVersion;
            if (!AddPendingOrder(conn, order))
                return false;
            if (!AddPendingOrderItems(conn, items))
                return false;
            if (payments != null && !AddPendingOrderPayments(conn, payments))
                return false;
            return true;
        }

        /// <summary>
        /// Inserts one pendingOrder row from CreateParametersForOrder. The method returns true when
        /// the executor reports a positive affected-row count, which is the signal Add and
        /// AddOrUpdatePendingOrder test.
        /// </summary>
        internal bool AddPendingOrder(ISQLExecutor conn, PendingOrder order)
        {
            const string sql =
                @"INSERT INTO pendingOrder (uid,userId,wipeZero,discount,isFreeDiscount,promotionDiscount,manualDiscount,serviceFee,totalProfit,totalAmount,unpaidAmount,taxAmount,originalTotalAmount,receivedAmount,peopleCount,remark,guiders,customerUid,cashierUid,tableUid,regionUid,orderTagUids,sourceType,sourceUid,sourceNumber,state,busiCreateDateTime,createdDateTime,updatedDateTime,quantity,tableStatusUid,deposit,rowVersion,fullRowVersion,serviceFeeState,oriServiceFee,groupUid,serviceFeeInfos,ticketReferFrom,additionalInfo,customerRewardPoint,orderNo,isHotpotBase,hotpotType,ticketUid,entirePrice,tipFee)VALUES(@uid,@userId,@wipeZero,@discount,@isFreeDiscount,@promotionDiscount,@manualDiscount,@serviceFee,@totalProfit,@totalAmount,@unpaidAmount,@taxAmount,@originalTotalAmount,@receivedAmount,@peopleCount,@remark,@guiders,@customerUid,@cashierUid,@tableUid,@regionUid,@orderTagUids,@sourceType,@sourceUid,@sourceNumber,@state,@busiCreateDateTime,@createdDateTime,@updatedDateTime,@quantity,@tableStatusUid,@deposit,@rowVersion,@fullRowVersion,@serviceFeeState,@oriServiceFee,@groupUid,@serviceFeeInfos,@ticketReferFrom,@additionalInfo,@customerRewardPoint,@orderNo,@isHotpotBase,@hotpotType,@ticketUid,@entirePrice,@tipFee);";
            return conn.ExecuteNonQuery(sql, CreateParametersForOrder(order)) > 0;
        }

        /// <summary>
        /// Inserts the items one by one and returns false at the first insert that affects no row.
        /// Items already inserted stay unless the surrounding transaction is rolled back. An empty
        /// sequence inserts nothing and returns true.
        /// </summary>
        internal bool AddPendingOrderItems(ISQLExecutor conn, IEnumerable<PendingOrderItem> items)
        {
            foreach (var item in items)
            {
                if (!AddPendingOrderItem(conn, item))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Binds with the default empty suffix, so the plain placeholder names in the SQL line up
        /// with the builder's output.
        /// </summary>
        internal bool AddPendingOrderItem(ISQLExecutor conn, PendingOrderItem item)
        {
            const string sql =
                @"INSERT INTO pendingOrderItem(userId,uid,pendingOrderUid,productUid,isNullCodeProduct,buyPrice,systemPrice,sellPrice,customerPrice,customerDiscount,manualDiscount,manualPrice,manualAmount,promotionDiscount,quantity,sellPriceWithoutTax,taxFee,promotionComboGroupBatchNo,promotionComboGroupUid,promotionComboGroupQuantity,promotionComboGroupName,promotionComboGroupSystemPrice,promotionComboGroupSellPrice,PromotionComboGroupRuleUid,productName,barcode,scanBarcode,totalProfit,subTotal,giveReason,orderBatchUid,orderBatch,productAttributes,guiders,discountDetails,dishesStatus,createdDateTime,updatedDateTime,remark,productAttributeSubtotal,discountedProductAttributeSubtotal,promotionalPrice,additionalInfo,isWaitWeigh,thirdCouponInfoUid,standardPackage,isHotpotBaseProduct,hotpotType,customerPassProductUid,passProductUseTime,qualityCheckStatus,auxiliaryQuantity,auxiliaryProductUnitUid,isPackBox,isPacked) VALUES(@userId,@uid,@pendingOrderUid,@productUid,@isNullCodeProduct,@buyPrice,@systemPrice,@sellPrice,@customerPrice,@customerDiscount,@manualDiscount,@manualPrice,@manualAmount,@promotionDiscount,@quantity,@sellPriceWithoutTax,@taxFee,@promotionComboGroupBatchNo,@promotionComboGroupUid,@promotionComboGroupQuantity,@promotionComboGroupName,@promotionComboGroupSystemPrice,@promotionComboGroupSellPrice,@PromotionComboGroupRuleUid,@productName,@barcode,@scanBarcode,@totalProfit,@subTotal,@giveReason,@orderBatchUid,@orderBatch,@productAttributes,@guiders,@discountDetails,@dishesStatus,@createdDateTime,@updatedDateTime,@remark,@productAttributeSubtotal,@discountedProductAttributeSubtotal,@promotionalPrice,@additionalInfo,@isWaitWeigh,@thirdCouponInfoUid,@standardPackage,@isHotpotBaseProduct,@hotpotType,@customerPassProductUid,@passProductUseTime,@qualityCheckStatus,@auxiliaryQuantity,@auxiliaryProductUnitUid,@isPackBox,@isPacked)";
            return conn.ExecuteNonQuery(sql, CreateParametersForOrderItem(item)) > 0;
        }

        /// <summary>
        /// Follows the same stop-at-first-failure loop as AddPendingOrderItems. An empty sequence
        /// returns true.
        /// </summary>
        internal bool AddPendingOrderPayments(ISQLExecutor conn, IEnumerable<PendingOrderPayment> payments)
        {
            foreach (var payment in payments)
            {
                if (!AddPendingOrderPayment(conn, payment))
                {
                    return false;
                }
            }
            return true;
        }

        internal bool AddPendingOrderPayment(ISQLExecutor conn, PendingOrderPayment payment)
        {
            const string sql =
                @"INSERT INTO pendingorderpayment (userId,uid,uidx,pendingOrderUid,tableStatusUid,payMethodCode,payMethod,payMethodCaption,localOrderNo,paymentId,extenalOrderNo,code,otherDatas,amount,changeAmount,createdDateTime,updatedDateTime) VALUES(@userId,@uid,@uidx,@pendingOrderUid,@tableStatusUid,@payMethodCode,@payMethod,@payMethodCaption,@localOrderNo,@paymentId,@extenalOrderNo,@code,@otherDatas,@amount,@changeAmount,@createdDateTime,@updatedDateTime);";
            return conn.ExecuteNonQuery(sql, CreateParametersForPayment(payment)) > 0;
        }

        /// <summary>
        /// Stops at the first refund item whose insert affects no row. An empty sequence returns
        /// true.
        /// </summary>
        internal bool AddPendingOrderRefundItems(ISQLExecutor conn, IEnumerable<PendingOrderRefundItem> items)
        {
            foreach (var item in items)
            {
                if (!AddPendingOrderRefundItem(conn, item))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Inserts one refund row using the unsuffixed parameter names from
        /// CreateParametersForOrderRefundItem.
        /// </summary>
        internal bool AddPendingOrderRefundItem(ISQLExecutor conn, PendingOrderRefundItem item)
        {
            const string sql =
                @"INSERT INTO pendingOrderRefundItem(userId,uid,pendingOrderUid,pendingOrderItemUid,productUid,productName,refundQuantity,refundTime,createdDateTime,updatedDateTime,buyPrice,sellPrice,systemPrice,customerPrice,customerDiscount,productAttributes,barcode,remark,promotionComboGroupBatchNo,promotionComboGroupUid,promotionComboGroupRuleUid,promotionComboGroupName,promotionComboGroupSystemPrice,promotionComboGroupSellPrice,promotionComboGroupQuantity,cashierUid,updatedBy) VALUES(@userId,@uid,@pendingOrderUid,@pendingOrderItemUid,@productUid,@productName,@refundQuantity,@refundTime,@createdDateTime,@updatedDateTime,@buyPrice,@sellPrice,@systemPrice,@customerPrice,@customerDiscount,@productAttributes,@barcode,@remark,@promotionComboGroupBatchNo,@promotionComboGroupUid,@promotionComboGroupRuleUid,@promotionComboGroupName,@promotionComboGroupSystemPrice,@promotionComboGroupSellPrice,@promotionComboGroupQuantity,@cashierUid,@updatedBy)";
            return conn.ExecuteNonQuery(sql, CreateParametersForOrderRefundItem(item)) > 0;
        }

        #endregion

        #region 删除PendingOrder

        /// <summary>
        /// The whole uid sequence is bound as a single parameter for the IN list. The method
        /// returns true only if at least one order row was removed, so an unmatched list yields
        /// false.
        /// </summary>
        internal bool InternalDeletePendingOrderByUids(ISQLExecutor conn, IEnumerable<long> pendingOrderUids)
        {
            const string sql = @"delete from pendingOrder where Uid in (@pendingOrderUids)";
            return conn.ExecuteNonQuery(sql, CreateHostDbParameter("@pendingOrderUids", pendingOrderUids)) > 0;
        }

        /// <summary>
        /// Returns false when no pendingOrder row has this uid. DeletePendingOrder(conn, long) uses
        /// that result to stop before touching child rows.
        /// </summary>
        internal bool InternalDeletePendingOrderByUid(ISQLExecutor conn, long pendingOrderUid)
        {
            const string sql = @"delete from pendingOrder where Uid =@pendingOrderUid";
            return conn.ExecuteNonQuery(sql, CreateHostDbParameter("@pendingOrderUid", pendingOrderUid)) > 0;
        }

        /// <summary>
        /// Returns false when the order had no item rows. DeleteInsertPendingOrderItems ignores
        /// this result so that an order with no existing items can still be rewritten.
        /// </summary>
        internal bool InternalDeletePendingOrderItemsByPendingOrderUid(ISQLExecutor conn, long pendingOrderUid)
        {
            const string sql = @"delete from pendingOrderItem where pendingOrderUid= @pendingOrderUid";
            return conn.ExecuteNonQuery(sql, CreateHostDbParameter("@pendingOrderUid", pendingOrderUid)) > 0;
        }

        /// <summary>
        /// Removes the item rows for every listed order. The boolean result only shows whether
        /// anything was removed.
        /// </summary>
        internal bool InternalDeletePendingOrderItemsByPendingOrderUids(ISQLExecutor conn, IEnumerable<long> pendingOrderUids)
        {
            const string sql = @"delete from pendingOrderItem where pendingOrderUid in ( @pendingOrderUids)";
            return conn.ExecuteNonQuery(sql, CreateHostDbParameter("@pendingOrderUids", pendingOrderUids)) > 0;
        }

        /// <summary>
        /// The condition pendingOrderUid = 0 limits the delete to payments tied to one of the table
        /// statuses but not yet to an order. Payments that already belong to an order are kept.
        /// </summary>
        internal bool DeletePendingOrderPaymentsByTableStatusUids(ISQLExecutor conn, IEnumerable<long> tableStatusUids)
        {
            const string sql = @"delete from pendingorderpayment where tableStatusUid in (@tableStatusUids) and pendingOrderUid = 0";
            return conn.ExecuteNonQuery(sql, CreateHostDbParameter("@tableStatusUids", tableStatusUids)) > 0;
        }

        /// <summary>
        /// Removes the payments of every listed order. Callers in this class ignore the result,
        /// because an order may legitimately have no payments.
        /// </summary>
        internal bool InternalDeletePendingOrderPaymentsByPendingOrderUids(ISQLExecutor conn, IEnumerable<long> pendingOrderUids)
        {
            const string sql = @"delete from pendingorderpayment where pendingOrderUid in ( @pendingOrderUids)";
            return conn.ExecuteNonQuery(sql, CreateHostDbParameter("@pendingOrderUids", pendingOrderUids)) > 0;
        }

        /// <summary>
        /// Returns false when the order had no payments. DeleteInsertPendingOrderPayments discards
        /// that result for the same reason.
        /// </summary>
        internal bool InternalDeletePendingOrderPaymentsByPendingOrderUid(ISQLExecutor conn, long pendingOrderUid)
        {
            const string sql = @"delete from pendingorderpayment where pendingOrderUid =@pendingOrderUid";
            return conn.ExecuteNonQuery(sql, CreateHostDbParameter("@pendingOrderUid", pendingOrderUid)) > 0;
        }

        /// <summary>
        /// Removes the refund rows of every listed order. The result is ignored by
        /// DeletePendingOrder(conn, IEnumerable).
        /// </summary>
        internal bool InternalDeletePendingOrderRefundItemsByPendingOrderUids(ISQLExecutor conn, IEnumerable<long> pendingOrderUids)
        {
            const string sql = @"delete from pendingOrderRefundItem where pendingOrderUid in ( @pendingOrderUids)";
            return conn.ExecuteNonQuery(sql, CreateHostDbParameter("@pendingOrderUids", pendingOrderUids)) > 0;
        }

        /// <summary>
        /// Returns false when the order had no refund rows. DeletePendingOrder(conn, long) and
        /// DeleteInsertPendingOrderRefundItems do not treat that as a failure.
        /// </summary>
        internal bool InternalDeletePendingOrderRefundItemsByPendingOrderUid(ISQLExecutor conn, long pendingOrderUid)
        {
            const string sql = @"delete from pendingOrderRefundItem where pendingOrderUid =@pendingOrderUid";
            return conn.ExecuteNonQuery(sql, CreateHostDbParameter("@pendingOrderUid", pendingOrderUid)) > 0;
        }

        /// <summary>
        /// Runs the delete and the table-status change in one transaction on a connection opened
        /// for userId. It commits only when the composite call returns true; otherwise it rolls
        /// back. Because tableStatusUid is a non-nullable long here, the callee's fallback lookup
        /// of the status uid is never taken from this overload. Any exception is logged, rolled
        /// back and reported as false.
        /// </summary>
        public bool DeletePendingOrder(int userId, long pendingOrderUid, long tableStatusUid)
        {
            using (var connWrapper = CreateHostConn(userId))
            {
                using (var tranWrapper = connWrapper.BeginTransaction())
                {
                    try
                    {
                        if (!DeletePendingOrderAndChangeTableStatus(tranWrapper, userId, pendingOrderUid, tableStatusUid))
                        {
                            tranWrapper.Rollback();
                            return false;
                        }
                        tranWrapper.Commit();
                        return true;
                    }
                    catch (Exception ex)
                    {
                        LoggerFactory.GetLogger().Error("删除PendingOrder失败!", ex);
                        tranWrapper.Rollback();
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Handles a batch of orders together with the table statuses the caller supplies. It
        /// follows the same commit-on-true, roll-back-on-false-or-exception pattern as the
        /// single-order overload.
        /// </summary>
        public bool DeletePendingOrder(int userId, IEnumerable<long> pendingOrderUids, IEnumerable<long> tableStatusUids)
        {
            using (var connWrapper = CreateHostConn(userId))
            {
                using (var tranWrapper = connWrapper.BeginTransaction())
                {
                    try
                    {
                        if (!DeletePendingOrderAndChangeTableStatus(tranWrapper, userId, pendingOrderUids, tableStatusUids))
                        {
                            tranWrapper.Rollback();
                            return false;
                        }
                        tranWrapper.Commit();
                        return true;
                    }
                    catch (Exception ex)
                    {
                        LoggerFactory.GetLogger().Error("删除PendingOrder失败!", ex);
                        tranWrapper.Rollback();
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// When tableStatusUid is null, the status uid is read from the order row itself. For
        /// example, null plus an order row holding tableStatusUid 42 resolves to 42, and a missing
        /// order resolves to 0.
        /// </summary>
        internal bool DeletePendingOrderAndChangeTableStatus(ISQLExecutor conn, int userId, long pendingOrderUid, long? tableStatusUid)
        {
            // This lookup must run before DeletePendingOrder, because it reads the pendingOrder
            // row that the delete removes. Running it afterwards would always fall back to 0.
            var newTableStatusUid = tableStatusUid ??
                                    GetTableStatusUIdByPendingOrderUid(conn, userId, pendingOrderUid);
            // Returns false when the order row did not exist. No table status is touched in that
            // case, and the public caller rolls back.
            if (!DeletePendingOrder(conn, pendingOrderUid))
            {
                return false;
            }

            var tableStatusService = new TableStatusClientService();
            // If no table status matches the uid (for example 0 from a failed lookup), the status
            // update is skipped and the method still reports success.
            var tableStatus = tableStatusService.GetTableStatusByUid(conn, userId, newTableStatusUid);
            if (tableStatus != null)
            {
                if (!ChangeTableStatusAfterDeletePendingOrder(conn, userId, tableStatus))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Here the caller supplies the status uids directly, so nothing is looked up from the
        /// order rows before they are deleted. The first status update that returns false stops the
        /// loop. Statuses already updated stay changed unless the transaction is rolled back.
        /// </summary>
        internal bool DeletePendingOrderAndChangeTableStatus(ISQLExecutor conn, int userId, IEnumerable<long> pendingOrderUids, IEnumerable<long> tableStatusUids)
        {
            if (!DeletePendingOrder(conn, pendingOrderUids))
            {
                return false;
            }

            var tableStatusService = new TableStatusClientService();
            var tableStatusList = tableStatusService.GetTableStatusByUids(conn, userId, tableStatusUids);

            if (tableStatusList.Any())
            {
                foreach (var tableStatus in tableStatusList)
                {
                    if (!ChangeTableStatusAfterDeletePendingOrder(conn, userId, tableStatus))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Resets the table status after its order is removed. It clears IsPrintPreOrderTicket when
        /// the status carries additional info and writes the modified info back before
        /// tableStatus.AdditionalInfo is read for the update. It then decides the new in-status and
        /// saves both through UpdateWithDelPendingOrderUid, which also receives the status uid. The
        /// result is whatever that update reports.
        /// </summary>
        private bool ChangeTableStatusAfterDeletePendingOrder(ISQLExecutor conn, int userId, TableStatus tableStatus)
        {
            var tableStatusService = new TableStatusClientService();
            var additionalInfo = tableStatus.GetAdditionalInfo();
            if (additionalInfo != null)
            {
                additionalInfo.IsPrintPreOrderTicket = false;
                tableStatus.SetAdditionalInfo(additionalInfo);
            }
            // Declared nullable but given a value on both paths, so the .Value read below cannot
            // throw.
            TableInStatus? newInStatus = TableInStatus.Normal;
            // Only a status that heads its own group (Uid equal to GroupUid) can stay Ordered, and
            // only while hasOrderUnderOrgStatus reports an order under that group. For example,
            // Uid 10 with GroupUid 10 and a remaining order becomes Ordered. Uid 11 with GroupUid
            // 10 becomes Normal either way.
            if (tableStatus.Uid == tableStatus.GroupUid && tableStatusService.hasOrderUnderOrgStatus(conn, userId, tableStatus.GroupUid))
            {
                newInStatus = TableInStatus.Ordered;
            }
            return tableStatusService.UpdateWithDelPendingOrderUid(conn, userId, tableStatus.Uid, newInStatus.Value, tableStatus.AdditionalInfo);
        }

        /// <summary>
        /// Looks up the order by both userId and uid, so an order belonging to another user
        /// resolves to 0. The scalar is normalised into a long, with 0 meaning "no status".
        /// </summary>
        internal long GetTableStatusUIdByPendingOrderUid(ISQLExecutor conn, int userId, long pendingOrderUid)
        {
            var scalarTableStatusUid =
                conn.ExecuteScalar(
                    "select tableStatusUid from pendingOrder where userId =@userId and uid=@pendingOrderUid",
                    CreateHostDbParameter("@userId", userId)
                    , CreateHostDbParameter("@pendingOrderUid", pendingOrderUid));
            // Covers both no matching row (null) and a row whose column is NULL (DBNull); each
            // maps to 0.
            if (scalarTableStatusUid is DBNull || scalarTableStatusUid == null)
            {
                return 0;
            }
            else if (!(scalarTableStatusUid is long))
            {
                long tableStatusUid;
                if (!Int64.TryParse(scalarTableStatusUid.ToString(), out tableStatusUid))
                {
                    tableStatusUid = 0;
                }
                return tableStatusUid;
            }
            return (long)scalarTableStatusUid;
        }

        /// <summary>
        /// Deletes the payments and items of the listed orders, then the orders themselves. Only
        /// the final order delete decides the result, so orders with no child rows do not cause
        /// false.
        /// </summary>
        internal bool DeletePendingOrderBySync(ISQLExecutor conn, IEnumerable<long> pendingOrderUids)
        {
            InternalDeletePendingOrderPaymentsByPendingOrderUids(conn, pendingOrderUids);
            InternalDeletePendingOrderItemsByPendingOrderUids(conn, pendingOrderUids);
            return InternalDeletePendingOrderByUids(conn, pendingOrderUids);
        }

        /// <summary>
        /// Deletes children before parents: refund rows, then payments, then items, then orders.
        /// The child deletes' results are ignored, and the return value reflects only whether any
        /// order row was removed.
        /// </summary>
        internal bool DeletePendingOrder(ISQLExecutor conn, IEnumerable<long> pendingOrderUids)
        {
            InternalDeletePendingOrderRefundItemsByPendingOrderUids(conn, pendingOrderUids);
            InternalDeletePendingOrderPaymentsByPendingOrderUids(conn, pendingOrderUids);
            InternalDeletePendingOrderItemsByPendingOrderUids(conn, pendingOrderUids);
            return InternalDeletePendingOrderByUids(conn, pendingOrderUids);
        }

        /// <summary>
        /// Unlike the batch overload, this deletes the order row first and stops if it was missing,
        /// leaving child rows untouched in that case. Once the order is gone, the child deletes run
        /// with their results ignored, and the method returns true.
        /// </summary>
        internal bool DeletePendingOrder(ISQLExecutor conn, long pendingOrderUid)
        {
            if (!InternalDeletePendingOrderByUid(conn, pendingOrderUid))
                return false;
            InternalDeletePendingOrderItemsByPendingOrderUid(conn, pendingOrderUid);
            InternalDeletePendingOrderPaymentsByPendingOrderUid(conn, pendingOrderUid);
            InternalDeletePendingOrderRefundItemsByPendingOrderUid(conn, pendingOrderUid);
            return true;
        }

        /// <summary>
        /// Reads the table's order uids first, because the final statement removes the pendingOrder
        /// rows that identify them. It then clears the dependent rows in thirdcouponinfo,
        /// pendingordercouponcost, refund items, payments and items before the orders themselves.
        /// No statement result is checked, and no transaction is opened here, so atomicity depends
        /// on the executor passed in.
        /// </summary>
        public void DeleteOrderByTableUid(ISQLExecutor conn, long tableUid)
        {
            var orderUids = GetUidsByTableUid(conn, tableUid);
            conn.ExecuteNonQuery("delete from thirdcouponinfo where pendingOrderUid in (@orderUids)", CreateHostDbParameter("@orderUids", orderUids));
            conn.ExecuteNonQuery("delete from pendingordercouponcost where pendingOrderUid in (@orderUids)", CreateHostDbParameter("@orderUids", orderUids));
            conn.ExecuteNonQuery("delete from pendingOrderRefundItem where pendingOrderUid in (@orderUids)", CreateHostDbParameter("@orderUids", orderUids));
            conn.ExecuteNonQuery("delete from pendingorderpayment where pendingOrderUid in (@orderUids)", CreateHostDbParameter("@orderUids", orderUids));
            conn.ExecuteNonQuery("delete from pendingOrderItem where pendingOrderUid in (@orderUids)", CreateHostDbParameter("@orderUids", orderUids));
            conn.ExecuteNonQuery("delete from pendingOrder where uid in (@orderUids)", CreateHostDbParameter("@orderUids", orderUids));
        }

        /// <summary>
        /// Opens a connection with userId 0 and, in one transaction, removes every order row for
        /// the table and then the table's statuses through RemoveByTableUid. Success is signalled
        /// only by reaching commit without an exception: the catch returns false after rolling
        /// back, so the return true below is reached only after Commit.
        /// </summary>
        public bool DeletePendingOrderByTableUid(long tableUid)
        {
            using (var connWrapper = CreateHostConn(0))
            {
                using (var tranWrapper = connWrapper.BeginTransaction())
                {
                    try
                    {
                        DeleteOrderByTableUid(tranWrapper, tableUid);
                        var tableStatusService = new TableStatusClientService();
                        tableStatusService.RemoveByTableUid(tranWrapper, tableUid);
                        tranWrapper.Commit();
                    }
                    catch (Exception ex)
                    {
                        LoggerFactory.GetLogger().Error("删除PendingOrder失败!", ex);
                        tranWrapper.Rollback();
                        return false;
                    }
                }
                return true;
            }
        }

        #endregion

        #region 更新PendingOrder

        /// <summary>
        /// Writes every stored order column except uid, which serves as the key in the WHERE
        /// clause. The SQL text is built at run time because fullRowVersion is written only when
        /// updateFullRowVersion is true; with false, the stored fullRowVersion keeps its value
        /// while rowVersion is overwritten. A false result means no row had this uid, and
        /// AddOrUpdatePendingOrder relies on that to fall back to an insert.
        /// </summary>
        internal bool UpdatePendingOrder(ISQLExecutor conn, PendingOrder order, bool updateFullRowVersion)
        {
            var sql =
                @"UPDATE pendingOrder
   SET wipeZero = @wipeZero,
       discount = @discount,
       entirePrice = @entirePrice,
       isFreeDiscount = @isFreeDiscount,
       promotionDiscount = @promotionDiscount,
       manualDiscount = @manualDiscount,
       serviceFee = @serviceFee,
       totalProfit = @totalProfit,
       totalAmount = @totalAmount,
       unpaidAmount = @unpaidAmount,
       taxAmount = @taxAmount,
       originalTotalAmount = @originalTotalAmount,
       receivedAmount = @receivedAmount,
       peopleCount = @peopleCount,
       remark = @remark,
       guiders = @guiders,
       customerUid = @customerUid,
       cashierUid = @cashierUid,
       tableUid = @tableUid,
       regionUid = @regionUid,
       orderTagUids = @orderTagUids,
       sourceType = @sourceType,
       sourceUid = @sourceUid,
       sourceNumber = @sourceNumber,
       state = @state,
       busiCreateDateTime = @busiCreateDateTime,
       createdDateTime = @createdDateTime,
       updatedDateTime = @updatedDateTime,
       lock = @lock,
       tableStatusUid = @tableStatusUid,
       quantity = @quantity,
       deposit = @deposit,
       rowVersion = @rowVersion,
       serviceFeeState = @serviceFeeState,
       oriServiceFee = @oriServiceFee,
       serviceFeeInfos = @serviceFeeInfos,
       ticketReferFrom = @ticketReferFrom,
       additionalInfo = @additionalInfo,
       customerRewardPoint = @customerRewardPoint,
       orderNo = @orderNo,
       isHotpotBase = @isHotpotBase,
       hotpotType = @hotpotType,
       ticketUid = @ticketUid,
       tipFee = @tipFee,
       groupUid = @groupUid";
            if (updateFullRowVersion)
            {
                // The leading comma joins this onto the groupUid assignment at the end of the base
                // SET list.
                sql += ",fullRowVersion = @fullRowVersion";
            }
            // The leading space keeps WHERE separate from the last SET assignment, whichever
            // branch came before it.
            sql += " WHERE uid =@uid ";
            return conn.ExecuteNonQuery(sql, CreateParametersForOrder(order)) > 0;
        }

        /// <summary>
        /// Overwrites every item column except uid (the key) and userId, which the SET list leaves
        /// unchanged. A false result means no item had this uid, and AddOrUpdatePendingOrderItem
        /// then inserts instead.
        /// </summary>
        internal bool UpdatePendingOrderItem(ISQLExecutor conn, PendingOrderItem item)
        {
            const string sql =
                @"UPDATE pendingOrderItem
   SET pendingOrderUid = @pendingOrderUid,
       productUid = @productUid,
       isNullCodeProduct = @isNullCodeProduct,
       buyPrice = @buyPrice,
       systemPrice = @systemPrice,
       sellPrice = @sellPrice,
       promotionalPrice = @promotionalPrice,
       customerPrice = @customerPrice,
       customerDiscount = @customerDiscount,
       manualDiscount = @manualDiscount,
       manualPrice = @manualPrice,
       manualAmount = @manualAmount,
       promotionDiscount = @promotionDiscount,
       productAttributeSubtotal = @productAttributeSubtotal,
       discountedProductAttributeSubtotal = @discountedProductAttributeSubtotal,
       quantity = @quantity,
       sellPriceWithoutTax = @sellPriceWithoutTax,
       taxFee = @taxFee,
       promotionComboGroupBatchNo = @promotionComboGroupBatchNo,
       promotionComboGroupUid = @promotionComboGroupUid,
       promotionComboGroupQuantity = @promotionComboGroupQuantity,
       promotionComboGroupName = @promotionComboGroupName,
       promotionComboGroupSystemPrice = @promotionComboGroupSystemPrice,
       promotionComboGroupSellPrice = @promotionComboGroupSellPrice,
       PromotionComboGroupRuleUid = @PromotionComboGroupRuleUid,
       standardPackage = @standardPackage,
       productName = @productName,
       barcode = @barcode,
       scanBarcode = @scanBarcode,
       totalProfit = @totalProfit,
       subTotal = @subTotal,
       giveReason = @giveReason,
       orderBatchUid = @orderBatchUid,
       orderBatch = @orderBatch,
       productAttributes = @productAttributes,
       guiders = @guiders,
       discountDetails = @discountDetails,
       dishesStatus = @dishesStatus,
       qualityCheckStatus = @qualityCheckStatus,
       createdDateTime = @createdDateTime,
       remark = @remark,
       updatedDateTime = @updatedDateTime,
       additionalInfo = @additionalInfo,
       isWaitWeigh = @isWaitWeigh,
       isHotpotBaseProduct = @isHotpotBaseProduct,
       hotpotType = @hotpotType,
       thirdCouponInfoUid = @thirdCouponInfoUid,
       customerPassProductUid = @customerPassProductUid,
       auxiliaryQuantity = @auxiliaryQuantity,
       auxiliaryProductUnitUid = @auxiliaryProductUnitUid,
       passProductUseTime = @passProductUseTime,
       isPackBox = @isPackBox,
       isPacked = @isPacked
 WHERE  uid = @uid";
            return conn.ExecuteNonQuery(sql, CreateParametersForOrderItem(item)) > 0;
        }

        /// <summary>
        /// Matches on uid and leaves userId and uidx as stored; the other payment columns are
        /// overwritten from the object. A false result lets AddOrUpdatePendingOrderPayment fall
        /// through to an insert.
        /// </summary>
        internal bool UpdatePendingOrderPayment(ISQLExecutor conn, PendingOrderPayment payment)
        {
            const string sql =
                @"UPDATE pendingorderpayment
   SET pendingOrderUid = @pendingOrderUid,
       tableStatusUid = @tableStatusUid,
       payMethodCode = @payMethodCode,
       payMethod = @payMethod,
       payMethodCaption = @payMethodCaption,
       localOrderNo = @localOrderNo,
       paymentId = @paymentId,
       extenalOrderNo = @extenalOrderNo,
       code = @code,
       otherDatas = @otherDatas,
       amount = @amount,
       changeAmount = @changeAmount,
       createdDateTime = @createdDateTime,
       updatedDateTime = @updatedDateTime
 WHERE uid = @uid";
            return conn.ExecuteNonQuery(sql, CreateParametersForPayment(payment)) > 0;
        }

        /// <summary>
        /// Overwrites the refund row identified by uid, leaving userId unchanged. If no row
        /// matched, the method returns false and the upsert path inserts instead.
        /// </summary>
        internal bool UpdatePendingOrderRefundItem(ISQLExecutor conn, PendingOrderRefundItem item)
        {
            const string sql =
                @"UPDATE pendingOrderRefundItem
   SET pendingOrderUid = @pendingOrderUid,
       pendingOrderItemUid = @pendingOrderItemUid,
       productUid = @productUid,
       productName = @productName,
       refundQuantity = @refundQuantity,
       refundTime = @refundTime,
       createdDateTime = @createdDateTime,
       updatedDateTime = @updatedDateTime,
       buyPrice=@buyPrice,
       sellPrice=@sellPrice,
       systemPrice=@systemPrice,
       customerPrice=@customerPrice,
       customerDiscount=@customerDiscount,
       productAttributes=@productAttributes,
       barcode=@barcode,
       remark=@remark,
       promotionComboGroupBatchNo=@promotionComboGroupBatchNo,
       promotionComboGroupUid=@promotionComboGroupUid,
       promotionComboGroupRuleUid=@promotionComboGroupRuleUid,
       promotionComboGroupName=@promotionComboGroupName,
       promotionComboGroupSystemPrice=@promotionComboGroupSystemPrice,
       promotionComboGroupSellPrice=@promotionComboGroupSellPrice,
       promotionComboGroupQuantity=@promotionComboGroupQuantity,
       cashierUid=@cashierUid,
       updatedBy=@updatedBy
 WHERE  uid = @uid";
            return conn.ExecuteNonQuery(sql, CreateParametersForOrderRefundItem(item)) > 0;
        }

        /// <summary>
        /// Upserts the order with updateFullRowVersion true after copying RowVersion into
        /// FullRowVersion, so the two stored versions end equal whether the row was updated or
        /// inserted. Each child collection is then replaced wholesale, keyed on order.Uid. The
        /// inserted children keep their own PendingOrderUid, so they are expected to carry
        /// order.Uid for the replacement to line up. Null child collections only clear the existing
        /// rows.
        /// </summary>
        internal bool AddOrUpdate(ISQLExecutor conn, PendingOrder order, IEnumerable<PendingOrderItem> items, IEnumerable<PendingOrderPayment> payments, IEnumerable<PendingOrderRefundItem> refundItems)
        {
            order.FullRowVersion = order.RowVersion;
            if (!AddOrUpdatePendingOrder(conn, order, true))
                return false;
            if (!DeleteInsertPendingOrderItems(conn, order.Uid, items))
                return false;
            if (!DeleteInsertPendingOrderPayments(conn, order.Uid, payments))
                return false;
            if (!DeleteInsertPendingOrderRefundItems(conn, order.Uid, refundItems))
                return false;
            return true;
        }

        /// <summary>
        /// Tries an update first and inserts only when no row matched the uid. With the default
        /// false, an existing row keeps its stored fullRowVersion, while an inserted row takes
        /// order.FullRowVersion, because the builder always supplies that parameter.
        /// </summary>
        internal bool AddOrUpdatePendingOrder(ISQLExecutor conn, PendingOrder order, bool updateFullRowVersion = false)
        {
            if (UpdatePendingOrder(conn, order, updateFullRowVersion))
                return true;

            return AddPendingOrder(conn, order);
        }

        /// <summary>
        /// Delete-then-insert replaces the whole item set, so items missing from the new list
        /// disappear. The delete result is ignored because an order with no stored items would
        /// report false. A null items list leaves the order with no items and returns true; the
        /// first failing insert returns false.
        /// </summary>
        public bool DeleteInsertPendingOrderItems(ISQLExecutor conn, long pendingOrderUid, IEnumerable<PendingOrderItem> items)
        {
            //先删除原有的销售单项
            InternalDeletePendingOrderItemsByPendingOrderUid(conn, pendingOrderUid);

            if (items != null)
            {
                foreach (var item in items)
                {
                    if (!AddPendingOrderItem(conn, item))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Upserts each item in turn and stops at the first one that can be neither updated nor
        /// inserted. Unlike DeleteInsertPendingOrderItems, stored items missing from the list are
        /// left in place.
        /// </summary>
        internal bool AddOrUpdatePendingOrderItems(ISQLExecutor conn, IEnumerable<PendingOrderItem> items)
        {
            foreach (var item in items)
            {
                if (!AddOrUpdatePendingOrderItem(conn, item))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// An item that already exists costs one statement; a new one costs two, the update that
        /// matches nothing and then the insert.
        /// </summary>
        internal bool AddOrUpdatePendingOrderItem(ISQLExecutor conn, PendingOrderItem item)
        {
            if (UpdatePendingOrderItem(conn, item))
                return true;

            return AddPendingOrderItem(conn, item);
        }

        /// <summary>
        /// Replaces all payments of the order: the existing rows are removed regardless of result,
        /// then each given payment is inserted. Null payments leave the order with none and return
        /// true.
        /// </summary>
        public bool DeleteInsertPendingOrderPayments(ISQLExecutor conn, long pendingOrderUid, IEnumerable<PendingOrderPayment> payments)
        {
            //先删除原有的付款单项
            InternalDeletePendingOrderPaymentsByPendingOrderUid(conn, pendingOrderUid);

            if (payments != null)
            {
                foreach (var payment in payments)
                {
                    if (!AddPendingOrderPayment(conn, payment))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Upserts payments one at a time and returns false at the first failure. Payments not
        /// listed are untouched.
        /// </summary>
        internal bool AddOrUpdatePendingOrderPayments(ISQLExecutor conn, IEnumerable<PendingOrderPayment> payments)
        {
            foreach (var payment in payments)
            {
                if (!AddOrUpdatePendingOrderPayment(conn, payment))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Update by uid first; the insert runs only when no row matched.
        /// </summary>
        internal bool AddOrUpdatePendingOrderPayment(ISQLExecutor conn, PendingOrderPayment payment)
        {
            if (UpdatePendingOrderPayment(conn, payment))
                return true;

            return AddPendingOrderPayment(conn, payment);
        }

        /// <summary>
        /// Same replace pattern for refund rows: the old rows are cleared unconditionally, then
        /// each new one is inserted. A null list simply empties them.
        /// </summary>
        public bool DeleteInsertPendingOrderRefundItems(ISQLExecutor conn, long pendingOrderUid, IEnumerable<PendingOrderRefundItem> items)
        {
            //先删除原有的退菜单项
            InternalDeletePendingOrderRefundItemsByPendingOrderUid(conn, pendingOrderUid);

            if (items != null)
            {
                foreach (var item in items)
                {
                    if (!AddPendingOrderRefundItem(conn, item))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Stops at the first refund row that neither updates nor inserts. An empty sequence
        /// returns true.
        /// </summary>
        internal bool AddOrUpdatePendingOrderRefundItems(ISQLExecutor conn, IEnumerable<PendingOrderRefundItem> items)
        {
            foreach (var item in items)
            {
                if (!AddOrUpdatePendingOrderRefundItem(conn, item))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Update by uid, with an insert as the fallback when no row matched.
        /// </summary>
        internal bool AddOrUpdatePendingOrderRefundItem(ISQLExecutor conn, PendingOrderRefundItem item)
        {
            if (UpdatePendingOrderRefundItem(conn, item))
                return true;

            return AddPendingOrderRefundItem(conn, item);
        }

        #endregion

        /// <summary>
        /// Rebuilds one table's order data inside a single transaction on the userId connection.
        /// Because DeleteOrderByTableUid first removes every row carrying this tableUid, the upsert
        /// in AddOrUpdate finds nothing for those orders and inserts them. An order whose row is
        /// stored under a different tableUid is updated in place instead. A null or empty
        /// orderExtends just clears the table and commits.
        /// </summary>
        public bool syncTableData(int userId, long tableUid, IEnumerable<PendingOrderExtend> orderExtends)
        {
            using (var connWrapper = CreateHostConn(userId))
            {
                using (var tranWrapper = connWrapper.BeginTransaction())
                {
                    try
                    {
                        //1.先删除桌台相关数据
                        DeleteOrderByTableUid(tranWrapper, tableUid);

                        //2.批量添加或更新PendingOrder
                        if (orderExtends != null && orderExtends.Any())
                        {
                            // Created once and reused for every order in the loop. Their BatchAdd
                            // results are not checked, so only AddOrUpdate failures or exceptions
                            // cause a rollback.
                            var orderThirdCouponInfoClientService = new OrderThirdCouponInfoClientService();
                            var pendingOrderCouponCostClientService = new PendingOrderCouponCostClientService();
                            foreach (var orderExtend in orderExtends)
                            {
                                if (!AddOrUpdate(tranWrapper, orderExtend.Order, orderExtend.Items, orderExtend.Payments, orderExtend.RefundItems))
                                {
                                    tranWrapper.Rollback();
                                    return false;
                                }
                                orderThirdCouponInfoClientService.BatchAdd(tranWrapper, orderExtend.ThirdCoupons);
                                pendingOrderCouponCostClientService.BatchAdd(tranWrapper, orderExtend.PromotionCoupons);
                            }
                        }
                        tranWrapper.Commit();
                        return true;
                    }
                    catch (Exception ex)
                    {
                        LoggerFactory.GetLogger().Error("更新PendingOrder失败!", ex);
                        tranWrapper.Rollback();
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Writes each extended order through AddOrUpdate in one transaction and rolls back
        /// everything at the first false. A null orders sequence makes the foreach throw, which the
        /// catch logs and turns into false after rolling back.
        /// </summary>
        public bool AddRange(int userId, IEnumerable<PendingOrderExtend> orders)
        {
            using (var connWrapper = CreateHostConn(userId))
            {
                using (var tranWrapper = connWrapper.BeginTransaction())
                {
                    try
                    {
                        foreach (var order in orders)
                        {
                            if (!AddOrUpdate(tranWrapper, order.Order, order.Items, order.Payments, order.RefundItems))
                            {
                                tranWrapper.Rollback();
                                return false;
                            }
                        }
                        tranWrapper.Commit();
                        return true;
                    }
                    catch (Exception ex)
                    {
                        LoggerFactory.GetLogger().Error("更新PendingOrder失败!", ex);
                        tranWrapper.Rollback();
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Synchronises the client copy in one transaction on a userId 0 connection. With
        /// isFullSync, every row in the four order tables is replaced by the supplied data.
        /// Otherwise, the listed deletions are applied and the supplied rows upserted, while orders
        /// in the paid-but-not-uploaded state are neither deleted nor overwritten. Items travel
        /// only with their order, grouped by PendingOrderUid.
        /// </summary>
        public bool AddRange(bool isFullSync, IEnumerable<PendingOrder> pendingOrders, IEnumerable<long> DeletePendingOrderUids,
            IEnumerable<PendingOrderItem> orderItems, IEnumerable<long> DeleteOrderItemUids
            , IEnumerable<PendingOrderPayment> orderPayments, IEnumerable<long> DeleteOrderPaymentUids
            , IEnumerable<PendingOrderRefundItem> pendingOrderRefunds)
        {
            // Grouping is done before the connection opens, so lookups inside the transaction are
            // dictionary hits by order uid.
            var orderItemGroups = GroupOrderItems(orderItems);
            using (var connWrapper = CreateHostConn(0))
            {
                using (var tranWrapper = connWrapper.BeginTransaction())
                {
                    try
                    {
                        if (isFullSync)
                        {
                            LoggerFactory.GetLogger().Info(string.Format("全量更新客户端PendingOrder数据"));
                            // A null list is replaced so the foreach below runs zero times; a full
                            // sync with null orders therefore leaves the order tables empty.
                            if (pendingOrders == null)
                            {
                                pendingOrders = new List<PendingOrder>();
                            }
                            // These deletes have no WHERE clause and clear the tables for all
                            // users before the re-insert.
                            tranWrapper.ExecuteNonQuery("delete from pendingOrder");
                            tranWrapper.ExecuteNonQuery("delete from pendingOrderItem");
                            tranWrapper.ExecuteNonQuery("delete from pendingOrderPayment");
                            tranWrapper.ExecuteNonQuery("delete from pendingOrderRefundItem");
                            foreach (var order in pendingOrders)
                            {
                                if (!AddPendingOrder(tranWrapper, order))
                                {
                                    tranWrapper.Rollback();
                                    return false;
                                }
                                // Items whose PendingOrderUid matches none of the supplied orders
                                // are never inserted on this path.
                                List<PendingOrderItem> orderItemList;
                                if (orderItemGroups.TryGetValue(order.Uid, out orderItemList))
                                {
                                    if (!AddPendingOrderItems(tranWrapper, orderItemList))
                                    {
                                        tranWrapper.Rollback();
                                        return false;
                                    }
                                }
                            }
                            // Payments and refund rows are bulk-inserted as given, without
                            // matching them to the inserted orders, and BatchAdd's result is not
                            // checked.
                            if (orderPayments != null && orderPayments.Any())
                            {
                                BatchAdd(tranWrapper, "pendingOrderPayment", orderPayments, CreateParametersForPayment);
                            }
                            if (pendingOrderRefunds != null && pendingOrderRefunds.Any())
                            {
                                BatchAdd(tranWrapper, "pendingOrderRefundItem", pendingOrderRefunds, CreateParametersForOrderRefundItem);
                            }
                        }
                        else
                        {
                            // Read within the same transaction and before any delete or upsert, so
                            // it reflects the local state the sync must protect.
                            var paidUnloadUids = GetUidsByPaidUnload(tranWrapper);
                            if (DeletePendingOrderUids != null && DeletePendingOrderUids.Any())
                            {
                                // Deferred LINQ: the filter is evaluated whenever the sequence is
                                // enumerated. For example, deletes {1,2,3} with paid-unuploaded
                                // {2} leave {1,3}.
                                DeletePendingOrderUids = DeletePendingOrderUids.Where(i => !paidUnloadUids.Contains(i));
                                // If every requested uid was protected, nothing is deleted.
                                if (DeletePendingOrderUids.Any())
                                {
                                    var param = CreateHostDbParameter("@uids", DeletePendingOrderUids);
                                    tranWrapper.ExecuteNonQuery("delete from pendingOrder where uid in (@uids)", param);
                                    tranWrapper.ExecuteNonQuery("delete from pendingOrderItem where pendingOrderUid in (@uids)", param);
                                    tranWrapper.ExecuteNonQuery("delete from pendingOrderPayment where pendingOrderUid in (@uids)", param);
                                }
                            }

                            // Item and payment deletions by their own uid are applied as given,
                            // without the paid-unuploaded filter.
                            if (DeleteOrderItemUids != null && DeleteOrderItemUids.Any())
                            {
                                var param = CreateHostDbParameter("@uids", DeleteOrderItemUids);
                                tranWrapper.ExecuteNonQuery("delete from pendingOrderItem where uid in (@uids)", param);
                            }

                            if (DeleteOrderPaymentUids != null && DeleteOrderPaymentUids.Any())
                            {
                                var param = CreateHostDbParameter("@uids", DeleteOrderPaymentUids);
                                tranWrapper.ExecuteNonQuery("delete from pendingOrderPayment where uid in (@uids)", param);
                            }

                            if (pendingOrders != null && pendingOrders.Any())
                            {
                                foreach (var add in pendingOrders)
                                {
                                    // A protected order is skipped together with its grouped
                                    // items, so its local rows keep their current values.
                                    if (paidUnloadUids.Contains(add.Uid))
                                    {
                                        continue;
                                    }
                                    // The default updateFullRowVersion false keeps the stored
                                    // fullRowVersion when the order already exists.
                                    if (!AddOrUpdatePendingOrder(tranWrapper, add))
                                    {
                                        tranWrapper.Rollback();
                                        return false;
                                    }
                                    List<PendingOrderItem> orderItemList;
                                    // Items are upserted one by one, so stored items absent from
                                    // this sync remain.
                                    if (orderItemGroups.TryGetValue(add.Uid, out orderItemList))
                                    {
                                        if (!AddOrUpdatePendingOrderItems(tranWrapper, orderItemList))
                                        {
                                            tranWrapper.Rollback();
                                            return false;
                                        }
                                    }
                                }
                            }

                            // Every supplied payment is upserted, whatever the state of its order.
                            if (orderPayments != null && orderPayments.Any())
                            {
                                if (!AddOrUpdatePendingOrderPayments(tranWrapper, orderPayments))
                                {
                                    tranWrapper.Rollback();
                                    return false;
                                }
                            }

                            if (pendingOrderRefunds != null && pendingOrderRefunds.Any())
                            {
                                if (!AddOrUpdatePendingOrderRefundItems(tranWrapper, pendingOrderRefunds))
                                {
                                    tranWrapper.Rollback();
                                    return false;
                                }
                            }
                        }

                        tranWrapper.Commit();
                        return true;
                    }
                    catch (Exception ex)
                    {
                        LoggerFactory.GetLogger().Error("更新PendingOrder失败!", ex);
                        tranWrapper.Rollback();
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Buckets items by PendingOrderUid, keeping input order within each list. For example,
        /// items A(5), B(7), C(5) give {5: [A, C], 7: [B]}. Null or empty input returns an empty
        /// dictionary rather than null.
        /// </summary>
        public Dictionary<long, List<PendingOrderItem>> GroupOrderItems(IEnumerable<PendingOrderItem> orderItems)
        {
            var orderItemGroups = new Dictionary<long, List<PendingOrderItem>>();
            if (orderItems == null || !orderItems.Any())
            {
                return orderItemGroups;
            }

            foreach (var orderItem in orderItems)
            {
                List<PendingOrderItem> orderItemList;
                if (!orderItemGroups.TryGetValue(orderItem.PendingOrderUid, out orderItemList))
                {
                    orderItemList = new List<PendingOrderItem>();
                    orderItemGroups[orderItem.PendingOrderUid] = orderItemList;
                }
                orderItemList.Add(orderItem);
            }
            return orderItemGroups;
        }

        /// <summary>
        /// Returns one tableStatusUid per order row in the group, so two orders sharing a status
        /// produce that uid twice.
        /// </summary>
        internal IEnumerable<long> GetGetTableStatusUidByGroupUId(ISQLExecutor conn, long groupUid)
        {
            var sql = "select tableStatusUid from pendingOrder where groupuid =@groupUid";
            var table = conn.GetDataTable(sql, CreateHostDbParameter("@groupUid", groupUid));
            return table.ToObjects(row => row.GetValue<long>("tableStatusUid"));
        }
        
        /// <summary>
        /// The ?? fallback gives callers an empty list instead of null when ToObjects yields null,
        /// which DeleteOrderByTableUid depends on when it binds the list.
        /// </summary>
        public List<long> GetUidsByTableUid(ISQLExecutor conn, long tableUid)
        {
            var sql = "SELECT uid FROM pendingOrder WHERE tableUid=@tableUid";
            var table = conn.GetDataTable(sql, CreateHostDbParameter("@tableUid", tableUid));
            return table.ToObjects(row => row.GetValue<long>("uid")) ?? new List<long>();
        }

        /// <summary>
        /// The enum member's integer value is written into the SQL text, so no parameter is needed.
        /// The state column is written from (short)order.State, and here the same member is
        /// compared by its integer value.
        /// </summary>
        public List<long> GetUidsByPaidUnload(ISQLExecutor conn)
        {
            var sql = "SELECT uid FROM pendingOrder WHERE state=" + (int)PendingOrderState.PaidUnUpload;
            var table = conn.GetDataTable(sql);
            return table.ToObjects(row => row.GetValue<long>("uid")) ?? new List<long>();
        }
    }
}
