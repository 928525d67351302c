/*
 * Maintains the cashier's quick-pick list of products and combo groups, stored in the
 * ProductRapiCashier table of the local SQLite database. Writes replace the whole list, add one
 * entry if it is not already there, delete entries, or change an entry's sort position. Reads
 * return either Product objects for display or ProductRapiCashier rows. Sort values are shared
 * state: Remove calls UpdateRangeSort to renumber the visible rows as 1..n, and SetSort shifts
 * neighbouring rows so that positions stay contiguous. Each method opens its own connection. Error
 * handling varies: some methods rethrow, some return null or false.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.SqlBuilder;
using PeltaLin.Infrastructure.Data.SqlBuilder.Insert;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.Persistence;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using SQLite = System.Data.SQLite;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public class ProductRapiCashierRepository : IProductRapiCashierRepository
    {
        #region 收银商品常点

        /// <summary>
        /// 批量更新一组收银常点商品，包括null和非null的
        /// </summary>
        /// <param name="listModel"></param>
        /// <returns></returns>
        public bool Add(List<ProductRapiCashier> listModel, bool deleteComboGroup = true)
        {
            // rlt is first set by the delete and then overwritten by each insert. It ends up
            // reflecting only the last statement run, and it decides whether the transaction is
            // committed.
            bool rlt = false;
            using (var conn = DBConnectionFactory.Create(Databases.PeltaLinLocalDB))
            {
                using (TransactionWrapper transaction = conn.BeginTransaction())
                {
                    try
                    {
                        string deleteSql = "";
                        // When deleteComboGroup is false, rows whose IsComboGroupProduct is
                        // non-zero and not null are kept, and only ordinary product rows are
                        // replaced.
                        if (deleteComboGroup)
                            deleteSql = "DELETE FROM ProductRapiCashier";
                        else
                            deleteSql =
                                "DELETE FROM ProductRapiCashier where IsComboGroupProduct=0 or IsComboGroupProduct is null";
                        rlt = transaction.ExecuteNonQuery(deleteSql) > 0;
                        string insertSql = @"INSERT INTO ProductRapiCashier(UId,ProductUId,Sort,Enable,OperateCashierUId,CreateTime,IsComboGroupProduct,PromotionComboGroupUId,IsPassProduct) 
                           VALUES (@UId,@ProductUId,@Sort,@Enable,@OperateCashierUId,@CreateTime,@IsComboGroupProduct,@PromotionComboGroupUId,@IsPassProduct)";

                        // Each item is inserted with its own UId and Sort exactly as passed in;
                        // nothing here renumbers them.
                        foreach (var item in listModel)
                        {
                            SQLite.SQLiteParameter[] insertParameters ={
                                                 new SQLite.SQLiteParameter("@UId",item.UId),
                                                 new SQLite.SQLiteParameter("@ProductUId",item.ProductUId),
                                                 new SQLite.SQLiteParameter("@Sort",item.Sort),
                                                 new SQLite.SQLiteParameter("@Enable",item.Enable),
                                                 new SQLite.SQLiteParameter("@OperateCashierUId",item.OperateCashierUId),
                                                 new SQLite.SQLiteParameter("@CreateTime",item.CreateTime),
                                                 new SQLite.SQLiteParameter("@IsComboGroupProduct",item.IsComboGroupProduct),
                                                 new SQLite.SQLiteParameter("@PromotionComboGroupUId",item.PromotionComboGroupUId),
                                                 new SQLite.SQLiteParameter("@IsPassProduct",item.IsPassProduct)

                                             };
                            rlt = transaction.ExecuteNonQuery(insertSql, insertParameters) > 0;
                        }

                        // Commit happens only when rlt is true. With an empty list, that depends
                        // on whether the delete removed any row; otherwise it depends on the last
                        // insert affecting a row.
                        if (rlt) transaction.Commit();
                    }
                    catch (Exception ex)
                    {
                        LoggerFactory.GetLogger().ErrorAsync("更新常点商品错误:", ex);
                        // Exceptions are logged and swallowed; the caller sees only the boolean,
                        // which is false after the rollback.
                        transaction.Rollback();
                        rlt = false;
                    }
                }
            }
            return rlt;
        }

        /// <summary>
        /// 删除一个常点商品
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool Remove(ProductRapiCashier item)
        {
            using (var conn = DBConnectionFactory.Create(Databases.PeltaLinLocalDB))
            {
                string sqlDelete = "DELETE FROM ProductRapiCashier where uid =@uid";
                SQLite.SQLiteParameter[] insertParameters ={
                                         new SQLite.SQLiteParameter("@uid",item.UId)

                                     };

                // The result reflects only the delete. The renumbering below runs on a separate
                // connection after this statement has finished.
                bool rlt = conn.ExecuteNonQuery(sqlDelete, insertParameters) > 0;
                // Closes the gap left by the deleted row so the visible sort values stay 1..n.
                UpdateRangeSort();
                return rlt;
            }
        }
        /// <summary>
        /// 删除一个常点商品
        /// </summary>
        /// <param name="productUid"></param>
        /// <returns></returns>
        public bool Remove(long productUid)
        {
            using (var conn = DBConnectionFactory.Create(Databases.PeltaLinLocalDB))
            {
                // Every row for this product is removed, not just one entry.
                string sqlDelete = "DELETE FROM ProductRapiCashier where ProductUId =@productUid";
                SQLite.SQLiteParameter[] insertParameters ={
                                         new SQLite.SQLiteParameter("@productUid",productUid)

                                     };

                bool rlt = conn.ExecuteNonQuery(sqlDelete, insertParameters) > 0;
                UpdateRangeSort();
                return rlt;
            }
        }
        /// <summary>
        /// 更新对应条目的排序值
        /// </summary>
        /// <returns></returns>
        public bool UpdateRangeSort()
        {
            using (var conn = DBConnectionFactory.Create(Databases.PeltaLinLocalDB))
            {
                // ROW_NUMBER over the current sort yields consecutive positions for the rows that
                // pass the filter. A row qualifies if it is enabled and either its product is
                // enabled or its combo group's promotion rule is enabled (or NULL) and the local
                // time is inside the rule's start and end window. For example, qualifying sorts 2,
                // 5 and 9 become 1, 2 and 3. Rows that fail the filter keep their old sort values.
                string sqlSelect = @"SELECT a.uid, ROW_NUMBER() OVER (ORDER BY a.sort) AS sort FROM ProductRapiCashier a
                  LEFT OUTER JOIN
                  Product b ON a.ProductUId = b.UId
                  LEFT OUTER JOIN
                  promotionComboGroup c ON a.PromotionComboGroupUId = c.uId
                  LEFT OUTER JOIN
                  promotionrule r ON c.promotionruleuid = r.uId
            WHERE a.Enable = 1 AND 
                  (b.enable = 1 OR 
                   (c.uid IS NOT NULL AND 
                    (r.enable IS NULL OR 
                     r.enable == 1) AND 
                    r.startDatetime <= datetime('now', 'localtime') AND 
                    r.endDatetime >= datetime('now', 'localtime') ) ) 
      ";
                string sqlUpdate = "update ProductRapiCashier set sort=@sort where uid =@uid";
                // The new numbering is read before the transaction starts, and then all updates
                // are applied in that single transaction.
                var list = conn.GetDataTable(sqlSelect);
                using (TransactionWrapper transaction = conn.BeginTransaction())
                {
                    foreach (DataRow dr in list.Rows)
                    {
                        transaction.ExecuteNonQuery(sqlUpdate,
                            new SQLite.SQLiteParameter("@uid", dr["uid"]),
                            new SQLite.SQLiteParameter("@sort", dr["sort"]));
                    }
                    transaction.Commit();
                }
                // Returns true whenever no exception escapes, even if no row was updated.
                return true;
            }
        }
        /// <summary>
        /// 设置序列号
        /// </summary>
        /// <param name="uid"></param>
        /// <param name="newSort"></param>
        /// <param name="oldSort"></param>
        /// <returns></returns>
        public bool SetSort(long uid, int newSort, int oldSort)
        {
            using (var conn = DBConnectionFactory.Create(Databases.PeltaLinLocalDB))
            {
                using (TransactionWrapper transaction = conn.BeginTransaction())
                {

                    #region 排序值设置表:变更序号增减变动

                    // Convert.ToInt32 turns a missing row (null) into 0, so an unknown uid is
                    // treated as having sort 0.
                    object datSortValue = transaction.ExecuteScalar(@"select sort from ProductRapiCashier where uid = @uid",
                        new SQLite.SQLiteParameter("@uid", uid));

                    int sortValue = Convert.ToInt32(datSortValue);
                    if (sortValue == newSort)
                    {
                        // The stored sort already equals newSort, so the method returns without
                        // writing. The transaction is disposed without a commit.
                        return true;
                    }
                    // Neighbours are shifted only when some row already holds newSort. If the slot
                    // is free, only the target row is updated.
                    object dat = transaction.ExecuteScalar(@"select 1 from ProductRapiCashier where sort = @sort",
                        new SQLite.SQLiteParameter("@sort", newSort));

                    int oldNumber = Convert.ToInt32(dat);
                    if (oldNumber == 1)
                    {
                        // This default branch runs when the caller's oldSort equals newSort even
                        // though the stored value differs: every row at newSort or above moves
                        // down by one.
                        string sqlupdatesort = "update ProductRapiCashier set sort=sort+1 where sort >=@newsort";
                        if (oldSort > newSort)
                        {
                            // Moving an entry up. For example, with oldSort 5 and newSort 2, rows
                            // at 2, 3 and 4 become 3, 4 and 5, which frees slot 2.
                            sqlupdatesort = "update ProductRapiCashier set sort=sort+1 where sort >=@newsort and sort < @oldsort";
                        }
                        else if (oldSort < newSort)
                        {
                            // Moving an entry down. For example, with oldSort 2 and newSort 5,
                            // rows at 3, 4 and 5 become 2, 3 and 4, which frees slot 5. oldSort
                            // comes from the caller, not from the value read above.
                            sqlupdatesort = "update ProductRapiCashier set sort=sort-1 where sort <=@newsort and sort > @oldsort"; //往上挪

                        }


                        transaction.ExecuteNonQuery(sqlupdatesort,
                        new SQLite.SQLiteParameter("@newsort", newSort),
                        new SQLite.SQLiteParameter("@oldsort", oldSort)
                        );
                    }

                    #endregion
                    // The target row takes newSort last, after its neighbours have moved, so the
                    // shift queries never match it at its new value.
                    string sql = "update ProductRapiCashier set sort=@sort where uid =@uid";
                    transaction.ExecuteNonQuery(sql,
                        new SQLite.SQLiteParameter("@sort", newSort),
                        new SQLite.SQLiteParameter("@uid", uid)
                        );
                    transaction.Commit();
                    return true;

                }
            }
        }

        /// <summary>
        /// Adds item unless its key is already on the list. exit reports whether it was already
        /// present. The method returns true in both cases and false only when an exception occurs,
        /// in which case exit is also false.
        /// </summary>
        public bool IfNotExistAdd(ProductRapiCashier item, out bool exit)
        {
            using (var conn = DBConnectionFactory.Create(Databases.PeltaLinLocalDB))
            {
                try
                {
                    //先校验下这个商品是否存在于收银常点商品中，不存在的再添加

                    var obj = conn.ExecuteScalar(
                                         "Select 1 from ProductRapiCashier where PromotionComboGroupUId=@uid or ProductUId=@uid",
                                         new SQLite.SQLiteParameter("@uid",
                                             item.ProductUId > 0
                                                 ? item.ProductUId
                                                 : item.PromotionComboGroupUId)); ;
                    exit = obj != null && Convert.ToInt32(obj) == 1;
                    //如果不存在内
                    if (!exit)
                    {
                        string insertSql = @"INSERT INTO ProductRapiCashier(UId,ProductUId,Sort,Enable,OperateCashierUId,CreateTime,IsComboGroupProduct,PromotionComboGroupUId,IsPassProduct) 
                           VALUES (@UId,@ProductUId,@Sort,@Enable,@OperateCashierUId,@CreateTime,@IsComboGroupProduct,@PromotionComboGroupUId,@IsPassProduct)";
                        SQLite.SQLiteParameter[] insertParameters ={
                                                 new SQLite.SQLiteParameter("@UId",item.UId),
                                                 new SQLite.SQLiteParameter("@ProductUId",item.ProductUId),
                                                 new SQLite.SQLiteParameter("@Sort",item.Sort),
                                                 new SQLite.SQLiteParameter("@Enable",item.Enable),
                                                 new SQLite.SQLiteParameter("@OperateCashierUId",item.OperateCashierUId),
                                                 new SQLite.SQLiteParameter("@CreateTime",item.CreateTime),
                                                 new SQLite.SQLiteParameter("@IsComboGroupProduct",item.IsComboGroupProduct),
                                                 new SQLite.SQLiteParameter("@PromotionComboGroupUId",item.PromotionComboGroupUId),
                                                 new SQLite.SQLiteParameter("@IsPassProduct",item.IsPassProduct)

                                             };
                        // The insert runs outside any transaction, so the check and the insert are
                        // separate statements.
                        conn.ExecuteNonQuery(insertSql, insertParameters);

                        return true;
                    }
                    return true;

                }
                catch (Exception ex)
                {
                    LoggerFactory.GetLogger().ErrorAsync("更新常点商品错误:", ex);
                    exit = false;
                    return false;
                }
            }
        }

        /// <summary>
        /// 展示收银常点商品
        /// </summary>
        /// <returns></returns>
        public List<Product> GetProductRapiCashier()
        {
            DataTable dt;
         
            // Two branches are joined with UNION ALL. The first gives enabled ordinary products
            // with their cover image. The second gives combo group rows with a fixed categoryUId
            // literal, the group id as uid, the combo price, and empty strings for the two
            // attribute columns, so the column lists line up. Unlike Get, the combo branch applies
            // no enable or date filter. All rows are ordered by the quick-pick sort value.
            string sql = @"
select * from (
                            SELECT name,categoryUId,b.uid,b.sellPrice,c.path,a.Sort AS rapiCashierSortValue,a.IsPassProduct,b.attribute1,b.attribute2 FROM ProductRapiCashier a 
                            LEFT JOIN Product b on a.ProductUId=b.UId  
                            LEFT JOIN productImage c on c.productUId=a.ProductUId and c.iscover = 1
                            WHERE b.enable=1  and ifnull(a.IsComboGroupProduct,0)=0
                            UNION ALL
                            SELECT b.comboName AS name, '9527' AS categoryUId,a.PromotionComboGroupUId AS uid,b.comboPrice AS sellPrice,defaultImagePath as path ,a.Sort as rapiCashierSortValue,a.IsPassProduct,'','' FROM ProductRapiCashier a 
                            LEFT JOIN promotionComboGroup b on a.PromotionComboGroupUId = b.uId   WHERE a.IsComboGroupProduct = 1) as t  order by rapiCashierSortValue 
                            ";
            try
            {
                using (var conn = DBConnectionFactory.Create(Databases.PeltaLinLocalDB))
                {
                    dt = conn.GetDataTable(sql);
                }
                // Each row goes through Product.CreateProduct, so combo group rows also come back
                // as Product objects.
                var list = dt.ToObjects<Product>(row => Product.CreateProduct(row), true);
                return list;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
        }

        public List<Product> GetProductRapiCashierEx()
        {
            DataTable dt;
            // Same as the product branch of GetProductRapiCashier, but without combo groups.
            string sql = @"select * from (
                            SELECT name,categoryUId,b.uid,b.sellPrice,c.path,a.Sort AS rapiCashierSortValue,a.IsPassProduct,b.attribute1,b.attribute2 FROM ProductRapiCashier a 
                            LEFT JOIN Product b on a.ProductUId=b.UId  
                            LEFT JOIN productImage c on c.productUId=a.ProductUId and c.iscover = 1
                            WHERE b.enable=1  and ifnull(a.IsComboGroupProduct,0)=0)
as t  order by rapiCashierSortValue 
                            ";
            try
            {
                using (var conn = DBConnectionFactory.Create(Databases.PeltaLinLocalDB))
                {
                    dt = conn.GetDataTable(sql);
                }
                var list = dt.ToObjects<Product>(row => Product.CreateProduct(row), true);
                return list;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
        }
        /// <summary>
        /// 展示所有的常点菜 优惠组合需要根据商品状况返回
        /// </summary>
        /// <param name="pageNum"></param>
        /// <param name="pageSize"></param>
        /// <param name="recordCount"></param>
        /// <returns></returns>
        public IEnumerable<ProductRapiCashier> Get(int pageNum, int pageSize, out int recordCount)
        {
            DataTable dt;

            try
            {
                // Uses the same visibility filter as UpdateRangeSort, so the pages hold exactly
                // the rows that the renumbering counts.
                var builder = SqlStatements.Select("a.*")
                                        .From("ProductRapiCashier a")
                                        .LeftOuterJoin("Product b","a.ProductUId=b.UId ")
                                        .LeftOuterJoin("promotionComboGroup c", "a.PromotionComboGroupUId = c.uId")
                                         .LeftOuterJoin("promotionrule r", "c.promotionruleuid = r.uId")
                                        .Where("a.Enable=1", false).Where("(b.enable=1 or (c.uid is not null and (r.enable IS NULL or r.enable == 1) and r.startDatetime <= datetime('now','localtime') and r.[endDatetime] >= datetime('now','localtime') ))", false)
                                        .OrderBy("a.Sort", true);
                using (var conn = DBConnectionFactory.Create(Databases.PeltaLinLocalDB))
                {
                    // recordCount is filled by the paging call, so it covers the whole filtered
                    // set and not just the current page.
                    dt = conn.GetPageDatas(builder, pageNum, pageSize, out recordCount);
                }
                var list = dt.ToObjects<ProductRapiCashier>(row => ProductRapiCashier.CreateProductRapiCashier(row), true);
                return list;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
        }

        public List<ProductRapiCashier> GetAll()
        {
            DataTable dt;
            string sql = "select * from ProductRapiCashier";
            try
            {
                using (var conn = DBConnectionFactory.Create(Databases.PeltaLinLocalDB))
                {
                    dt = conn.GetDataTable(sql);
                }
                var list = dt.ToObjects<ProductRapiCashier>(row => ProductRapiCashier.CreateProductRapiCashier(row), true);
                return list;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                // Unlike the display queries, errors here are logged and swallowed, and the caller
                // gets null instead of an exception.
                return null;
            }
        }

        public IEnumerable<ProductRapiCashier> GetByProductUidOrGroupUid(IEnumerable<long> productOrGroupUid)
        {
            DataTable dt;
            // The ids are longs, so string.Join writes them as plain integers. The same id list is
            // matched against both the product column and the combo group column.
            string sql = "select * from ProductRapiCashier where productUid in (" + string.Join(",", productOrGroupUid) + ") or  PromotionComboGroupUId in(" + string.Join(",", productOrGroupUid) + ")";
            try
            {
                using (var conn = DBConnectionFactory.Create(Databases.PeltaLinLocalDB))
                {
                    dt = conn.GetDataTable(sql);
                }
                var list = dt.ToObjects<ProductRapiCashier>(row => ProductRapiCashier.CreateProductRapiCashier(row), true);
                return list;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                // Returns null on failure, as GetAll does.
                return null;
            }
        }

        #endregion
    }
}
