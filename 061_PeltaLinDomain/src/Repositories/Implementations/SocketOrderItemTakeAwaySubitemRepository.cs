/*
 * Stores and reads the subitems of takeaway order items in the SocketOrderItemTakeawaySubItem
 * table of the PELTALIN SQLite database. Both write paths run the same REPLACE INTO statement once
 * per item with parameters from GetParams: AddTakeAwaySubitem opens its own unit of work and calls
 * SaveChanges, while AddTakeAwaySubitems writes into a unit of work the caller owns. The two
 * readers filter by order id, and optionally order item id, map rows through
 * SocketOrderItemTakeAwaySubitem.CreateProduct, and log failures while returning an empty list
 * instead of throwing.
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
    /// <summary>
    /// 外卖套餐商品访问
    /// </summary>
    [Serializable]
    public class SocketOrderItemTakeAwaySubitemRepository : ISocketOrderItemTakeAwaySubitemRepository
    {
        /// <summary>
        /// 增加taskawaySubItem
        /// </summary>
        /// <param name="subitems"></param>
        public void AddTakeAwaySubitem(List<SocketOrderItemTakeAwaySubitem> subitems)
        {
            // The early return for a null or empty list sits inside the try, so it neither opens a
            // unit of work nor logs anything.
            try
            {
                // Failures are logged and rethrown, so callers know the subitems were not stored.
                if (subitems == null || !subitems.Any()) return;
      
                // REPLACE INTO makes re-adding a subitem overwrite it, since SQLite deletes any
                // row that conflicts on a unique key such as id before inserting. The column list
                // must stay in step with the copy in AddTakeAwaySubitems and with the 17
                // parameters built by GetParams.
                var insertStatement = @"replace INTO SocketOrderItemTakeawaySubItem 
                                     (id, productOrderId, productOrderItemId, productName,  productUid, productBarcode,
                                      comment, eShopSellPrice, productEShopSellPrice, productBuyPrice,  productSellPrice, productTotalAmount, productTotalProfit,
                                      productQuantity, manualDiscount, discountTypes,orderItemAttributes)
                               VALUES(@id, @productOrderId, @productOrderItemId, @productName,  @productUid, @productBarcode,
                                      @comment, @eShopSellPrice, @productEShopSellPrice, @productBuyPrice,  @productSellPrice, @productTotalAmount, @productTotalProfit,
                                      @productQuantity, @manualDiscount, @discountTypes,@orderItemAttributes);";
                // Every item runs through the same unit of work and SaveChanges is called once
                // after the loop, so an exception from any item skips SaveChanges for the whole
                // batch.
                using (var unitOfWork = DBConnectionFactory.CreateUintOfWork(Databases.PELTALIN))
                {
                    foreach (var item in subitems)
                    {
                        unitOfWork.ExecuteCommand(insertStatement, GetParams(item));
                    }
                    unitOfWork.SaveChanges();
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw;
            }
        }
        /// <summary>
        /// 增加taskawaySubItem
        /// </summary>
        /// <param name="subitems"></param>
        public void AddTakeAwaySubitems(ISqliteUnitOfWork unitOfWork, IEnumerable<SocketOrderItemTakeAwaySubitem> subitems)
        {
            // Unlike AddTakeAwaySubitem this overload neither calls SaveChanges nor catches
            // errors; the caller owns unitOfWork, decides when to save, and sees any exception
            // directly.
            if (subitems == null || !subitems.Any()) return;

            var insertStatement = @"replace INTO SocketOrderItemTakeawaySubItem 
                                     (id, productOrderId, productOrderItemId, productName,  productUid, productBarcode,
                                      comment, eShopSellPrice, productEShopSellPrice, productBuyPrice,  productSellPrice, productTotalAmount, productTotalProfit,
                                      productQuantity, manualDiscount, discountTypes,orderItemAttributes)
                               VALUES(@id, @productOrderId, @productOrderItemId, @productName,  @productUid, @productBarcode,
                                      @comment, @eShopSellPrice, @productEShopSellPrice, @productBuyPrice,  @productSellPrice, @productTotalAmount, @productTotalProfit,
                                      @productQuantity, @manualDiscount, @discountTypes,@orderItemAttributes);";

            // Each subitem is executed in turn on the caller's unit of work, so three subitems
            // give three REPLACE commands.
            foreach (var item in subitems)
            {
                unitOfWork.ExecuteCommand(insertStatement, GetParams(item));
            }
        }
            
        /// <summary>
        /// 获取Params
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private SQLiteParameter[] GetParams(SocketOrderItemTakeAwaySubitem item)
        {
            // Parameter names mirror the placeholders of both insert statements one to one;
            // OrderItemAttributes is the only value transformed, serialized to JSON by JsonHelper
            // before it is stored in the orderItemAttributes column.
            return new[]
            {
                    new SQLiteParameter("@id",item.id),
                    new SQLiteParameter("@productOrderId",item.productOrderId),
                    new SQLiteParameter("@productOrderItemId",item.productOrderItemId),
                    new SQLiteParameter("@productName",item.productName),
                    new SQLiteParameter("@productUid",item.productUid),
                    new SQLiteParameter("@productBarcode",item.productBarcode),
                    new SQLiteParameter("@comment",item.comment),
                    new SQLiteParameter("@eShopSellPrice",item.eShopSellPrice),
                    new SQLiteParameter("@productEShopSellPrice",item.productEShopSellPrice),
                    new SQLiteParameter("@productBuyPrice",item.productBuyPrice),
                    new SQLiteParameter("@productSellPrice",item.productSellPrice),
                    new SQLiteParameter("@productTotalAmount",item.productTotalAmount),
                    new SQLiteParameter("@productTotalProfit",item.productTotalProfit),
                    new SQLiteParameter("@productQuantity",item.productQuantity),
                    new SQLiteParameter("@manualDiscount",item.manualDiscount),
                    new SQLiteParameter("@discountTypes",item.discountTypes),
                    new SQLiteParameter("@orderItemAttributes", JsonHelper.ToJson(item.OrderItemAttributes))
                };
        }

        /// <summary>
        /// 获取sub
        /// </summary>
        /// <param name="productOrderId"></param>
        /// <param name="productOrderItemId"></param>
        /// <returns></returns>
        public IEnumerable<SocketOrderItemTakeAwaySubitem> GetTakeAwaySubitems(long productOrderId, long productOrderItemId)
        {
            // Starts as an empty list so a failed query still returns an empty, non-null sequence;
            // failures are logged, not rethrown.
            IEnumerable<SocketOrderItemTakeAwaySubitem> subitems = new List<SocketOrderItemTakeAwaySubitem>();
            try
            {
                // Both ids must match, narrowing the result to the subitems of one order item.
                var query = "Select * from SocketOrderItemTakeawaySubItem where productOrderId = @productOrderId and productOrderItemId = @productOrderItemId";
                var parameters = new SQLiteParameter[]{
                    new SQLiteParameter("@productOrderId",productOrderId),
                    new SQLiteParameter("@productOrderItemId",productOrderItemId)
                };
                var table = (DataTable)null;
                using (var connection = DBConnectionFactory.Create(Databases.PELTALIN))
                {
                    table = connection.GetDataTable(query, parameters);
                }

                // Mapping happens after the connection is disposed; CreateProduct builds each
                // subitem from its row.
                subitems = table.ToObjects<SocketOrderItemTakeAwaySubitem>(row => SocketOrderItemTakeAwaySubitem.CreateProduct(row), true);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取外卖套餐失败！", ex);
            }
            return subitems;
        }
        /// <summary>
        /// 根据ProductOrderId 获取外卖订单信息
        /// </summary>
        /// <param name="productOrderId"></param>
        /// <returns></returns>
        public IEnumerable<SocketOrderItemTakeAwaySubitem> GetTakeAwaySubitemsByProductOrderId(long productOrderId)
        {
            // Same empty-on-failure pattern as GetTakeAwaySubitems.
            IEnumerable<SocketOrderItemTakeAwaySubitem> subitems = new List<SocketOrderItemTakeAwaySubitem>();
            try
            {
                // Filters by order id alone, so subitems of every item in the order are returned
                // together.
                var query = "Select * from SocketOrderItemTakeawaySubItem where productOrderId = @productOrderId";
                var table = (DataTable)null;
                using (var connection = DBConnectionFactory.Create(Databases.PELTALIN))
                {
                    table = connection.GetDataTable(query, new SQLiteParameter("@productOrderId", productOrderId));
                }

                subitems = table.ToObjects<SocketOrderItemTakeAwaySubitem>(row => SocketOrderItemTakeAwaySubitem.CreateProduct(row), true);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据ProductOrderId获取外卖套餐失败！", ex);
            }
            return subitems;
        }
    }
}
