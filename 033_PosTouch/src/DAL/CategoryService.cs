/*
 * Reads and writes rows of the SQLite category table, passing parameterized statements to DBHelper
 * and mapping result rows back into Category objects. Single-row writes go through ExecuteCommand
 * and report success when more than zero rows change. Batch writes collect one statement and one
 * parameter array per uid in two dictionaries keyed by that uid, then hand both to ExecTSQL. Reads
 * map columns either from DataTable rows or, through dbReader, from a DBThreadDataReader. Several
 * list queries add an isp column and overwrite enable with -1 for categories without children, and
 * the listing queries keep only rows whose enable is NULL or 1, so rows flagged by the logical
 * delete drop out of them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data.SqlBuilder;
using PeltaLin.Infrastructure.Data.SqlBuilder.Select;
using PeltaLin.Infrastructure.Data.SqlBuilder.Update;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;

namespace PosTouch.DAL
{
    /// <summary>
    /// CategoryService实现类。
    /// 声明：UId UID的缩写
    /// </summary>
    internal static class CategoryService
    {
        /// <summary>
        /// Inserts one row with all ten columns, including categoryType; the uid comes from the
        /// caller and is not generated here. Returns true when ExecuteCommand reports more than
        /// zero affected rows.
        /// </summary>
        internal static bool AddCategory(Category category)
        {
            bool result = false;

            string safeSql = @"INSERT INTO category (uId, userId, parentId, categoryImagePath, name, enable, categoryOrder, createdDatetime, updatedDatetime,categoryType)VALUES (@uId, @userId, @parentId, @categoryImagePath, @name, @enable, @categoryOrder, @createdDatetime, @updatedDatetime,@categoryType)";

            try
            {
                SQLiteParameter[] paramValues =
                {
                    new SQLiteParameter("@uId", category.uid),
					new SQLiteParameter("@userId", category.userId),
					new SQLiteParameter("@parentId", category.parentId),
					new SQLiteParameter("@categoryImagePath", category.categoryImagePath),
					new SQLiteParameter("@name", category.name),
					new SQLiteParameter("@enable", category.enable),
					new SQLiteParameter("@categoryOrder", category.categoryOrder),
					new SQLiteParameter("@createdDatetime", category.createdDatetime),
					new SQLiteParameter("@updatedDatetime", category.updatedDatetime),
                    new SQLiteParameter("@categoryType", category.categoryType)
                };

                result = DBHelper.ExecuteCommand(safeSql, paramValues) > 0;
            }
            catch (Exception ex)
            {
                // The error is logged and then thrown again, so callers see the failure instead of
                // a false result.
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }

            return result;
        }

        /// <summary>
        /// Inserts many categories through one ExecTSQL call. Unlike AddCategory, the column list
        /// has no categoryType, so that column gets whatever the table supplies for rows added
        /// here.
        /// </summary>
        internal static bool AddCategoryList(List<Category> categoryList)
        {
            bool result = false;

            string safeSql = @"INSERT INTO category (uId, userId, parentId, categoryImagePath, name, enable, categoryOrder, createdDatetime, updatedDatetime)VALUES (@uId, @userId, @parentId, @categoryImagePath, @name, @enable, @categoryOrder, @createdDatetime, @updatedDatetime)";

            // Both dictionaries are keyed by uid, so each SQL text and its parameter array pair up
            // through the same key; every entry holds the identical INSERT text.
            Dictionary<long, string> insertList = new Dictionary<long, string>();
            Dictionary<long, SQLiteParameter[]> parameterList = new Dictionary<long, SQLiteParameter[]>();

            try
            {
                long categoryUId = 0;
                foreach (var category in categoryList)
                {
                    categoryUId = category.uid;

                    // If the list holds the same uid twice, only the first category's statement
                    // and parameters are kept, because both ContainsKey checks skip later ones;
                    // two entries with uid 5 become a single insert.
                    if (!insertList.ContainsKey(categoryUId))
                    {
                        insertList.Add(categoryUId, safeSql);
                    }

                    SQLiteParameter[] paramValues =
                    {
                        new SQLiteParameter("@uId", category.uid),
					    new SQLiteParameter("@userId", category.userId),
					    new SQLiteParameter("@parentId", category.parentId),
					    new SQLiteParameter("@categoryImagePath", category.categoryImagePath),
					    new SQLiteParameter("@name", category.name),
					    new SQLiteParameter("@enable", category.enable),
					    new SQLiteParameter("@categoryOrder", category.categoryOrder),
					    new SQLiteParameter("@createdDatetime", category.createdDatetime),
					    new SQLiteParameter("@updatedDatetime", category.updatedDatetime)
                    };

                    if (!parameterList.ContainsKey(categoryUId))
                    {
                        parameterList.Add(categoryUId, paramValues);
                    }
                }

                // The result is whatever ExecTSQL reports for the whole batch; an empty list
                // passes two empty dictionaries.
                result = DBHelper.ExecTSQL(insertList, parameterList);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }

            return result;
        }

        /// <summary>
        /// Deletes by the object's uid only; no other field of the category is used.
        /// </summary>
        internal static bool DeleteCategory(Category category)
        {
            return DeleteCategoryByUId(category.uid);
        }

        /// <summary>
        /// Removes the row from the table, unlike LogicDeleteCategoryForBatch, which only flags it.
        /// </summary>
        internal static bool DeleteCategoryByUId(long uId)
        {
            bool result = false;

            string safeSql = @"DELETE from category WHERE UId = @UId";

            try
            {
                SQLiteParameter[] paramValues = { new SQLiteParameter("@uId", uId) };

                result = DBHelper.ExecuteCommand(safeSql, paramValues) > 0;
            }
            catch (SQLiteException ex)
            {
                // A database error is logged together with the uid and not rethrown, so the method
                // returns false; any other exception is logged and rethrown below.
                LoggerFactory.GetLogger().ErrorAsync("删除商品分类异常：(" + uId + ")" + ex.ToString());
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }

            return result;
        }

        /// <summary>
        /// Logical delete: sets enable to -1 for each id, so the row stays in the table but no
        /// longer matches the enable IS NULL OR enable = 1 filters used by the list queries in this
        /// class.
        /// </summary>
        internal static bool LogicDeleteCategoryForBatch(List<long> ids)
        {
            bool result = false;

            string safeSql = @"UPDATE category SET enable = -1 WHERE uId = @uId";

            try
            {
                Dictionary<long, string> updateList = new Dictionary<long, string>();
                Dictionary<long, SQLiteParameter[]> parameterList = new Dictionary<long, SQLiteParameter[]>();

                foreach (long id in ids)
                {
                    // Duplicate ids collapse to one update, because both dictionaries are keyed by
                    // the id and only the first occurrence is added.
                    if (!updateList.ContainsKey(id))
                    {
                        updateList.Add(id, safeSql);
                    }

                    SQLiteParameter[] paramValues = { new SQLiteParameter("@uId", id) };

                    if (!parameterList.ContainsKey(id))
                    {
                        parameterList.Add(id, paramValues);
                    }
                }

                result = DBHelper.ExecTSQL(updateList, parameterList);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }

            return result;
        }

        /// <summary>
        /// Overwrites every column except uid and categoryType for the row with the matching uid;
        /// returns false when no row has that uid, since zero rows are affected.
        /// </summary>
        internal static bool ModifyCategory(Category category)
        {
            bool result = false;

            string safeSql = @"UPDATE category SET userId = @userId, parentId = @parentId, categoryImagePath = @categoryImagePath, name = @name, enable = @enable, categoryOrder = @categoryOrder, createdDatetime = @createdDatetime, updatedDatetime = @updatedDatetime WHERE uId = @uId";

            try
            {
                SQLiteParameter[] paramValues =
                {
                    new SQLiteParameter("@uId", category.uid),
					new SQLiteParameter("@userId", category.userId),
					new SQLiteParameter("@parentId", category.parentId),
					new SQLiteParameter("@categoryImagePath", category.categoryImagePath),
					new SQLiteParameter("@name", category.name),
					new SQLiteParameter("@enable", category.enable),
					new SQLiteParameter("@categoryOrder", category.categoryOrder),
					new SQLiteParameter("@createdDatetime", category.createdDatetime),
					new SQLiteParameter("@updatedDatetime", category.updatedDatetime)
                };

                result = DBHelper.ExecuteCommand(safeSql, paramValues) > 0;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }

            return result;
        }

        /// <summary>
        /// Batch form of ModifyCategory: one identical UPDATE text per uid, with the first
        /// occurrence of a repeated uid kept, executed together by ExecTSQL.
        /// </summary>
        internal static bool ModifyCategorys(List<Category> categoryList)
        {
            bool result = false;

            string safeSql = @"UPDATE category SET userId = @userId, parentId = @parentId, categoryImagePath = @categoryImagePath, name = @name, enable = @enable, categoryOrder = @categoryOrder, createdDatetime = @createdDatetime, updatedDatetime = @updatedDatetime WHERE uId = @uId";

            Dictionary<long, string> updateList = new Dictionary<long, string>();
            Dictionary<long, SQLiteParameter[]> parameterList = new Dictionary<long, SQLiteParameter[]>();

            try
            {
                long categoryUId = 0;
                foreach (var category in categoryList)
                {
                    categoryUId = category.uid;

                    if (!updateList.ContainsKey(categoryUId))
                    {
                        updateList.Add(categoryUId, safeSql);
                    }

                    SQLiteParameter[] paramValues =
                    {
                        new SQLiteParameter("@uId", category.uid),
					    new SQLiteParameter("@userId", category.userId),
					    new SQLiteParameter("@parentId", category.parentId),
					    new SQLiteParameter("@categoryImagePath", category.categoryImagePath),
					    new SQLiteParameter("@name", category.name),
					    new SQLiteParameter("@enable", category.enable),
					    new SQLiteParameter("@categoryOrder", category.categoryOrder),
					    new SQLiteParameter("@createdDatetime", category.createdDatetime),
					    new SQLiteParameter("@updatedDatetime", category.updatedDatetime)
                    };

                    if (!parameterList.ContainsKey(categoryUId))
                    {
                        parameterList.Add(categoryUId, paramValues);
                    }
                }

                // An empty list reaches ExecTSQL as two empty dictionaries; the result is whatever
                // it reports for the batch.
                result = DBHelper.ExecTSQL(updateList, parameterList);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }

            return result;
        }

        /// <summary>
        /// Returns every category whose enable is NULL or 1, in no stated order, by mapping
        /// DataTable rows in GetCategoriesBySql; errors there are logged and rethrown to the
        /// caller.
        /// </summary>
        internal static List<Category> GetAllCategories()
        {
            return GetCategoriesBySql(@"SELECT * FROM category WHERE (enable IS NULL OR enable = 1)");
        }

        /// <summary>
        /// Runs no SQL of its own; it resolves ICategoryRepository from ObjectsContainer and
        /// delegates the lookup to it.
        /// </summary>
        internal static Category GetCategoryByUId(long uId)
        {
            return ObjectsContainer.GetObject<ICategoryRepository>(false).GetCategoryByUid(uId);
        }

        /// <summary>
        /// 从读取器的当前行读取分类对象。
        /// </summary>
        /// <param name="reader">数据读取器</param>
        /// <returns></returns>
        private static Category dbReader(DBThreadDataReader reader)
        {
            var category = new Category();

            // Each column is assigned only when it is not DBNull, so a NULL column leaves the
            // Category's own default value in place.
            if (DBNull.Value != reader["uId"])
            {
                // SQLite integer columns come back as boxed long values, so ids are unboxed as
                // long.
                category.uid = (long)reader["uId"];
            }
            if (DBNull.Value != reader["userId"])
            {
                category.userId = (long)reader["userId"];
            }
            if (DBNull.Value != reader["parentId"])
            {
                category.parentId = (long)reader["parentId"];
            }
            if (DBNull.Value != reader["categoryImagePath"])
            {
                category.categoryImagePath = (string)reader["categoryImagePath"];
            }
            if (DBNull.Value != reader["name"])
            {
                category.name = (string)reader["name"];
            }
            if (DBNull.Value != reader["enable"])
            {
                // The value is unboxed as long first and then narrowed to int; unboxing a boxed
                // long straight to int would throw InvalidCastException.
                category.enable = (int)(long)reader["enable"];
            }
            if (DBNull.Value != reader["categoryOrder"])
            {
                category.categoryOrder = (int)(long)reader["categoryOrder"];
            }
            if (DBNull.Value != reader["createdDatetime"])
            {
                // Convert.ToDateTime accepts both a DateTime value and a date string, so this
                // mapping works whichever of the two the reader yields.
                category.createdDatetime = Convert.ToDateTime(reader["createdDatetime"]);
            }
            if (DBNull.Value != reader["updatedDatetime"])
            {
                category.updatedDatetime = Convert.ToDateTime(reader["updatedDatetime"]);
            }
            if (DBNull.Value != reader["categoryType"])
            {
                category.categoryType = AppConvert.ToInt(reader["categoryType"]);
            }

            return category;
        }

        /// <summary>
        /// 根据DB语句获取对象列表。
        /// </summary>
        /// <param name="safeSql">安全的Sql，注意参数化传入，防止注入</param>
        /// <returns></returns>
        private static List<Category> GetCategoriesBySql(string safeSql)
        {
            List<Category> categorys = new List<Category>();

            try
            {
                // The whole result is loaded into a DataTable before mapping, and the table is
                // disposed when the loop ends.
                using (DataTable dataTable = DBHelper.GetDataSet(safeSql))
                {
                    foreach (DataRow row in dataTable.Rows)
                    {
                        Category category = new Category();

                        if (DBNull.Value != row["uId"])
                        {
                            category.uid = (long)row["uId"];
                        }
                        if (DBNull.Value != row["userId"])
                        {
                            category.userId = (long)row["userId"];
                        }
                        if (DBNull.Value != row["parentId"])
                        {
                            category.parentId = (long)row["parentId"];
                        }
                        if (DBNull.Value != row["categoryImagePath"])
                        {
                            category.categoryImagePath = (string)row["categoryImagePath"];
                        }
                        if (DBNull.Value != row["name"])
                        {
                            category.name = (string)row["name"];
                        }
                        if (DBNull.Value != row["enable"])
                        {
                            category.enable = (int)(long)row["enable"];
                        }
                        if (DBNull.Value != row["categoryOrder"])
                        {
                            category.categoryOrder = (int)(long)row["categoryOrder"];
                        }
                        if (DBNull.Value != row["createdDatetime"])
                        {
                            // Unlike dbReader, dates are cast directly, so this needs the
                            // DataTable column to already hold DateTime values; a string would
                            // throw InvalidCastException, which is logged and rethrown below.
                            category.createdDatetime = (DateTime)row["createdDatetime"];
                        }
                        if (DBNull.Value != row["updatedDatetime"])
                        {
                            category.updatedDatetime = (DateTime)row["updatedDatetime"];
                        }
                        if (DBNull.Value != row["categoryType"])
                        {
                            category.categoryType = AppConvert.ToInt(row["categoryType"]);
                        }

                        categorys.Add(category);
                    }
                }

                return categorys;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
        }

        /// <summary>
        /// 根据DB语句获取对象列表。
        /// </summary>
        /// <param name="sql">Sql（参数化）</param>
        /// <param name="paramValues">参数集</param>
        /// <returns></returns>
        private static IList<Category> GetCategoriesBySql(string sql, params SQLiteParameter[] paramValues)
        {
            List<Category> categorys = new List<Category>();

            try
            {
                using (DataTable dataTable = DBHelper.GetDataSet(sql, paramValues))
                {
                    foreach (DataRow row in dataTable.Rows)
                    {
                        Category category = new Category();

                        // Same mapping as the single-argument overload, but the SQL runs with the
                        // given parameters and categoryType is not read, so it keeps its default
                        // in the returned objects.
                        if (DBNull.Value != row["uId"])
                        {
                            category.uid = (long)row["uId"];
                        }
                        if (DBNull.Value != row["userId"])
                        {
                            category.userId = (long)row["userId"];
                        }
                        if (DBNull.Value != row["parentId"])
                        {
                            category.parentId = (long)row["parentId"];
                        }
                        if (DBNull.Value != row["categoryImagePath"])
                        {
                            category.categoryImagePath = (string)row["categoryImagePath"];
                        }
                        if (DBNull.Value != row["name"])
                        {
                            category.name = (string)row["name"];
                        }
                        if (DBNull.Value != row["enable"])
                        {
                            category.enable = (int)(long)row["enable"];
                        }
                        if (DBNull.Value != row["categoryOrder"])
                        {
                            category.categoryOrder = (int)(long)row["categoryOrder"];
                        }
                        if (DBNull.Value != row["createdDatetime"])
                        {
                            category.createdDatetime = (DateTime)row["createdDatetime"];
                        }
                        if (DBNull.Value != row["updatedDatetime"])
                        {
                            category.updatedDatetime = (DateTime)row["updatedDatetime"];
                        }

                        categorys.Add(category);
                    }
                }

                return categorys;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
        }

        /// <summary>
        /// Builds a filtered, ordered category query, then lets ExecutePager fetch one page of it
        /// and pass the total row count back through recordCount. The flags choose which filters
        /// are added: category type band, hidden-from-client options, the fixed excluded uids, top
        /// level only, types 1 and 3, and per-cashier authorization.
        /// </summary>
        internal static List<Category> GetCategoryListPager(ref int recordCount, int pageIndex, int pageSize, bool isHide, bool isPromotion, bool isLevel, int loadBigCategoryType, bool isContainTimeCard, bool isHiddenPassProductCategoryType, bool isCashierLimitProductAuth = false)
        {
            List<Category> categoryList = new List<Category>();

            try
            {
                // The enable test uses a parameter bound to 1 when the pager runs. The left join
                // to categoryOption supplies hideFromClient and the sort key; categories without
                // an option row still appear, with those values NULL.
                var builder = SqlStatements.Select("c.*").From("category c").LeftOuterJoin("categoryOption o", "c.uid = o.categoryId").Where("(c.enable IS NULL OR c.enable == @enable)", false);

                // A NULL categoryType counts as 2. For example, loadBigCategoryType 2 keeps types
                // NULL, 2 and 0, while 3 adds ifnull(categoryType,2) =3 and keeps only type 3;
                // zero or less adds no type filter.
                if (loadBigCategoryType > 0)
                {
                    if (loadBigCategoryType == 2)
                    {//单品|| categoryType = 0
                        builder.Where($"(ifnull(categoryType, 2)={loadBigCategoryType} or categoryType = 0)");
                    }
                    else
                    {
                        builder.Where($"ifnull(categoryType,2) ={loadBigCategoryType}");
                    }
                }

                if (isHide)
                {
                    builder.Where("ifnull(o.hideFromClient, 0) <> 1");
                }

                // Without isPromotion both fixed uids 9527 and 9528 are excluded;
                // isContainTimeCard excludes 9528 on its own, so with both settings the 9528 test
                // simply appears twice.
                if (!isPromotion)// promotion 促销
                {
                    builder.Where("c.uid <> 9527 AND c.uid <> 9528");//PeltaLinConstants.TimeCardCategoryUid  9528
                }

                if (isContainTimeCard)
                {
                    builder.Where("c.uid <> 9528");
                }

                // isp is 1 for a top-level category with at least one child and NULL otherwise.
                // Without isLevel the column is a constant NULL, so every row read below gets
                // enable -1.
                if (isLevel)
                {
                    builder.Where("parentId == 0");
                    builder.Columns("(select 1 from category where [parentId] = c.uid) as isp");
                }
                else
                {
                    builder.Columns("null as isp");
                }

                if (isHiddenPassProductCategoryType)
                {
                    // Drops types 1 and 3, again treating NULL as 2, so categories without a type
                    // pass this filter.
                    builder.Where("ifnull(categoryType,2) not in(1,3)");
                }

                // Only when the flag is set and the current cashier's LimitProductAuth is 1, the
                // inner join keeps just the categories that have a cashierProductAuth row for that
                // cashier; the cashier uid is written into the SQL text, not bound as a parameter.
                if (isCashierLimitProductAuth && Cashier.Current.LimitProductAuth == 1)
                {
                    builder.InnerJoin("cashierProductAuth cpa", "c.uid = cpa.categoryUid").Where($"cpa.cashierUid={Cashier.Current.UId}");
                }

                builder.OrderBy("o.categoryOrder", true);

                // The page query text is taken before the count query is derived from the builder,
                // which swaps the columns for COUNT(*) and drops the ORDER BY.
                var safeSql = builder.ToString();

                var safeSqlCountRecord = builder.Columns(true, "COUNT(*)").ClearOrderBy().ToString();

                // The same enable parameter is given for both the page query and the count query.
                using (var reader = DBHelper.ExecutePager(ref recordCount, pageIndex, pageSize, safeSql, safeSqlCountRecord, new SQLiteParameter("enable", 1)))
                {
                    Category category = null;
                    while (reader.Read())
                    {
                        category = dbReader(reader);
                        // A NULL isp overwrites enable with -1, so in these results enable marks a
                        // category without children and no longer holds the stored flag.
                        if (DBNull.Value == reader["isp"])
                        {
                            category.enable = -1;//enable = -1表明是二级分类，列表页查询父级菜单时，此字段不为null的表示是二级分类
                        }
                        categoryList.Add(category);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown; the caller gets the rows read so far,
                // possibly none, and recordCount as ExecutePager left it.
                LoggerFactory.GetLogger().ErrorAsync("分页读取商品分类时出错：" + ex.ToString());
            }

            return categoryList;
        }

        /// <summary>
        /// Fixed-filter counterpart of the pager with isLevel on: enabled top-level categories
        /// ordered by categoryOption.categoryOrder, excluding only uid 9527, with childless ones
        /// marked enable -1. Errors are logged, and an empty or partial list is returned.
        /// </summary>
        internal static List<Category> GetLevelCategoryList()
        {
            List<Category> categoryList = new List<Category>();

            try
            {
                using (DBThreadDataReader reader = DBHelper.GetReader(@"SELECT c.*, (select 1 from category where [parentId] = c.uid) as isp FROM category c LEFT JOIN categoryOption o ON c.uid = o.categoryId WHERE (c.enable IS NULL OR c.enable == 1) AND parentId == 0 AND c.uid <> 9527 ORDER BY o.categoryOrder"))
                {
                    Category category = null;
                    while (reader.Read())
                    {
                        category = dbReader(reader);
                        if (DBNull.Value == reader["isp"])
                        {
                            category.enable = -1;//enable = -1表明是二级分类，列表页查询父级菜单时，此字段不为null的表示是二级分类
                        }
                        categoryList.Add(category);
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("读取分级商品分类时出错：" + ex.ToString());
            }

            return categoryList;
        }

        /// <summary>
        /// Finds the category of the product with the given barcode. Only the first matching row is
        /// read; when no product matches or the query fails, a new blank Category is returned,
        /// never null.
        /// </summary>
        public static Category GetCategoryByBarcode(string barcode)
        {
            Category category = new Category();
            string safeSql = @"SELECT c.* FROM product p INNER JOIN category c ON p.categoryuid = c.uid WHERE p.barcode = @Barcode";

            try
            {
                using (DBThreadDataReader reader = DBHelper.GetReader(safeSql, new SQLiteParameter("@Barcode", barcode)))
                {
                    if (reader.Read())
                    {
                        category = dbReader(reader);
                    }
                }
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据条码获取商品的分类：" + ex.ToString());
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据条码获取商品的分类(EX)：" + ex.ToString());
            }

            return category;
        }

        /// <summary>
        /// Lists the enabled direct children of categoryUId, ordered by
        /// categoryOption.categoryOrder, and marks each child that has no children of its own with
        /// enable -1.
        /// </summary>
        public static List<Category> GetCategoryListByParentId(long categoryUId, bool isHideCtry = false, bool isCashierLimitProductAuth = false)
        {
            List<Category> categoryList = new List<Category>();
            // The builder, including the Cashier.Current check below, is assembled before the try,
            // so a failure while building the query is not caught by the handlers in this method.
            var builder = SqlStatements.Select("c.*").From("category c").LeftOuterJoin("categoryOption o", "c.uid = o.categoryId")
                    .Where("c.parentId = @ParentId").Where("(c.enable IS NULL OR c.enable == 1)");
            // With isHideCtry, children hidden from the client are dropped and isp only looks for
            // grandchildren that are not hidden, so a child whose own children are all hidden is
            // also marked enable -1.
            if (isHideCtry)
            {
                builder.Columns("(SELECT 1 FROM category tc LEFT JOIN categoryOption tco ON tc.uid = tco.categoryId WHERE tc.[parentId] = c.uid AND ifnull(tco.hideFromClient, 0) <> 1) as isp")
                    .Where("ifnull(o.hideFromClient, 0) <> 1").OrderBy("o.categoryOrder", true);
            }
            else
            {
                builder.Columns("(select 1 from category where [parentId] = c.uid) as isp").OrderBy("o.categoryOrder", true);
            }
            // As in the pager, this join keeps only categories authorized for the current cashier
            // when that cashier's LimitProductAuth is 1.
            if (isCashierLimitProductAuth && Cashier.Current.LimitProductAuth == 1)
            {
                builder.InnerJoin("cashierProductAuth cpa", "c.uid = cpa.categoryUid").Where($"cpa.cashierUid={Cashier.Current.UId}");
            }

            try
            {
                using (DBThreadDataReader reader = DBHelper.GetReader(builder.ToString(), new SQLiteParameter("@ParentId", categoryUId)))
                {
                    Category category = null;
                    while (reader.Read())
                    {
                        category = dbReader(reader);
                        if (DBNull.Value == reader["isp"])
                        {
                            category.enable = -1;//enable = -1表明是二级分类，列表页查询父级菜单时，此字段不为null的表示是二级分类
                        }
                        categoryList.Add(category);
                    }
                }
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据父级菜单获取子分类：" + ex.ToString());
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据父级菜单获取子分类(EX)：" + ex.ToString());
            }

            return categoryList;
        }

        /// <summary>
        /// Returns the uids of all direct children as strings, with no enable filter, so logically
        /// deleted children are included too.
        /// </summary>
        public static List<string> GetAllCategoryListByParentId(long categoryParentUId)
        {
            List<string> stringList = new List<string>();
            string safeSql = @"SELECT uid FROM category WHERE parentid = @ParentId";

            try
            {
                using (DBThreadDataReader reader = DBHelper.GetReader(safeSql, new SQLiteParameter("@ParentId", categoryParentUId)))
                {
                    // strUId is declared outside the loop, so a row with a NULL uid repeats the
                    // previous row's uid, or "0" when it is the first row.
                    string strUId = "0";
                    while (reader.Read())
                    {
                        if (DBNull.Value != reader["uId"])
                        {
                            strUId = reader["uId"].ToString();
                        }
                        stringList.Add(strUId);
                    }
                }
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据父级菜单获取子分类编号：" + ex.ToString());
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据父级菜单获取子分类编号(EX)：" + ex.ToString());
            }

            return stringList;
        }

        /// <summary>
        /// Collects children and grandchildren only, two levels deep: one query for the children,
        /// then one more per child. With children 2 and 3 under the parent and 4 under 2, the
        /// result is 4, 2, 3, because grandchildren are placed ahead of the children; deeper levels
        /// are not included.
        /// </summary>
        public static string[] GetAllCategoryUidsByParentId(long categoryParentId)
        {
            var categories = GetAllCategoryListByParentId(categoryParentId);
            return categories.SelectMany(ctrlUid => GetAllCategoryListByParentId(Convert.ToInt64(ctrlUid))).Concat(categories).ToArray();
        }

        /// <summary>
        /// Looks up names for the given uids by writing each number into an IN list in the SQL
        /// text; for 3 and 7 the text becomes SELECT name FROM category WHERE uid in  (3,7).
        /// </summary>
        public static string[] GetCategoriesName(IEnumerable<long> categories)
        {
            List<string> stringList = new List<string>();
            string safeSql = @"SELECT name FROM category WHERE uid in  (";
            foreach (var item in categories)
            {
                safeSql += item.ToString() + ",";
            }
            // Trim removes the trailing comma the loop leaves. Names come back in database order,
            // with NULL names skipped and unknown uids absent, so the array need not line up with
            // the input.
            safeSql = safeSql.Trim(',');
            safeSql += ")";

            try
            {
                using (DBThreadDataReader reader = DBHelper.GetReader(safeSql))
                {
                    while (reader.Read())
                    {
                        if (DBNull.Value != reader["name"])
                        {
                            stringList.Add((string)reader["name"]);
                        }
                    }
                }
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据分类编号获取分类名称：" + ex.ToString());
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据分类获取分类名称(EX)：" + ex.ToString());
            }

            return stringList.ToArray();
        }
    }
}
