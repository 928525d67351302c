/*
 * Reads and rewrites a customer's pass cards in the local SQLite database. The query methods each
 * open a short-lived connection, fill a DataTable and copy one column into a list. If they fail,
 * they log the error and return what they have, usually an empty list or false.
 * ReloadCustomerPassProduct replaces a customer's cards wholesale: it first reloads each card's
 * service items through ReloadCustomerPassProductItem, then deletes the customer's card rows and
 * inserts the given ones in one unit of work. ModifyAvailableTimesByUId is the only method with no
 * try/catch, so its database errors reach the caller as thrown.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public class CustomerPassProductRepository : ICustomerPassProductRepository
    {
        /// <summary>
        /// 获取会员的所有需验证的次卡UID
        /// </summary>
        /// <param name="customerUid"></param>
        /// <param name="isLimit">是否限制使用范围</param>
        /// <returns></returns>
        public List<Int64> GetValidateCustomerPassProductUids(long customerUid,bool isLimit)
        {
            var customerPassProductUIds = new List<Int64>();
            // Keeps only cards that have uses left, whose expiry is unset or later than the
            // current local time, and whose start is unset or already reached. For example, a card
            // with availableTimes 2, no expireDate and a validStartTime of tomorrow is left out
            // until tomorrow. With isLimit true, the pass product must also have a usageLimitType
            // other than 0; with false, limited and general cards come back alike.
            var sql = "SELECT c.uid FROM passproduct p,customerPassProduct c WHERE p.uid = c.passProductUId AND c.customerUid = @CustomerUid AND c.availableTimes > 0" +
                " AND (c.expireDate is null OR c.expireDate > datetime('now', 'localtime'))" +
                " AND (c.validStartTime is null OR c.validStartTime <= datetime('now', 'localtime'))";
            //加上 p.usageLimitType <> 0 条件 来判断是否是通用次卡
            if (isLimit)
                sql += " AND p.usageLimitType <> 0";
            // Any failure, in the query or while reading rows, is logged and swallowed, and the
            // caller gets the UIDs collected so far, usually none.
            try
            {
                DataTable dt;
                // The connection is disposed as soon as the table is filled; rows are read
                // afterwards from the detached DataTable.
                using (var conn = DBConnectionFactory.Create(Databases.Local))
                {
                    dt = conn.GetDataTable(sql, new SQLiteParameter("@CustomerUid", customerUid));
                }

                foreach (DataRow dr in dt.Rows)
                {
                    // This is the customerPassProduct row's own uid, not the uid of its pass
                    // product.
                    customerPassProductUIds.Add(Convert.ToInt64(dr["uid"]));
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取需验证次卡UID失败" + ex.ToString());
            }
            return customerPassProductUIds;
        }

        /// <summary>
        /// 获取会员的所有需验证的次卡UID
        /// </summary>
        /// <param name="customerPassProductUids"></param>
        /// <returns></returns>
        public List<Int64> GetValidateCustomerPassProductUids(List<Int64> customerPassProductUids)
        {
            //包装次卡，需要验证的次卡要限制通用次卡
            var customerPassProductUIds = new List<Int64>();
            // A null or empty input returns an empty list at once, which also keeps the Substring
            // below from being called with a length of -1 on an empty string.
            if (customerPassProductUids == null || customerPassProductUids.Count == 0)
                return customerPassProductUIds;
            var productUIdsString = string.Empty;
            // Builds the IN list by appending each number and a comma. For example, [12, 57] gives
            // "12,57," and, once the trailing comma is cut below, "12,57".
            foreach (var productUId in customerPassProductUids)
            {
                productUIdsString += Convert.ToString(productUId) + ",";
            }
            productUIdsString = productUIdsString.Substring(0, productUIdsString.Length - 1);
            // Unlike the other overload, this checks no customer, remaining uses or dates; it only
            // keeps the given cards whose pass product has a usageLimitType other than 0. The
            // inlined values are longs, so the list is plain numbers, and a UID given twice still
            // matches its row once.
            var sql = "SELECT c.uid FROM passproduct p, customerPassProduct c WHERE p.uid = c.passProductUId and c.uid IN (" + productUIdsString + ") AND p.usageLimitType <> 0 ";
            try
            {
                DataTable dt;
                using (var conn = DBConnectionFactory.Create(Databases.Local))
                {
                    // An empty parameter array is passed because the UIDs are already written into
                    // the SQL text.
                    dt = conn.GetDataTable(sql, new SQLiteParameter[] { });
                }

                foreach (DataRow dr in dt.Rows)
                {
                    customerPassProductUIds.Add(Convert.ToInt64(dr["uid"]));
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取需验证次卡UID失败" + ex.ToString());
            }
            return customerPassProductUIds;
        }

        /// <summary>
        /// Sets availableTimes to count outright rather than subtracting from it, so callers pass
        /// the new remaining total. Returns true when at least one row with that uid changed and
        /// false when none matched.
        /// </summary>
        public bool ModifyAvailableTimesByUId(long uid, decimal count)
        {
            var sql = "UPDATE customerPassProduct SET availableTimes = @count WHERE uid = @uid";
            using (var conn = DBConnectionFactory.Create(Databases.Local))
            {
                return conn.ExecuteNonQuery(sql, new SQLiteParameter[] { new SQLiteParameter("@uid", uid), new SQLiteParameter("@count", count) }) > 0;
            }
        }

        /// <summary>
        /// Returns true when the card's pass product is tied to a promotion rule of type
        /// 'PromotionCombo'; a missing card, a pass product without such a rule, or a query failure
        /// all give false.
        /// </summary>
        public bool IsComboPassProduct(long customerPassProductUid)
        {
            var isCombo = false;
            var sql = "SELECT c.uid FROM passproduct p, customerPassProduct c, promotionRule r WHERE p.uid = c.passProductUId AND p.promotionRuleUid = r.uid AND r.type = 'PromotionCombo'  AND c.uid = @customerPassProductUid ";
            try
            {
                DataTable dt;
                using (var conn = DBConnectionFactory.Create(Databases.Local))
                {
                    dt = conn.GetDataTable(sql, new SQLiteParameter("@customerPassProductUid", customerPassProductUid));
                }
                if (dt != null && dt.Rows.Count > 0)
                    isCombo = true;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("验证次卡是否为套餐次卡失败" + ex.ToString());
            }
            return isCombo;
        }

        /// <summary>
        /// 获取会员有效次卡关联的商品Uid
        /// </summary>
        /// <param name="customerUid"></param>
        /// <returns></returns>
        public List<Int64> GetCustomerPassProductUid(long customerUid)
        {
            var customerPassProductUIds = new List<Int64>();
            // Returns product UIDs, not card UIDs: each valid card's pass product is resolved to
            // its product, and cards without a matching product row are dropped by the not-null
            // check despite the LEFT JOIN. validStartTime is not filtered here, only sorted on:
            // earliest start first (SQLite sorts nulls first), then fewest remaining uses. Two
            // cards for the same product put that product UID in the list twice.
            var sql = @"SELECT  pr.uid as productUid 
                            FROM customerPassProduct c 
                            INNER JOIN passProduct p ON p.uid = c.passProductUId 
                            LEFT JOIN product pr on pr.uId= p.productUid
                            WHERE  c.availableTimes > 0 AND (c.expireDate is null OR c.expireDate > datetime('now', 'localtime')) 
                            AND pr.uId is not null 
                            AND c.customerUid=@customerUid 
                            ORDER BY c.validStartTime, c.availableTimes ";
            try
            {
                // Uses the thread connection with a timeout argument of 1000 instead of the
                // factory connection the other methods use; both the connection and the DataTable
                // are disposed by their using blocks.
                using (var conn = DBThreadConnection.GetThreadConnection(timeout: 1000))
                {
                    using (var dt = conn.GetDataTable(sql, new SQLiteParameter("@customerUid", customerUid)))
                    {
                        foreach (DataRow dr in dt.Rows)
                        {
                            customerPassProductUIds.Add(Convert.ToInt64(dr["productUid"]));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("GetCustomerPassProductUid失败" + ex.ToString());
            }
            return customerPassProductUIds;
        }

        /// <summary>
        /// 重新下载会员信息表
        /// </summary>
        /// <param name="customerUid"></param>
        /// <param name="customerPassProducts"></param>
        /// <returns></returns>
        public bool ReloadCustomerPassProduct(long customerUid, List<CustomerPassProduct> customerPassProducts)
        {
            // Stays false and is only returned from the SQLiteException branch.
            var result = false;
            var sqlExecuteUpdate = @"INSERT INTO customerPassProduct(uid, chargeUserId, customerUid, passProductUid, cashierUId, buyDate, expireDate, validStartTime, availableTimes, payMethod,payMethodCode,buyPrice,buyAvailableTimes) VALUES(@uid, @chargeUserId, @customerUid, @passProductUid, @cashierUId, @buyDate, @expireDate, @validStartTime, @availableTimes, @payMethod,@payMethodCode,@buyPrice,@buyAvailableTimes)";
            var sqlExecuteDelete = "DELETE FROM customerPassProduct WHERE customerUid = @CustomerUid";
            // Statements and their parameters are kept in two dictionaries under the same long
            // key: 1 for the delete and each card's Uid for its insert. The batch below pairs them
            // by key.
            var sqlExecList = new Dictionary<long, String>();
            var sqlParamList = new Dictionary<long, SQLiteParameter[]>();
            Int64 sqlExecKey = 0; //插入到 sqlExecList 的Key
            try
            {
                // The delete is added first, so enumerating the dictionary yields it ahead of the
                // inserts and the customer's existing rows are cleared before the new ones go in.
                sqlExecList.Add(1, sqlExecuteDelete);
                sqlParamList.Add(1, new SQLiteParameter[] { new SQLiteParameter("CustomerUid", customerUid) });
                //组合数据
                if (customerPassProducts != null)
                {
                    foreach (CustomerPassProduct item in customerPassProducts)
                    {
                        sqlExecKey = item.Uid;
                        // A second card with the same Uid adds neither a statement nor parameters,
                        // so only the first card with that Uid is inserted.
                        if (!sqlExecList.ContainsKey(sqlExecKey))
                            sqlExecList.Add(sqlExecKey, sqlExecuteUpdate);
                        var paramArray = new SQLiteParameter[] {
                            new SQLiteParameter("@uid", item.Uid),
                            new SQLiteParameter("@chargeUserId", item.ChargeUserId),
                            new SQLiteParameter("@customerUid", item.CustomerUid),
                            new SQLiteParameter("@passProductUid", item.PassProductUid),
                            new SQLiteParameter("@cashierUId", item.CashierUId),
                            new SQLiteParameter("@buyDate", item.BuyDate),
                            new SQLiteParameter("@expireDate", item.ExpireDate),
                            new SQLiteParameter("@validStartTime", item.ValidStartTime),
                            new SQLiteParameter("@availableTimes", item.AvailableTimes),
                            new SQLiteParameter("@payMethod", item.PayMethod),
                            new SQLiteParameter("@payMethodCode", item.PayMethodCode),
                            new SQLiteParameter("@buyPrice", item.BuyPrice),
                            new SQLiteParameter("@buyAvailableTimes", item.BuyAvailableTimes)
                        };
                        if (!sqlParamList.ContainsKey(sqlExecKey))
                            sqlParamList.Add(sqlExecKey, paramArray);

                        if (item.customerPassProductItems != null)
                        {
                            // Each card's items are reloaded in their own unit of work before any
                            // card row is written. If one reload returns false, this method
                            // returns false with the customer's card rows untouched, while items
                            // already reloaded for earlier cards stay written.
                            if (!ReloadCustomerPassProductItem(item.customerPassProductItems))
                                return false;
                        }
                    }
                    //批量执行
                    using (ISqliteUnitOfWork sqliteOfWork = DBConnectionFactory.CreateUintOfWork(Databases.Local))
                    {
                        // All queued commands go through one unit of work, and SaveChanges is
                        // called once after the last of them.
                        foreach (var item in sqlExecList)
                        {
                            if (string.IsNullOrEmpty(item.Value)) continue;
                            var key = item.Key;
                            // Falls back to an empty parameter array when a key has no parameters
                            // or a null entry.
                            var paramArray = sqlParamList.ContainsKey(key) ? sqlParamList[key] ?? new SQLiteParameter[0] : new SQLiteParameter[0];
                            sqliteOfWork.ExecuteCommand(item.Value, paramArray);
                        }
                        sqliteOfWork.SaveChanges();
                    }
                }
                // Also reached when customerPassProducts is null; then nothing is executed, not
                // even the queued delete, and true is still returned.
                return true;
            }
            catch (System.Data.SQLite.SQLiteException sex)
            {
                // SQLite errors are logged and reported as false, while other exceptions are
                // logged below and rethrown.
                LoggerFactory.GetLogger().ErrorAsync("批量新增会员次卡出错：" + sex.ToString());
                return result;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("批量新增会员次卡出错（ex）：" + ex.ToString());
                throw ex;
            }
        }

        /// <summary>
        /// 重新下载会员次卡服务项目
        /// </summary>
        /// <param name="customerPassProductItems"></param>
        /// <returns></returns>
        private bool ReloadCustomerPassProductItem(List<CustomerPassProductItem> customerPassProductItems)
        {
            var result = false;
            var sqlExecuteUpdate = @"INSERT INTO customerPassProductItem(uid, availableTimes, buyAvailableTimes, createdDatetime, customerPassProductUid, id, passProductUid, productUid, updatedDatetime, userId) VALUES(@uid, @availableTimes, @buyAvailableTimes, @createdDatetime, @customerPassProductUid, @id, @passProductUid, @productUid, @updatedDatetime, @userId)";
            // Each item is written by deleting any row with its uid and inserting it again. A
            // reload therefore replaces existing items and adds new ones, and leaves items absent
            // from the list alone.
            var sqlExecuteDelete = "DELETE FROM customerPassProductItem WHERE uid = @uid";
            var sqlExecList = new Dictionary<long, String>();
            var sqlParamList = new Dictionary<long, SQLiteParameter[]>();
            Int64 sqlExecKey = 0; //插入到 sqlExecList 的Key
            try
            {
                // Deletes are queued first under the list indexes, then inserts under each item's
                // uid. For example, items with uids 501 and 502 give keys 0 and 1 for the deletes
                // and 501 and 502 for the inserts.
                for (int i = 0; i < customerPassProductItems.Count; i++)
                {
                    sqlExecList.Add(i, sqlExecuteDelete);
                    sqlParamList.Add(i, new SQLiteParameter[] { new SQLiteParameter("uid", customerPassProductItems[i].uid) });
                }

                foreach (CustomerPassProductItem item in customerPassProductItems)
                {
                    sqlExecKey = item.uid;
                    // An item whose uid is already a key adds nothing, so with duplicate uids only
                    // the first item's values are inserted.
                    if (!sqlExecList.ContainsKey(sqlExecKey))
                        sqlExecList.Add(sqlExecKey, sqlExecuteUpdate);
                    var paramArray = new SQLiteParameter[] {
                            new SQLiteParameter("@uid", item.uid),
                            new SQLiteParameter("@availableTimes", item.availableTimes),
                            new SQLiteParameter("@buyAvailableTimes", item.buyAvailableTimes),
                            new SQLiteParameter("@createdDatetime", item.createdDatetime),
                            new SQLiteParameter("@customerPassProductUid", item.customerPassProductUid),
                            new SQLiteParameter("@id", item.id),
                            new SQLiteParameter("@passProductUid", item.passProductUid),
                            new SQLiteParameter("@productUid", item.productUid),
                            new SQLiteParameter("@updatedDatetime", item.updatedDatetime),
                            new SQLiteParameter("@userId", item.userId)
                        };
                    if (!sqlParamList.ContainsKey(sqlExecKey))
                        sqlParamList.Add(sqlExecKey, paramArray);
                }

                //批量执行
                using (ISqliteUnitOfWork sqliteOfWork = DBConnectionFactory.CreateUintOfWork(Databases.Local))
                {
                    foreach (var item in sqlExecList)
                    {
                        if (string.IsNullOrEmpty(item.Value)) continue;
                        var key = item.Key;
                        var paramArray = sqlParamList.ContainsKey(key) ? sqlParamList[key] ?? new SQLiteParameter[0] : new SQLiteParameter[0];
                        sqliteOfWork.ExecuteCommand(item.Value, paramArray);
                    }
                    sqliteOfWork.SaveChanges();
                }
                return true;

            }
            catch (System.Data.SQLite.SQLiteException sex)
            {
                // A SQLite error is logged and gives false, which makes ReloadCustomerPassProduct
                // return false; other exceptions are logged and rethrown.
                LoggerFactory.GetLogger().ErrorAsync("批量新增会员次卡服务项目出错：" + sex.ToString());
                return result;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("批量新增会员次卡服务项目出错（ex）：" + ex.ToString());
                throw ex;
            }
        }
    }
}
