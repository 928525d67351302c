/*
 * Stores incoming socket orders and their child records in SQLite, and updates individual fields
 * of orders that are already stored. A full save runs in one unit of work per order: the order
 * row, extra fees, items with their take-away subitems, take-away info, pay info and packages are
 * each replaced by deleting the old rows for the order id and inserting new ones, then committed
 * together by SaveChanges. Pay info, packages and take-away subitems are written by repositories
 * resolved from ObjectsContainer, passing them the same unit of work. The update and upsert
 * methods open their own connection per call, touch only a few columns, log any exception and
 * return false instead of throwing.
 */
using log4net.Util;
using Newtonsoft.Json.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Objects.Orders;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data.Sqlite;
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
    /// Every public method reports success as a bool and logs failures rather than propagating
    /// them, so callers must check the return value.
    /// </summary>
    public class SocketOrderRepository : ISocketOrderRepository
    {
        /// <summary>
        /// Saves each order in its own unit of work, so one failing order does not stop or roll
        /// back the others. For example, with three orders where the second fails, the first and
        /// third are still committed and the method returns false. A null or empty sequence returns
        /// false without touching the database.
        /// </summary>
        public bool AddSocketOrdersFullData(IEnumerable<SocketOrder> socketOrders)
        {
            // Count() enumerates the sequence, and the foreach below enumerates it again, so a
            // lazily built sequence is evaluated twice.
            if (socketOrders == null || socketOrders.Count() == 0)
                return false;

            var result = true;
            foreach (var item in socketOrders)
            {
                // The order's own orderItems list is passed as the item set, so an order without
                // items fails the item check in AddSocketOrderFullData.
                if (!AddSocketOrderFullData(item, item.orderItems))
                    result = false;
            }
            return result;
        }

        /// <summary>
        /// Replaces one order and all of its child data atomically. Returns false on a null order,
        /// on null or empty items, on any item whose quantity is exactly 0, or when a write throws
        /// or SaveChanges does not succeed. Otherwise it returns the result of SaveChanges.
        /// </summary>
        public bool AddSocketOrderFullData(SocketOrder socketOrder, IEnumerable<SocketOrderItem> socketOrderItems)
        {
            bool result = false;
            if (socketOrder == null)
                return result;

            if (socketOrderItems == null || !socketOrderItems.Any())
                return result;

            // A nullable quantity compared with 0D is false when the quantity is null, so only
            // items with an explicit zero quantity reject the whole order here.
            if (socketOrderItems.Any(T => T.ProductQuantity == 0D))
            {
                // Only the first zero-quantity item is named in the log. Nothing is written to the
                // database in this case.
                var errorGoods = socketOrderItems.FirstOrDefault(T => T.ProductQuantity == 0D);
                Infrastructure.Data.Log.LoggerFactory.GetLogger().InfoFormatAsync("网单{0}入库异常！存在商品数量为0异常数据，异常信息为：{1}", socketOrder.OrderNO, errorGoods.ProductName);
                return result;
            }

            try
            {
                // These repositories are resolved before the unit of work opens, so a resolution
                // failure is caught below and the method returns false without starting a write.
                var socketOrderPayRepository = ObjectsContainer.GetObject<ISocketOrderPayinfosRepository>();
                var socketOrderPackageRepository = ObjectsContainer.GetObject<ISocketOrderPackageRepository>();

                // All writes in this block share one unit of work. If any step throws, SaveChanges
                // is never reached, the exception is logged below, and result stays false.
                using (var uow = DBConnectionFactory.CreateUintOfWork())
                {
                    // The order row is written first. Every later step keys its rows by
                    // socketOrder.Id, so that id must already be set on the order.
                    AddSocketOrder(uow, socketOrder);
                    AddSocketOrderExtraFees(uow, socketOrder.extraFees, socketOrder.Id);
                    AddSocketOrderItems(uow, socketOrderItems, socketOrder.Id);
                    AddProductOrderTakeAwayInfo(uow, socketOrder.takeAwayInfo, socketOrder.Id);
                    socketOrderPayRepository.AddSocketOrderPayinfos(uow, socketOrder.OrderPayinfos, socketOrder.Id);
                    socketOrderPackageRepository.AddSocketOrderPackages(uow, socketOrder.OrderPackages, socketOrder.Id);
                    // The method's result is whatever the unit of work reports for committing all
                    // the queued commands.
                    result = uow.SaveChanges();
                }
            }
            catch (Exception ex)
            {
                Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorFormatAsync("网单{0}入库异常！异常信息：{1}", socketOrder.OrderNO, ex);
            }

            return result;
        }
        /// <summary>
        /// Writes only id, customer address, area name and table name for a parked order. The
        /// statement comes from the SQL builder with id as the conflict column, so a row with an
        /// existing id is handled by the builder's conflict clause rather than by a second insert.
        /// Returns true when at least one row is affected, and false on a null order or an
        /// exception.
        /// </summary>
        public bool InsertOrUpdateSocketOrder(SocketOrder socketOrder)
        {
            if (socketOrder == null) return false;

            var result = false;

            string sql = SqlStatements.InsertOrUpdate("socketOrder")
                    .Columns("id, customerAddress, restaurantAreaName, restaurantTableName")
                    .Values("@id, @customerAddress, @restaurantAreaName, @restaurantTableName")
                    .Conflict("id")
                    .ToSql();

            try
            {
                using (var conn = DBConnectionFactory.Create())
                {
                    result = conn.ExecuteNonQuery(sql, 
                        new SQLiteParameter("@id", socketOrder.Id), 
                        new SQLiteParameter("@customerAddress", socketOrder.CustomerAddress), 
                        new SQLiteParameter("@restaurantAreaName", socketOrder.RestaurantAreaName),
                        new SQLiteParameter("@restaurantTableName", socketOrder.RestaurantTableName)) > 0;
                }
            }
            catch (Exception ex)
            {
                Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("新增或更新挂单暂存数据时出错", ex);
            }

            return result;
        }
        /// <summary>
        /// 添加网单
        /// </summary>
        /// <param name="unitOfWork"></param>
        /// <param name="socketOrder"></param>
        private void AddSocketOrder(ISqliteUnitOfWork unitOfWork, SocketOrder socketOrder)
        {
            if (socketOrder == null) return;

            // This query runs on its own connection outside the unit of work. It reads every
            // kitchen-flagged id in the table, not just this order's id.
            var socketOrderIds = GetSocketOrderIdByIsKitchen();
            // Example: order 42 is stored with isKitchen = 1 and arrives again with IsKitchen = 0.
            // Its id is in the list, so it is re-inserted with 1. If the lookup failed it returns
            // an empty list, and the incoming flag is kept unchanged.
            if (socketOrderIds != null && socketOrderIds.Any(T => T == socketOrder.Id))
                socketOrder.IsKitchen = 1;

            var deleteCommand = "DELETE FROM socketOrder WHERE id = @id";
            var addCommand = "INSERT INTO socketOrder (id, comment, customerAddress, customerName, customerNumber, customerTel, datetime, deliveryTime, deliveryType, discount, hasInvoiced, invoiceTitle, isKitchen, operTime, orderNO, orderSource, orderSourceKey, originalPrice, paymentMethod, payType, refundStauts, reservationTime, restaurantAreaName, restaurantTableName, savedSn, serviceFee, shippingFee, state, taxFee, total, totalAmount, totalProfit, totalQuantity, usedPoint, pointAfterUsed, pointToMoney, orderSourceSn,daySeq,packageFee,breakPoint,kdsState,receiveTime,guiderUid,logisticsOrderUid,logisticsOrderType,poiReceive,activityFeeShopPart,activityFeePlatFormPart,rewardPoint,taxpayerId,downgraded,sourceType,discountInfo,shippingtemplateUid,sendWord,businessType,platType) VALUES (@id, @comment, @customerAddress, @customerName, @customerNumber, @customerTel, @datetime, @deliveryTime, @deliveryType, @discount, @hasInvoiced, @invoiceTitle, @isKitchen, @operTime, @orderNO, @orderSource, @orderSourceKey, @originalPrice, @paymentMethod, @payType, @refundStauts, @reservationTime, @restaurantAreaName, @restaurantTableName, @savedSn, @serviceFee, @shippingFee, @state, @taxFee, @total, @totalAmount, @totalProfit, @totalQuantity, @usedPoint, @pointAfterUsed, @pointToMoney, @orderSourceSn,@daySeq,@packageFee,@breakPoint,@kdsState,@receiveTime,@guiderUid,@logisticsOrderUid,@logisticsOrderType,@poiReceive,@activityFeeShopPart,@activityFeePlatFormPart,@rewardPoint,@taxpayerId,@downgraded,@sourceType,@discountInfo,@shippingtemplateUid,@sendWord,@businessType,@platType)";

            // The delete must run before the insert because the insert supplies the same id.
            unitOfWork.ExecuteCommand(deleteCommand, new SQLiteParameter("@id", socketOrder.Id));
            unitOfWork.ExecuteCommand(addCommand, GetSocketOrderParam(socketOrder));
        }

        /// <summary>
        /// Returns the ids of all orders flagged isKitchen = 1. On any error the exception is
        /// logged and an empty list is returned, so callers cannot distinguish "none flagged" from
        /// "lookup failed".
        /// </summary>
        private IEnumerable<long> GetSocketOrderIdByIsKitchen()
        {
            List<long> result = new List<long>();

            string sql = "SELECT id FROM socketOrder WHERE isKitchen = 1";
            try
            {
                DataTable dt;
                using (var conn = DBConnectionFactory.Create())
                {
                    dt = conn.GetDataTable(sql);
                }
                // The DataTable is converted after the connection is disposed. A null id cell is
                // read as the default 0L.
                result = dt.ToObjects(T => T.GetValue("id", 0L)).ToList();
            }
            catch (Exception ex)
            {
                Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("获取已厨打网单时出错！", ex);
            }

            return result;
        }

        /// <summary>
        /// 获取添加网单所需参数
        /// </summary>
        /// <param name="order"></param>
        /// <returns></returns>
        private static SQLiteParameter[] GetSocketOrderParam(SocketOrder order)
        {
            SQLiteParameter[] parameters ={
                new SQLiteParameter("@id", order.Id),
                new SQLiteParameter("@comment", order.Comment),
                new SQLiteParameter("@customerAddress", order.CustomerAddress),
                new SQLiteParameter("@customerName", order.CustomerName),
                new SQLiteParameter("@customerNumber", order.CustomerNumber),
                new SQLiteParameter("@customerTel", order.CustomerTel),
                new SQLiteParameter("@datetime", order.Datetime),
                new SQLiteParameter("@deliveryTime", order.DeliveryTime),
                new SQLiteParameter("@deliveryType", order.DeliveryType),
                new SQLiteParameter("@discount", order.Discount),
                new SQLiteParameter("@hasInvoiced", order.HasInvoiced),
                new SQLiteParameter("@invoiceTitle", order.InvoiceTitle),
                new SQLiteParameter("@isKitchen", order.IsKitchen),
                new SQLiteParameter("@operTime", order.OperTime),
                new SQLiteParameter("@orderNO", order.OrderNO),
                new SQLiteParameter("@orderSource", order.OrderSource),
                new SQLiteParameter("@orderSourceKey", order.OrderSourceKey),
                new SQLiteParameter("@originalPrice", order.OriginalPrice),
                new SQLiteParameter("@paymentMethod", order.PaymentMethod),
                new SQLiteParameter("@payType", order.PayType),
                new SQLiteParameter("@refundStauts", order.RefundStauts),
                new SQLiteParameter("@reservationTime", order.ReservationTime),
                new SQLiteParameter("@restaurantAreaName", order.RestaurantAreaName),
                new SQLiteParameter("@restaurantTableName", order.RestaurantTableName),
                new SQLiteParameter("@savedSn", order.SavedSn),
                new SQLiteParameter("@serviceFee", order.ServiceFee),
                new SQLiteParameter("@shippingFee", order.ShippingFee),
                new SQLiteParameter("@state", order.State),
                new SQLiteParameter("@taxFee", order.TaxFee),
                new SQLiteParameter("@total", order.Total),
                new SQLiteParameter("@totalAmount", order.TotalAmount),
                new SQLiteParameter("@totalProfit", order.TotalProfit),
                new SQLiteParameter("@totalQuantity", order.TotalQuantity),
                new SQLiteParameter("@usedPoint", order.UsedPoint),
                new SQLiteParameter("@pointAfterUsed", order.PointAfterUsed),
                new SQLiteParameter("@pointToMoney", order.PointToMoney),
                new SQLiteParameter("@orderSourceSn",order.orderSourceSn),
                new SQLiteParameter("@daySeq",order.daySeq),
                new SQLiteParameter("@packageFee",order.packageFee),
                new SQLiteParameter("@breakPoint",order.breakPoint),
                new SQLiteParameter("@kdsState",order.kdsState),
                new SQLiteParameter("@receiveTime",order.receiveTime),
                new SQLiteParameter("@guiderUid",order.guiderUid),
                new SQLiteParameter("@logisticsOrderUid",order.logisticsOrderUid),
                new SQLiteParameter("@logisticsOrderType",order.logisticsOrderType),
                new SQLiteParameter("@logisticsOrderPlatform",order.logisticsOrderPlatform),
                new SQLiteParameter("@poiReceive",order.poiReceive),
            new SQLiteParameter("@activityFeeShopPart",order.activityFeeShopPart),
                new SQLiteParameter("@activityFeePlatFormPart",order.activityFeePlatFormPart),
                new SQLiteParameter("@rewardPoint",order.rewardPoint),
                new SQLiteParameter("@taxpayerId",order.TaxpayerId),
                new SQLiteParameter("@discountInfo",order.discountInfo),
                new SQLiteParameter("@downgraded",order.Downgraded),
                new SQLiteParameter("@sourceType",order.SourceType),
                new SQLiteParameter("@shippingtemplateUid",order.shippingtemplateUid),
                new SQLiteParameter("@sendWord",order.sendWord),
                new SQLiteParameter("@businessType",order.businessType),
                new SQLiteParameter("@platType",order.platType)
            };
            return parameters;
        }

        /// <summary>
        /// 添加网单额外费用信息
        /// </summary>
        /// <param name="unitOfWork"></param>
        /// <param name="extraFees"></param>
        /// <param name="productOrderId"></param>
        private void AddSocketOrderExtraFees(ISqliteUnitOfWork unitOfWork, IEnumerable<ProductOrderExtraFee> extraFees, long productOrderId)
        {
            if (extraFees == null || extraFees.Count() == 0) return;

            var deleteCommand = "DELETE FROM productOrderExtraFee WHERE productOrderId = @productOrderId";
            var addCommand = "INSERT INTO productOrderExtraFee (id, productOrderId, fee, desc) VALUES (@id, @productOrderId, @fee, @desc)";

            // The delete uses the productOrderId argument, while each inserted row takes the
            // productOrderId stored on the fee object itself.
            unitOfWork.ExecuteCommand(deleteCommand, new SQLiteParameter("@productOrderId", productOrderId));
            foreach (var item in extraFees)
            {
                unitOfWork.ExecuteCommand(addCommand,
                    new SQLiteParameter("@id", item.id),
                    new SQLiteParameter("@productOrderId", item.productOrderId),
                    new SQLiteParameter("@fee", item.fee),
                    new SQLiteParameter("@desc", item.desc));
            }
        }

        /// <summary>
        /// Replaces all item rows for an order, together with each item's take-away subitems. As
        /// with the fees, a null or empty list returns early and leaves the stored items untouched.
        /// </summary>
        private void AddSocketOrderItems(ISqliteUnitOfWork unitOfWork, IEnumerable<SocketOrderItem> socketOrderItems, long productOrderId)
        {
            if (socketOrderItems == null || socketOrderItems.Count() == 0) return;

            string deleteCommand = "DELETE FROM socketOrderItem WHERE orderId = @productOrderId";
            // The column list and value list are built as two parallel strings. Their order must
            // match one-to-one, and each value name must have a parameter in
            // GetSocketOrderItemParam.
            string addCommand = string.Format("INSERT INTO socketOrderItem({0}) VALUES({1})",
                "id, comment, customerDiscount, customerPrice, isCustomerDiscount, " +
                "isCustomerPoint, orderId, productBarcode, productDiscount, productName, " +
                "productPrice, productQuantity, productTotalAmount, productTotalProfit, productUid, " +
                "promotionRuleUId, kdsState," +
                "orderItemAttributes,discountTypes,eshopSellPrice,productEShopSellPrice, " +
                "packageComboGroupUid, appliedCustomerPassProductUid, packageUid, packageCount," +
                "sceneMarketingRule,state,refundQuantity,totalAmount,cartId,takeAwayNum,customerPassProductUseCount ",

                "@id, @comment, @customerDiscount, @customerPrice, @isCustomerDiscount, " +
                "@isCustomerPoint, @orderId, @productBarcode, @productDiscount, @productName, " +
                "@productPrice, @productQuantity, @productTotalAmount, @productTotalProfit, @productUid, " +
                "@promotionRuleUId, @kdsState," +
                "@orderItemAttributes,@discountTypes,@eshopSellPrice,@productEShopSellPrice, " +
                "@packageComboGroupUid, @appliedCustomerPassProductUid, @packageUid, @packageCount," +
                "@sceneMarketingRule,@state,@refundQuantity,@totalAmount,@cartId,@takeAwayNum,@customerPassProductUseCount ");

            // Old items are removed by orderId before any inserts. Subitems are not deleted here;
            // they are written only through AddTakeAwaySubitems.
            unitOfWork.ExecuteCommand(deleteCommand, new SQLiteParameter("@productOrderId", productOrderId));

            //子单据
            var socketOrderItemTakeAwaySubitemRepository = PeltaLin.Infrastructure.ObjectsContainer.GetObject<ISocketOrderItemTakeAwaySubitemRepository>();
            foreach (var item in socketOrderItems)
            {
                // Items without an id get a fresh generated one. This changes the caller's
                // objects, so after a save the items carry the ids that were stored.
                if (item.Id == 0)
                {
                    item.Id = UIdGenerator.CreateNew();
                }
                // The order id is forced onto each item, overriding any value it already had, so
                // the rows always belong to the order being saved.
                item.OrderId = productOrderId;
                
                // A missing quantity counts as 1 for this check only; the parameter still carries
                // the original nullable value. For example, null becomes 1 and is inserted, while
                // 0 is logged and the item is skipped.
                var quantity = (item.ProductQuantity == null ? 1 : item.ProductQuantity.Value);
                if (quantity == 0)
                {
                    Infrastructure.Data.Log.LoggerFactory.GetLogger().InfoFormatAsync("网单{0},{1}商品数量异常为0;", item.OrderId, item.ProductName);
                }
                else
                {
                    // The item row and its subitems go through the same unit of work, so they are
                    // committed or lost together with the order.
                    unitOfWork.ExecuteCommand(addCommand, GetSocketOrderItemParam(item));
                    //子单据
                    socketOrderItemTakeAwaySubitemRepository.AddTakeAwaySubitems(unitOfWork, item.orderItemTakeawaySubItems);
                }
            }
        }

        /// <summary>
        /// 获取网单/挂单中商品参数
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private static SQLiteParameter[] GetSocketOrderItemParam(SocketOrderItem item)
        {
            SQLiteParameter[] parameters = {
                    new SQLiteParameter("@id", item.Id),
                    new SQLiteParameter("@comment", item.Comment),
                    new SQLiteParameter("@customerDiscount", item.CustomerDiscount),
                    new SQLiteParameter("@customerPrice", item.CustomerPrice),
                    new SQLiteParameter("@isCustomerDiscount", item.IsCustomerDiscount),
                    new SQLiteParameter("@isCustomerPoint", item.IsCustomerPoint),
                    new SQLiteParameter("@orderId", item.OrderId),
                    new SQLiteParameter("@productBarcode", item.ProductBarcode),
                    new SQLiteParameter("@productDiscount", item.ProductDiscount),
                    new SQLiteParameter("@productName", item.ProductName),
                    new SQLiteParameter("@productPrice",item.ProductPrice),
                    new SQLiteParameter("@productQuantity", item.ProductQuantity),
                    new SQLiteParameter("@productTotalAmount", item.ProductTotalAmount),
                    new SQLiteParameter("@productTotalProfit", item.ProductTotalProfit),
                    new SQLiteParameter("@productUid", item.ProductUid),
                    new SQLiteParameter("@promotionRuleUId", item.PromotionRuleUId),
                    new SQLiteParameter("@kdsState",item.kdsState),
                new SQLiteParameter("@orderItemAttributes",item.GetProductAtrributeToJson(false)),
                new SQLiteParameter("@discountTypes",item.DiscountTypes),
                new SQLiteParameter("@eshopSellPrice",item.EshopSellPrice),
                new SQLiteParameter("@productEShopSellPrice",item.ProductEShopSellPrice),
                new SQLiteParameter("@packageComboGroupUid",item.PackageComboGroupUid),
                new SQLiteParameter("@packageCount",item.PackageCount),
                new SQLiteParameter("@appliedCustomerPassProductUid",item.AppliedCustomerPassProductUid),
                new SQLiteParameter("@packageUid",item.PackageUid),
                new SQLiteParameter("@packageCount",item.PackageCount),
                new SQLiteParameter("@sceneMarketingRule",item.sceneMarketingRule),
                new SQLiteParameter("@state",item.State),
                new SQLiteParameter("@refundQuantity",item.RefundQuantity),
                new SQLiteParameter("@totalAmount",item.TotalAmount),
                new SQLiteParameter("@cartId",item.CartId),
                new SQLiteParameter("@takeAwayNum",item.TakeAwayNum),
                new SQLiteParameter("@customerPassProductUseCount",item.CustomerPassProductUseCount)
                };
            return parameters;
        }

        /// <summary>
        /// 更新网单收货地址信息
        /// </summary>
        /// <param name="socketOrder"></param>
        public bool UpdateSocketOrderAddressInfo(SocketOrder socketOrder)
        {
            var result = false;

            if (socketOrder == null) return result;

            string sql = "UPDATE socketOrder SET customerName = @customerName, customerTel=@customerTel, customerAddress = @customerAddress WHERE orderNo = @orderNo";

            try
            {
                using (var conn = DBConnectionFactory.Create())
                {
                    result = conn.ExecuteNonQuery(sql,
                        new SQLiteParameter("@orderNo", socketOrder.OrderNO),
                        new SQLiteParameter("@customerName", socketOrder.CustomerName),
                        new SQLiteParameter("@customerTel", socketOrder.CustomerTel), 
                        new SQLiteParameter("@customerAddress", socketOrder.CustomerAddress)) > 0;
                }
            }
            catch (Exception ex)
            {
                Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("修改网单会员基础信息异常", ex);
            }

            return result;
        }

        /// <summary>
        /// 更新网单打包信息
        /// </summary>
        /// <param name="unitOfWork"></param>
        /// <param name="productOrderTakeAwayInfo"></param>
        /// <param name="productOrderId"></param>
        private void AddProductOrderTakeAwayInfo(ISqliteUnitOfWork unitOfWork, ProductOrderTakeAwayInfo productOrderTakeAwayInfo, long productOrderId)
        {
            if (productOrderTakeAwayInfo == null) return;

            var deleteCommand = "DELETE FROM productordertakeawayinfo WHERE productOrderId = @productOrderId";
            var addCommand = "INSERT INTO productordertakeawayinfo (productOrderId, lowIncomeOrder, createTime) VALUES (@productOrderId, @lowIncomeOrder, @createTime)";

            unitOfWork.ExecuteCommand(deleteCommand, new SQLiteParameter("@productOrderId", productOrderId));
            unitOfWork.ExecuteCommand(addCommand,
                new SQLiteParameter("@productOrderId", productOrderTakeAwayInfo.productOrderId),
                new SQLiteParameter("@lowIncomeOrder", productOrderTakeAwayInfo.lowIncomeOrder),
                new SQLiteParameter("@createTime", productOrderTakeAwayInfo.createTime));
        }

        /// <summary>
        /// Reads the take-away info for an order id on its own connection. When the query throws,
        /// the method returns the empty instance created at the start instead of null.
        /// </summary>
        public ProductOrderTakeAwayInfo GetProductOrderTakeAwayInfo(long productOrderId)
        {
            var productOrderTakeAwayInfo = new ProductOrderTakeAwayInfo();

            var sql = "SELECT * FROM productordertakeawayinfo WHERE productOrderId = @productOrderId";

            try
            {
                DataTable dt;
                using (var conn = DBConnectionFactory.Create())
                {
                    dt = conn.GetDataTable(sql, new SQLiteParameter("@productOrderId", productOrderId));
                }

                // When no row matches, FirstOrDefault yields null, so callers get null for "not
                // found" but an empty object after an error. The ?. also yields null if ToObjects
                // itself returns null.
                productOrderTakeAwayInfo = dt.ToObjects(row => ProductOrderTakeAwayInfo.Create(row))?.FirstOrDefault();
            }
            catch (Exception ex)
            {
                Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("获取ProductOrderTakeAwayInfo时出错！", ex);
            }

            return productOrderTakeAwayInfo;
        }

        /// <summary>
        /// 更新配送降级信息
        /// </summary>
        /// <param name="socketOrder"></param>
        public bool UpdateForOrderDeliveryDowngrade(SocketOrder socketOrder)
        {
            var result = false;

            if (socketOrder == null) return result;

            string sql = "UPDATE socketOrder SET deliveryType = @deliveryType, customerName = @customerName, customerTel=@customerTel, customerAddress = @customerAddress WHERE orderNo = @orderNo";

            try
            {
                using (var conn = DBConnectionFactory.Create())
                {
                    result = conn.ExecuteNonQuery(sql,
                        new SQLiteParameter("@orderNo", socketOrder.OrderNO),
                        new SQLiteParameter("@deliveryType", socketOrder.DeliveryType),
                        new SQLiteParameter("@customerName", socketOrder.CustomerName),
                        new SQLiteParameter("@customerTel", socketOrder.CustomerTel), 
                        new SQLiteParameter("@customerAddress", socketOrder.CustomerAddress)) > 0;
                }
            }
            catch (Exception ex)
            {
                Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("更新配送降级数据异常", ex);
            }

            return result;
        }

        /// <summary>
        /// 更新预留配送时间
        /// </summary>
        /// <param name="socketOrder"></param>
        public bool UpdateSocketOrderDeliveryTime(SocketOrder socketOrder)
        {
            bool result = false;

            if (socketOrder == null) return result;

            string sql = "UPDATE socketOrder SET deliveryTime = @deliveryTime WHERE orderNo = @orderNo";

            try
            {
                using (var conn = DBConnectionFactory.Create())
                {
                    result = conn.ExecuteNonQuery(sql, 
                        new SQLiteParameter("@orderNo", socketOrder.OrderNO),
                        new SQLiteParameter("@deliveryTime", socketOrder.DeliveryTime)) > 0;
                }
            }
            catch (Exception ex)
            {
                Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("UpdateSocketOrderDeliveryTime异常", ex);
            }

            return result;
        }

        /// <summary>
        /// 更新网单备注
        /// </summary>
        /// <param name="socketOrder"></param>
        public bool UpdateSocketOrderComment(SocketOrder socketOrder)
        {
            var result = false;

            if (socketOrder == null) return result;

            string sql = "UPDATE socketOrder SET comment = @comment WHERE orderNo = @orderNo";

            try
            {
                using (var conn = DBConnectionFactory.Create())
                {
                    result = conn.ExecuteNonQuery(sql,
                        new SQLiteParameter("@orderNo", socketOrder.OrderNO), 
                        new SQLiteParameter("@comment", socketOrder.Comment)) > 0;
                }
            }
            catch (Exception ex)
            {
                Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("UpdateSocketOrderComment异常", ex);
            }

            return result;
        }
    }
}
