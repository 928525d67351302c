/*
 * Stores and reads purchase requests (进货请求) and their line items in the SQLite tables
 * productRequest and productRequestItem, sending every statement through DBHelper.
 * AddProductRequest queues one header insert plus one insert per item and hands them all to
 * DBHelper.ExecTSQL in a single call. The delete methods remove rows by age or by uid. The read
 * methods map reader columns onto PosTouch.ProductRequest and PosTouch.ProductRequestItem,
 * skipping DBNull columns so those properties keep their defaults. Items link to a header only
 * through productRequestId, which the item queries and DeleteRequestById filter on. Every method
 * logs failures through LoggerFactory and rethrows, except that DeleteRequestById only logs a
 * SQLiteException.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using PeltaLin.Domain.Repositories;

namespace PosTouch.DAL
{
    /// <summary>
    /// 进货请求数据库操作
    /// </summary>
    static class ProductRequestService
    {
        /// <summary>
        /// 添加进货请求
        /// </summary>
        internal static bool AddProductRequest(PosTouch.ProductRequest productRequest)
        {
            // Exceptions leave the method by rethrow, so a false return only means ExecTSQL itself
            // returned false.
            bool result = false;

            // Has twelve named parameters, matched one to one by requestParams below; adding a
            // column means adding it in both places.
            string requestInsertSql = "INSERT INTO productRequest("
                + "datetime, quantity, state, totalAmount, uId, specifiedDeliveryTime, remark,"
                + "targetUserId,targetUser,ProductRequestTemplateUid,ProductRequestTemplateUserId,SpecifiedArriveTime) "
                + "VALUES(@datetime, @quantity, @state, @totalAmount, @uId, @specifiedDeliveryTime, @remark, "+
                "@targetUserId, @targetUser,@ProductRequestTemplateUid,@ProductRequestTemplateUserId, @SpecifiedArriveTime)";

            // The same SQL text is reused for every item; only the parameter array differs per
            // item.
            string itemInsertSql = "INSERT INTO productRequestItem("
                + "productRequestId, productUId, quantity, supplierUId, productUnitUid, price, remark) "
                + "VALUES(@productRequestId, @productUId, @quantity, @supplierUId, @productUnitUid, @price, @remark)";

            // Both dictionaries are keyed by the same sequence number, and the code adds every key
            // to both, so statement n in dict pairs with the parameters at key n in paraDict.
            Dictionary<long, string> dict = new Dictionary<long, string>();
            Dictionary<long, SQLiteParameter[]> paraDict = new Dictionary<long, SQLiteParameter[]>();

            try
            {
                // Key 0 is the header, and items take 1, 2, 3 and so on in the order
                // ProductRequestItems yields them. A request with two items gives keys 0, 1 and 2
                // in each dictionary.
                int identityKey = 0;

                SQLiteParameter[] requestParams = new SQLiteParameter[]{
                    new SQLiteParameter("@datetime", productRequest.Datetime),
                    new SQLiteParameter("@quantity", productRequest.Quantity),
                    new SQLiteParameter("@state", productRequest.State),
                    new SQLiteParameter("@totalAmount", productRequest.TotalAmount),
                    new SQLiteParameter("@uId", productRequest.UId),
                    new SQLiteParameter("@specifiedDeliveryTime", productRequest.SpecifiedDeliveryTime),
                    new SQLiteParameter("@remark", productRequest.Remark),
                    new SQLiteParameter("@targetUserId", productRequest.TargetUserId),
                    new SQLiteParameter("@targetUser", productRequest.TargetUser),
                    new SQLiteParameter("@ProductRequestTemplateUid", productRequest.ProductRequestTemplateUid),
                    new SQLiteParameter("@ProductRequestTemplateUserId", productRequest.ProductRequestTemplateUserId),
                    new SQLiteParameter("@SpecifiedArriveTime", productRequest.SpecifiedArriveTime)
                };


                dict.Add(identityKey, requestInsertSql);
                paraDict.Add(identityKey, requestParams);

                // A null item collection gives a header-only insert, and an empty one ends the
                // same way.
                if (productRequest.ProductRequestItems != null)
                {
                    foreach (var item in productRequest.ProductRequestItems)
                    {
                        identityKey++;

                        // Each item inserts its own ProductRequestId, not the header's UId. The
                        // caller must set it to the header UId, or
                        // GetAllProductRequestItemListByRequestId and DeleteRequestById will not
                        // find the item.
                        SQLiteParameter[] itemParams = new SQLiteParameter[]{
                            new SQLiteParameter("@productRequestId", (object)item.ProductRequestId),
                            new SQLiteParameter("@productUId", (object)item.ProductUId),
                            new SQLiteParameter("@quantity", (object)item.Quantity),
                            new SQLiteParameter("@supplierUId", (object)item.SupplierUId),
                            new SQLiteParameter("@productUnitUid", (object)item.ProductUnitUid),
                            new SQLiteParameter("@price", (object)item.Price),
                            new SQLiteParameter("@remark", (object)item.Remark)
                        };

                        dict.Add(identityKey, itemInsertSql);
                        paraDict.Add(identityKey, itemParams);
                    }
                }

                // Both dictionaries go to DBHelper in one call, and its boolean becomes the
                // method's result.
                result = DBHelper.ExecTSQL(dict, paraDict);
            }
            catch (SQLiteException exception)
            {
                // Logged and rethrown; the generic catch below does the same for non-SQLite
                // errors, marking its message with (Ex) to tell the two apart.
                LoggerFactory.GetLogger().ErrorAsync("添加进货请求时出错：" + exception.ToString());
                throw exception;
            }
            catch (Exception exception)
            {
                LoggerFactory.GetLogger().ErrorAsync("添加进货请求时出错(Ex)：" + exception.ToString());
                throw exception;
            }

            return result;
        }

        /// <summary>
        /// 删除半月前的进货请求
        /// </summary>
        internal static bool DeleteRequestForTwoWeeksAgo()
        {
            bool result = false;

            // SQLite's datetime('now','-15 day','start of day') takes the current UTC time, moves
            // back 15 days and truncates to midnight. At 10:00 on day 20 the cutoff is 00:00 on
            // day 5, so rows from day 5 onward stay. Only productRequest rows are deleted here;
            // productRequestItem is not touched.
            string deleteSql = "DELETE FROM productRequest WHERE datetime < datetime('now','-15 day','start of day')";

            try
            {
                // True only when ExecuteCommand reports a count above zero; when nothing is old
                // enough the result is false, not an error.
                result = DBHelper.ExecuteCommand(deleteSql) > 0;
            }
            catch (Exception exception)
            {
                LoggerFactory.GetLogger().ErrorAsync("删除半月前进货请求数据时出错：\n" + exception.ToString());
                throw exception;
            }

            return result;
        }

        /// <summary>
        /// 依据进货请求UId 删除
        /// </summary>
        internal static bool DeleteRequestById(long uid)
        {
            bool result = false;

            // Two statements in one command, both bound to the same @uid: first the header by its
            // uid, then its items by productRequestId.
            string deleteSql = "DELETE FROM productRequest WHERE uid = @uid;DELETE FROM productRequestItem WHERE productRequestId = @uid";

            try
            {
                // The result is true only when ExecuteCommand's count is above zero.
                result = DBHelper.ExecuteCommand(deleteSql, new SQLiteParameter("@uid", uid)) > 0;
            }
            catch (SQLiteException exception)
            {
                // A SQLiteException is only logged, so the method returns false instead of
                // throwing; other exceptions are logged and rethrown.
                LoggerFactory.GetLogger().ErrorAsync("删除指定订货单数据时出错：" + exception.ToString());
            }
            catch (Exception exception)
            {
                LoggerFactory.GetLogger().ErrorAsync("删除指定订货单数据时出错(Ex)：" + exception.ToString());
                throw exception;
            }

            return result;
        }

        /// <summary>
        /// 依据uid 查询进货请求表
        /// </summary>
        internal static PosTouch.ProductRequest GetProductRequestById(long uid)
        {
            // Created before the query, so an unmatched uid returns this object with every
            // property at its default, never null.
            PosTouch.ProductRequest productRequest = new PosTouch.ProductRequest();

            string querySql = "SELECT * FROM productRequest WHERE uid = @UId";

            try
            {
                using (DBThreadDataReader reader = DBHelper.GetReader(querySql, new SQLiteParameter("UId", uid)))
                {
                    // Only the first row is read, so one uid is expected to match at most one
                    // header.
                    if (reader.Read())
                    {
                        if (DBNull.Value != reader["datetime"])
                        {
                            productRequest.Datetime = Convert.ToDateTime(reader["datetime"]);
                        }

                        if (DBNull.Value != reader["quantity"])
                        {
                            productRequest.Quantity = Convert.ToInt64(reader["quantity"]);
                        }

                        if (DBNull.Value != reader["state"])
                        {
                            productRequest.State = Convert.ToInt32(reader["state"]);
                        }

                        if (DBNull.Value != reader["totalAmount"])
                        {
                            productRequest.TotalAmount = Convert.ToDecimal(reader["totalAmount"]);
                        }

                        if (DBNull.Value != reader["uId"])
                        {
                            productRequest.UId = Convert.ToInt64(reader["uId"]);
                        }

                        if (DBNull.Value != reader["specifiedDeliveryTime"])
                        {
                            productRequest.SpecifiedDeliveryTime = Convert.ToDateTime(reader["specifiedDeliveryTime"]);
                        }

                        if (DBNull.Value != reader["remark"])
                        {
                            productRequest.Remark = Convert.ToString(reader["remark"]);
                        }

                        if(DBNull.Value != reader["targetUserId"])
                        {
                            productRequest.TargetUserId = Convert.ToInt64(reader["targetUserId"]);
                        }

                        if (DBNull.Value != reader["targetUser"])
                        {
                            productRequest.TargetUser = Convert.ToString(reader["targetUser"]);
                        }

                        if (DBNull.Value != reader["ProductRequestUId"])
                        {
                            productRequest.ProductRequestUId = Convert.ToInt64(reader["ProductRequestUId"]);
                        }

                        if (DBNull.Value != reader["ProductRequestTemplateUserId"])
                        {
                            productRequest.ProductRequestTemplateUserId = Convert.ToInt64(reader["ProductRequestTemplateUserId"]);
                        }

                        if (DBNull.Value != reader["ProductRequestTemplateUid"])
                        {
                            productRequest.ProductRequestTemplateUid = Convert.ToInt64(reader["ProductRequestTemplateUid"]);
                        }

                        if (DBNull.Value != reader["specifiedArriveTime"])
                        {
                            productRequest.SpecifiedArriveTime = Convert.ToDateTime(reader["specifiedArriveTime"]);
                        }

                    }
                }
            }
            catch (Exception exception)
            {
                LoggerFactory.GetLogger().ErrorAsync("读取进货请求数据时出错：\n" + exception.ToString());
                throw exception;
            }

            return productRequest;
        }

        /// <summary>
        /// 分页获取进货请求表
        /// </summary>
        internal static List<PosTouch.ProductRequest> GetProductRequestListPager(ref int recordCount, int pageIndex, int pageSize)
        {
            // Stays empty when the page has no rows.
            List<PosTouch.ProductRequest> productRequestList = new List<PosTouch.ProductRequest>();

            // Counts every productRequest row with no filter, and is passed to ExecutePager along
            // with the ref recordCount.
            string totalRecord = "SELECT COUNT(*) FROM productRequest";

            // The LEFT JOIN keeps requests that have no matching template row;
            // productRequestTemplateName is then DBNull and is skipped below.
            string querySql = "SELECT p.*,pt.name as productRequestTemplateName FROM productRequest p LEFT JOIN ProductRequestTemplate pt ON p.ProductRequestTemplateUid = pt.uid ";

            string order= " ORDER BY datetime DESC";
            // Reads the EnableSupplierArriveTime setting with "0" as fallback. Only the exact
            // string "1" switches the order to arrival time newest first, then template name A to
            // Z; any other value keeps the newest request datetime first.
            var val = PeltaLin.Infrastructure.ObjectsContainer.GetObject<ISystemSettingRepository>(false).GetValue(SystemSettingKey.EnableSupplierArriveTime, "0");
            if (val == "1")
            {
                order = " ORDER BY specifiedArriveTime DESC, productRequestTemplateName ASC";
            }
            // The ORDER BY is part of querySql before ExecutePager receives it; the count query is
            // passed separately, unordered, with pageIndex and pageSize.
            querySql += order;


            try
            {
                using (DBThreadDataReader reader = 
                    DBHelper.ExecutePager(ref recordCount, pageIndex, pageSize, querySql, totalRecord, new SQLiteParameter("state", "2")))
                {
                    PosTouch.ProductRequest productRequest = null;

                    while (reader.Read())
                    {
                        // A fresh object per row; reusing one instance would make every list entry
                        // the same object holding the last row.
                        productRequest = new PosTouch.ProductRequest();

                        if (DBNull.Value != reader["datetime"])
                        {
                            productRequest.Datetime = Convert.ToDateTime(reader["datetime"]);
                        }

                        if (DBNull.Value != reader["quantity"])
                        {
                            productRequest.Quantity = Convert.ToInt64(reader["quantity"]);
                        }

                        if (DBNull.Value != reader["state"])
                        {
                            productRequest.State = Convert.ToInt32(reader["state"]);
                        }

                        if (DBNull.Value != reader["totalAmount"])
                        {
                            productRequest.TotalAmount = Convert.ToDecimal(reader["totalAmount"]);
                        }

                        if (DBNull.Value != reader["uId"])
                        {
                            // A direct unboxing cast, unlike the Convert calls around it, so it
                            // succeeds only when the provider returns uId as a boxed Int64.
                            productRequest.UId = (long)reader["uId"];
                        }

                        if (DBNull.Value != reader["specifiedDeliveryTime"])
                        {
                            productRequest.SpecifiedDeliveryTime = Convert.ToDateTime(reader["specifiedDeliveryTime"]);
                        }

                        if(DBNull.Value!= reader["specifiedArriveTime"])
                        {
                            productRequest.SpecifiedArriveTime = Convert.ToDateTime(reader["specifiedArriveTime"]);
                        }


                        if (DBNull.Value != reader["remark"])
                        {
                            productRequest.Remark = Convert.ToString(reader["remark"]);
                        }

                        if (DBNull.Value != reader["ProductRequestUId"])
                        {
                            productRequest.ProductRequestUId = Convert.ToInt64(reader["ProductRequestUId"]);
                        }

                        if (DBNull.Value != reader["ProductRequestTemplateUserId"])
                        {
                            productRequest.ProductRequestTemplateUserId = Convert.ToInt64(reader["ProductRequestTemplateUserId"]);
                        }

                        if (DBNull.Value != reader["ProductRequestTemplateUid"])
                        {
                            productRequest.ProductRequestTemplateUid = Convert.ToInt64(reader["ProductRequestTemplateUid"]);
                        }

                        if (DBNull.Value != reader["productRequestTemplateName"])
                        {
                            productRequest.ProductRequestTemplateName =Convert.ToString(reader["productRequestTemplateName"]);
                        }

                        // Rows are added in reader order, which keeps the ORDER BY chosen above.
                        productRequestList.Add(productRequest);
                    }
                }
            }
            catch (Exception exception)
            {
                LoggerFactory.GetLogger().ErrorAsync("分页获取进货请求数据时出错：\n" + exception.ToString());
                throw exception;
            }

            return productRequestList;
        }

        /// <summary>
        /// 查询进货请求详情表
        /// </summary>
        internal static List<PosTouch.ProductRequestItem> GetAllProductRequestItemListByRequestId(long productRequestId)
        {
            // Stays empty when the request has no items or none of its items join to a product.
            List<PosTouch.ProductRequestItem> productRequestItemList = new List<PosTouch.ProductRequestItem>();

            // The INNER JOIN drops any item whose productUId has no product row. Name, buyPrice,
            // sellPrice, barcode, attribute4 and attribute6 come from product, while the rest
            // comes from the item row.
            string querySql = "SELECT ri.*, p.name, p.buyPrice, p.sellPrice, p.barcode, p.attribute4, p.attribute6 "
                            + "FROM productRequestItem ri "
                            + "INNER JOIN product p ON ri.productUId = p.uId  "
                            + "WHERE ri.productRequestId = @RequestId";

            try
            {
                using (DBThreadDataReader reader = DBHelper.GetReader(querySql, 
                    new SQLiteParameter("RequestId", productRequestId)))
                {
                    PosTouch.ProductRequestItem item = null;

                    while (reader.Read())
                    {
                        item = new PosTouch.ProductRequestItem();

                        if (DBNull.Value != reader["productRequestId"])
                        {
                            item.ProductRequestId = Convert.ToInt64(reader["productRequestId"]);
                        }

                        if (DBNull.Value != reader["productUId"])
                        {
                            item.ProductUId = Convert.ToInt64(reader["productUId"]);
                        }

                        if (DBNull.Value != reader["quantity"])
                        {
                            // Item quantity is read as decimal, while the header's quantity is
                            // read as Int64.
                            item.Quantity = Convert.ToDecimal(reader["quantity"]);
                        }

                        if (DBNull.Value != reader["supplierUId"])
                        {
                            item.SupplierUId = Convert.ToInt64(reader["supplierUId"]);
                        }

                        if (DBNull.Value != reader["productUnitUid"])
                        {
                            item.ProductUnitUid = Convert.ToInt64(reader["productUnitUid"]);
                        }

                        if (DBNull.Value != reader["name"])
                        {
                            item.Name = reader["name"].ToString();
                        }

                        // 优先取出item表中的price
                        if (DBNull.Value != reader["price"])
                        {
                            item.Price = Convert.ToDecimal(reader["price"]);
                        }
                        else
                        {
                            // The product's buyPrice is used only when the item's price is NULL.
                            // Price NULL with buyPrice 3.5 gives 3.5, price 0 is not NULL and
                            // stays 0, and both NULL leaves Price at its default.
                            if (DBNull.Value != reader["buyPrice"])
                            {
                                item.Price = Convert.ToDecimal(reader["buyPrice"]);
                            }
                        }
                        
                        if (DBNull.Value != reader["barcode"])
                        {
                            item.Barcode = Convert.ToString(reader["barcode"]);
                        }

                        if (DBNull.Value != reader["sellPrice"])
                        {
                            item.SellPrice = Convert.ToDecimal(reader["sellPrice"]);
                        }

                        if (DBNull.Value != reader["remark"])
                        {
                            item.Remark = Convert.ToString(reader["remark"]);
                        }

                        if (DBNull.Value != reader["attribute4"])
                        {
                            item.Attribute4 = Convert.ToString(reader["attribute4"]);
                        }

                        if (DBNull.Value != reader["attribute6"])
                        {
                            item.Attribute6 = Convert.ToString(reader["attribute6"]);
                        }

                        // Every joined item for the request is returned in one list, with no
                        // paging and no ORDER BY.
                        productRequestItemList.Add(item);
                    }
                }
            }
            catch (Exception exception)
            {
                LoggerFactory.GetLogger().ErrorAsync("分页获取进货请求详情项数据时出错：\n" + exception.ToString());
                throw exception;
            }

            return productRequestItemList;
        }
        
        /// <summary>
        /// 分页获取进货请求详情表
        /// </summary>
        internal static List<PosTouch.ProductRequestItem> GetProductRequestItemListPager(long productRequestId, 
            ref int recordCount, int pageIndex, int pageSize)
        {
            List<PosTouch.ProductRequestItem> productRequestItemList = new List<PosTouch.ProductRequestItem>();

            // Counts items by productRequestId alone. ExecutePager gets a single RequestId
            // parameter, used by both this count and the page query.
            string totalRecord = "SELECT COUNT(*) "
                + "FROM productRequestItem WHERE productRequestId = @RequestId";

            // Reads fewer columns than GetAllProductRequestItemListByRequestId, with no barcode or
            // attribute columns. It also has no ORDER BY, so row order across pages is whatever
            // SQLite returns.
            string querySql = "SELECT ri.*, p.name, p.buyPrice,p.sellPrice "
                + "FROM productRequestItem ri "
                + "INNER JOIN product p ON ri.productUId = p.uId  "
                + "WHERE ri.productRequestId = @RequestId";


            try
            {
                using (DBThreadDataReader reader = 
                    DBHelper.ExecutePager(ref recordCount, pageIndex, pageSize, querySql, totalRecord, new SQLiteParameter("RequestId", productRequestId)))
                {
                    PosTouch.ProductRequestItem item = null;

                    while (reader.Read())
                    {
                        item = new PosTouch.ProductRequestItem();

                        if (DBNull.Value != reader["productRequestId"])
                        {
                            item.ProductRequestId = Convert.ToInt64(reader["productRequestId"]);
                        }

                        if (DBNull.Value != reader["productUId"])
                        {
                            item.ProductUId = Convert.ToInt64(reader["productUId"]);
                        }

                        if (DBNull.Value != reader["quantity"])
                        {
                            item.Quantity = Convert.ToDecimal(reader["quantity"]);
                        }

                        if (DBNull.Value != reader["supplierUId"])
                        {
                            item.SupplierUId = Convert.ToInt64(reader["supplierUId"]);
                        }

                        if (DBNull.Value != reader["productUnitUid"])
                        {
                            item.ProductUnitUid = Convert.ToInt64(reader["productUnitUid"]);
                        }

                        if (DBNull.Value != reader["name"])
                        {
                            item.Name = reader["name"].ToString();
                        }

                        // 优先取出item表中的price
                        if (DBNull.Value != reader["price"])
                        {
                            item.Price = Convert.ToDecimal(reader["price"]);
                        }
                        else
                        {
                            // Same price fallback as the full item list: the item's price first,
                            // then the product's buyPrice.
                            if (DBNull.Value != reader["buyPrice"])
                            {
                                item.Price = Convert.ToDecimal(reader["buyPrice"]);
                            } 
                        }

                        if (DBNull.Value != reader["sellPrice"])
                        {
                            item.SellPrice = Convert.ToDecimal(reader["sellPrice"]);
                        }

                        if(DBNull.Value != reader["remark"])
                        {
                            item.Remark = Convert.ToString(reader["remark"]);
                        }

                        // Barcode, Attribute4 and Attribute6 are left at their defaults on items
                        // from this method.
                        productRequestItemList.Add(item);
                    }
                }
            }
            catch (Exception exception)
            {
                LoggerFactory.GetLogger().ErrorAsync("分页获取进货请求详情项数据时出错：\n" + exception.ToString());
                throw exception;
            }

            return productRequestItemList;
        }
    }
}
