/*
 * Writes shopping cart trace entries, each using the cart's Uid as the trace id, so the cart
 * passed in must not be null. The clear entry is built and returned from BuildLog. Adding,
 * removing and quantity changes call Log and drop its result. Selection changes record the old and
 * new line with an empty message.
 */
using PeltaLin.Infrastructure.TraceLog.Models;
using PeltaLin.Infrastructure.TraceLog.Services;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    public static class TraceLoggerForOrderExtensions
    {
        /// <summary>
        /// 清空购物车
        /// </summary>
        public static TraceLogEntry BuildShoppingcartClearLog(this TraceLogger log,
                                                                    V_Ticket shoppingcart,
                                                                    bool isSystemClear,
                                                                    string reason)
        {
            var tempValues = new Dictionary<string, object>();
            // isSystemClear is the only value; the caller's reason goes in as the message.
            tempValues.Add("isSystemClear", isSystemClear);

            // Returns the entry from BuildLog instead of calling Log here.
            return log.BuildLog(shoppingcart.Uid, TraceEvent.ShoppingcartClear, tempValues, reason);
        }

        /// <summary>
        /// 记录购物车添加商品日志
        /// </summary>
        public static void ShoppingcartAddItem(this TraceLogger log,
                                                    V_Ticket shoppingcart,
                                                    V_TicketItem newItem,
                                                    string msg)
        {
            var tempValues = new Dictionary<string, object>();
            // Records the new line's product UId and quantity, so newItem must not be null.
            tempValues.Add("newProductUId", newItem.ProductUId);
            tempValues.Add("newProductQuantity", newItem.Quantity);

            // The bool from Log is dropped, so callers get no result.
            log.Log(shoppingcart.Uid, TraceEvent.ShoppingcartAddItem, tempValues, msg);
        }

        /// <summary>
        /// 记录购物车移除商品日志
        /// </summary>
        public static void ShoppingcartRemoveItem(this TraceLogger log,
                                                       V_Ticket shoppingcart,
                                                       long productUid,
                                                       decimal quantity,
                                                       string msg)
        {
            var tempValues = new Dictionary<string, object>();
            // Unlike the add log, the keys here are productUId and productQuantity, without the
            // new prefix.
            tempValues.Add("productUId", productUid);
            tempValues.Add("productQuantity", quantity);

            log.Log(shoppingcart.Uid, TraceEvent.ShoppingcartRemoveItem, tempValues, msg);
        }

        /// <summary>
        /// 记录购物车减少商品数量日志
        /// </summary>
        public static void ShoppingcartItemDecreaseQuantity(this TraceLogger log,
                                                                     V_Ticket shoppingcart,
                                                                     long productUid,
                                                                     decimal newQuantity,
                                                                     decimal oldQuantity,
                                                                     string msg)
        {
            var tempValues = new Dictionary<string, object>();
            tempValues.Add("productUId", productUid);
            // Both quantities are kept, so a change from 5 to 3 is stored as newProductQuantity 3
            // and oldProductQuantity 5.
            tempValues.Add("newProductQuantity", newQuantity);
            tempValues.Add("oldProductQuantity", oldQuantity);

            log.Log(shoppingcart.Uid, TraceEvent.ShoppingcartItemDecreaseQuantity, tempValues, msg);
        }

        /// <summary>
        /// 记录购物车增加商品数量日志
        /// </summary>
        public static void ShoppingcartItemIncreaseQuantity(this TraceLogger log,
                                                                     V_Ticket shoppingcart,
                                                                     long productUid,
                                                                     decimal newQuantity,
                                                                     decimal oldQuantity,
                                                                     string msg)
        {
            var tempValues = new Dictionary<string, object>();
            tempValues.Add("productUId", productUid);
            // Uses the same three keys as the decrease log, so only the event gives the direction.
            // A change from 3 to 5 stores newProductQuantity 5 and oldProductQuantity 3.
            tempValues.Add("newProductQuantity", newQuantity);
            tempValues.Add("oldProductQuantity", oldQuantity);

            // Writes the entry as the other
            // cart methods write theirs.
            log.Log(shoppingcart.Uid, TraceEvent.ShoppingcartItemIncreaseQuantity, tempValues, msg);
        }

        /// <summary>
        /// 记录选中购物车行项目日志
        /// </summary>
        public static void ShoppingcartSelectedItemLog(this TraceLogger log,
                                                                V_Ticket shoppingcart,
                                                                V_TicketItem oldItem,
                                                                V_TicketItem newItem)
        {

            // Returns without logging when the old and new line compare equal with ==, which
            // includes both being null. Otherwise newItem is read directly and must not be null,
            // while a null oldItem is stored as null under both old keys.
            if (oldItem == newItem) return;
            var tempValues = new Dictionary<string, object>();
            tempValues.Add("newProductUId", newItem.ProductUId);
            tempValues.Add("newProductQuantity", newItem.Quantity);
            tempValues.Add("oldProductUId", oldItem?.ProductUId);
            tempValues.Add("oldProductQuantity", oldItem?.Quantity);

            log.Log(shoppingcart.Uid, TraceEvent.ShoppingcartSelectedUpdate, tempValues, string.Empty);
        }

        /// <summary>
        /// 取消选中购物车行项目日志
        /// </summary>
        public static void ShoppingcartUnselectItemLog(this TraceLogger log,
                                                            V_Ticket shoppingcart,
                                                            V_TicketItem oldItem)
        {
            // Nothing is logged when no line was selected; otherwise the old line's product and
            // quantity are stored with an empty message.
            if (oldItem == null) return;
            var tempValues = new Dictionary<string, object>();
            tempValues.Add("oldProductUId", oldItem?.ProductUId);
            tempValues.Add("oldProductQuantity", oldItem?.Quantity);

            log.Log(shoppingcart.Uid, TraceEvent.ShoppingcartUnSelect, tempValues, string.Empty);
        }
    }
}
