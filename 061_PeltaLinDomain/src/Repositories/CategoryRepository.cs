/*
 * Reads product categories from the Main SQLite database and maps each result row to a Category
 * through Category.Create. A few lookups map rows to a long id or a CategoryPrinter instead. Each
 * method builds its SQL either as concatenated text or through the SqlStatements builder, opens a
 * connection in a using block, runs the query and converts the DataTable after the connection is
 * disposed. Many list queries share the same filters: an enabled or null enable flag, not hidden
 * from the client through categoryOption, and uids 9527 and 9528 left out. The paged methods build
 * a COUNT query from the unordered statement and pass both texts to GetPageDatasWithOffset, which
 * fills recordCount. Errors are logged and turned into an empty result, null or a zero count,
 * never rethrown.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data.SqlBuilder;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq;
using PeltaLin.Domain.Repositories.Implementations;

namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    /// 分类数据库访问器
    /// </summary>
    [Serializable]
    public class CategoryRepository : ICategoryRepository
    {
        #region ICategoryRepository 成员

        /// <summary>
        ///     按父结点获取分类列表
        /// </summary>
        /// <param name="parentId">The parent identifier.</param>
        /// <returns>分类列表</returns>
        public IEnumerable<Category> GetCategoryList(BigCategoryType bigCategory, int parentId)
        {
            // This empty list is what callers get when the query throws, because the catch block
            // only logs.
            IEnumerable<Category> categorys = new List<Category>();
            // The base query drops uids 9527 and 9528, any category named '次卡', disabled
            // categories and those whose categoryOption row hides them from the client. A missing
            // option row counts as not hidden because of the ifnull.
            var sql =
                @"SELECT c.* FROM category c LEFT JOIN categoryOption o ON c.uid = o.categoryId 
                            WHERE c.uid<>9527 AND c.uid<>9528 AND c.name<>'次卡' AND c.parentId = @parentId 
                            AND (c.enable IS NULL OR c.enable == 1) AND ifnull(o.hideFromClient, 0) <> 1";
            // The enum is switched on as an int. 0 adds no type filter, 2 also accepts
            // categoryType 0, and any other value must match exactly. In both filtered cases a
            // null categoryType is treated as 2.
            switch ((int)bigCategory)
            {
                case 0:
                    {
                        break;
                    }
                case 2:
                    {
                        // For bigCategory 2 this appends " AND (ifnull(categoryType, 2) = 2 or
                        // categoryType = 0 ) ", so rows of type 2, type 0 or no type all pass.
                        string _categoryType = " AND (ifnull(categoryType, 2) = " + (int)bigCategory + " or categoryType = 0 ) ";
                        sql += _categoryType;
                        break;
                    }
                default:
                    {
                        // For example, bigCategory 1 appends " AND ifnull(categoryType,2) =1".
                        // This excludes rows whose categoryType is null, because those read as 2.
                        string _categoryType = " AND ifnull(categoryType,2) =" + (int)bigCategory;
                        sql += _categoryType;
                        break;
                    }
            }
            // ORDER BY has to come after every WHERE fragment. Categories without an option row
            // have a null categoryOrder, which SQLite sorts first in ascending order.
            sql += " ORDER BY o.categoryOrder";
            try
            {
                DataTable dt;
                using (var conn = DBConnectionFactory.Create(Databases.Main))
                {
                    // parentId is bound as a parameter, not concatenated. The connection is
                    // disposed before the rows are mapped, so mapping works only on the filled
                    // DataTable.
                    dt = conn.GetDataTable(sql, new SQLiteParameter("@parentId", parentId));
                }
                categorys = dt.ToObjects(row => Category.Create(row));
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取Category时出错：" + ex);
            }

            return categorys;
        }

        /// <summary>
        /// 获取Category
        /// </summary>
        public IEnumerable<Category> GetALLCategoryList(BigCategoryType bigCategory, bool isLoadChildCategory)
        {
            // Uses the same filters and type switch as GetCategoryList but without a parent
            // restriction. If the query throws, this empty list is returned.
            IEnumerable<Category> categorys = new List<Category>();
            var sql =
                @"SELECT c.* FROM category c LEFT JOIN categoryOption o ON c.uid = o.categoryId 
                            WHERE c.uid<>9527 AND c.uid<>9528 AND c.name<>'次卡'   
                            AND (c.enable IS NULL OR c.enable == 1) AND ifnull(o.hideFromClient, 0) <> 1";
            switch ((int)bigCategory)
            {
                case 0:
                    {
                        break;
                    }
                case 2:
                    {
                        string _categoryType = " AND (ifnull(categoryType, 2) = " + (int)bigCategory + " or categoryType = 0 ) ";
                        sql += _categoryType;
                        break;
                    }
                default:
                    {
                        string _categoryType = " AND ifnull(categoryType,2) =" + (int)bigCategory;
                        sql += _categoryType;
                        break;
                    }
            }
            // When child categories are not wanted, only rows with parentId 0 are kept. A null
            // parentId fails this equality, so such rows are dropped as well.
            if (!isLoadChildCategory)
            {
                sql += " AND c.parentId = 0 ";
            }
            // Appended after the optional parent filter so that ORDER BY stays the last clause.
            sql += " ORDER BY o.categoryOrder";
            try
            {
                DataTable dt;
                using (var conn = DBConnectionFactory.Create(Databases.Main))
                {
                    dt = conn.GetDataTable(sql);
                }
                categorys = dt.ToObjects(row => Category.Create(row));
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取Category时出错：" + ex);
            }

            return categorys;
        }

        /// <summary>
        /// 获取有预约产品的Category
        /// </summary>
        public IEnumerable<Category> GetALLCategoryListForAppointment()
        {
            // Keeps the usual category filters and adds a subquery. A category qualifies only if
            // at least one of its products has a productCommonAttribute row with canAppointed
            // equal to 1.
            IEnumerable<Category> categorys = new List<Category>();
            var sql =
                @"SELECT c.* FROM category c LEFT JOIN categoryOption o ON c.uid = o.categoryId 
                            WHERE c.uid<>9527 AND c.uid<>9528 AND c.name<>'次卡'   
                            AND (c.enable IS NULL OR c.enable == 1) AND ifnull(o.hideFromClient, 0) <> 1
                            AND c.uid IN (SELECT DISTINCT p.categoryUid FROM product p, productCommonAttribute pca WHERE p.uid = pca.productUid AND pca.canAppointed=1)";
            sql += " ORDER BY o.categoryOrder";
            try
            {
                DataTable dt;
                using (var conn = DBConnectionFactory.Create(Databases.Main))
                {
                    dt = conn.GetDataTable(sql);
                }
                categorys = dt.ToObjects(row => Category.Create(row));
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取Category时出错：" + ex);
            }

            return categorys;
        }

        /// <summary>
        /// 根据Uid获取分类
        /// </summary>
        /// <param name="uid">Uid</param>
        /// <returns>分类</returns>
        public Category GetCategoryByUid(long uid)
        {
            // Stays null if the query throws. The lookup does not filter on enable or
            // hideFromClient, so disabled and hidden categories are found too.
            Category category = null;
            const string SQL = "SELECT * FROM category WHERE uid = @uid";
            try
            {
                DataTable dt;
                using (var conn = DBConnectionFactory.Create(Databases.Main))
                {
                    dt = conn.GetDataTable(SQL, new SQLiteParameter("@uid", uid));
                }
                // Only the first row is mapped, so a uid is expected to identify a single
                // category.
                category = dt.FirstOrDefault(row => Category.Create(row));
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取Category出错：" + ex);
            }

            return category;
        }

        /// <summary>
        /// 根据分类名称获取分类
        /// </summary>
        /// <param name="name">分类名</param>
        /// <returns>分类</returns>
        public Category GetCategoryByName(string name)
        {
            // Matches the name by plain SQL equality. If several categories share a name, only the
            // first row returned is used. The result stays null if the query throws.
            Category category = null;
            const string SQL = "SELECT * FROM category WHERE name = @name";
            try
            {
                DataTable dt;
                using (var conn = DBConnectionFactory.Create(Databases.Main))
                {
                    dt = conn.GetDataTable(SQL, new SQLiteParameter("@name", name));
                }
                category = dt.FirstOrDefault(row => Category.Create(row));
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据name获取Category出错：" + ex);
            }

            return category;
        }

        /// <summary>
        /// Returns one page of enabled children of parentId. Each row carries an IsParentNode
        /// column that is 1 when the category has at least one enabled child and null otherwise.
        /// offsetSize and pageSize go straight to GetPageDatasWithOffset, and recordCount receives
        /// the total of the unpaged query.
        /// </summary>
        public IEnumerable<Category> GetCategoriesWithPage(long parentId, int offsetSize, int pageSize, bool hideFromClientEnable, out int recordCount, bool limitProductAuth = false, long tableUid = 0)
        {
            // The correlated subquery yields 1 or NULL per row. With hideFromClientEnable, hidden
            // children no longer count, so a category whose only children are hidden is reported
            // as a leaf.
            var _hasChild = "(SELECT 1 FROM category ca WHERE ca.parentId = c.uid AND (ca.enable IS NULL OR ca.enable == 1))";
            if (hideFromClientEnable)
                _hasChild = " (SELECT 1 FROM category ca LEFT JOIN categoryOption co ON ca.uid = co.categoryId WHERE ca.parentId = c.uid AND (ca.enable IS NULL OR ca.enable == 1)\n" +
                                        " AND IFNULL(co.hideFromClient, 0) <> 1) ";

            // DISTINCT matters once the product joins below are added. Without it, a category with
            // several products would appear once per product row.
            var _cateSql = SqlStatements.Select(string.Format("DISTINCT c.*, {0} as IsParentNode", _hasChild))
                .From("category c")
                .LeftOuterJoin(new TableClause("categoryOption o"), "c.uid = o.categoryId")
                .Where("(c.enable IS NULL OR c.enable ==1) AND c.uid <> 9527 AND c.uid <> 9528 and c.parentid=@parentId");
            //根据餐桌是否可下单过滤类目
            if (tableUid > 0)
            {
                // When a table is given, categories are joined to their products and to
                // productRestaurantTable. A row passes when its product has no table binding or is
                // bound to this table. A category with no products also passes, because both left
                // joins leave tableUid null.
                _cateSql.LeftOuterJoin(new TableClause("product p"), "c.uId=p.categoryUId");
                _cateSql.LeftOuterJoin(new TableClause("productRestaurantTable p1"), "p.uId=p1.productUid");
                // For tableUid 12 the condition reads (p1.tableUid is NULL OR p1.tableUid=12).
                _cateSql.Where(string.Format("(p1.tableUid is NULL OR p1.tableUid={0})", tableUid));
            }
            // The category's own hideFromClient flag is checked only on request; otherwise hidden
            // categories are listed too.
            if (hideFromClientEnable)
                _cateSql = _cateSql.Where("ifnull(o.hideFromClient, 0) <> 1");
            // This join uses its own alias, apart from the alias p that the table filter above
            // uses for product, so a tableUid and limitProductAuth can be passed together.
            if (Cashier.Current.LimitProductAuth == 1 && limitProductAuth)
                _cateSql.InnerJoin(new TableClause("cashierProductAuth cpa"), "c.uid = cpa.categoryUid and cpa.cashierUid=" + Cashier.Current.UId);
            // Replaced by the mapped page on success, or by an empty array in the catch block.
            IEnumerable<Category> categorys = new List<Category>();
            try
            {

                // The count wraps the filtered statement as a subquery. It is formatted before
                // OrderBy is applied, so recordCount covers all matching categories, not just this
                // page.
                var countSql = string.Format("SELECT COUNT(*) FROM ({0})", _cateSql);

                // Categories are ordered by their option order first and then by their own
                // categoryOrder, with a null own order treated as 0.
                _cateSql = _cateSql.OrderBy("o.categoryOrder,IFNULL(c.categoryOrder,0)");
                DataTable dt;
                using (var conn = DBConnectionFactory.Create(Databases.Main))
                {
                    // Both SQL texts contain @parentId, and a single parameter is passed along
                    // with them.
                    dt = conn.GetPageDatasWithOffset(
                        _cateSql.ToSql(),
                        countSql,
                        offsetSize,
                        pageSize,
                        out recordCount,
                        new SQLiteParameter("@parentId", parentId));
                }
                categorys = dt.ToObjects(row => Category.Create(row));
            }
            catch (Exception ex)
            {
                // The out parameter must be assigned on this path too. Zero plus an empty array
                // lets callers treat a failure as an empty page.
                LoggerFactory.GetLogger().ErrorAsync("获取Category出错：" + ex);
                recordCount = 0;
                categorys = new Category[0];
            }

            return categorys;
        }

        /// <summary>
        /// Uses the same paging scheme as the parentId overload. Here the parent filter comes from
        /// loadChild and the category-type filter from the industry version, not from a caller
        /// value.
        /// </summary>
        public IEnumerable<Category> GetCategoriesWithPage(bool loadChild, int offsetSize, int pageSize, bool hideFromClientEnable, out int recordCount, bool limitProductAuth = false, long tableUid = 0)
        {
            var _hasChild = "(SELECT 1 FROM category ca WHERE ca.parentId = c.uid AND (ca.enable IS NULL OR ca.enable == 1))";
            if (hideFromClientEnable)
                _hasChild = " (SELECT 1 FROM category ca LEFT JOIN categoryOption co ON ca.uid = co.categoryId WHERE ca.parentId = c.uid AND (ca.enable IS NULL OR ca.enable == 1)\n" +
                                        " AND IFNULL(co.hideFromClient, 0) <> 1) ";
            var _cateSql = SqlStatements.Select(string.Format("DISTINCT c.*, {0} as IsParentNode", _hasChild))
                .From("category c")
                .LeftOuterJoin(new TableClause("categoryOption o"), "c.uid = o.categoryId")
                .Where("(c.enable IS NULL OR c.enable ==1) AND c.uid <> 9527 AND c.uid <> 9528  ");
            //根据餐桌是否可下单过滤类目
            if (tableUid > 0)
            {
                _cateSql.LeftOuterJoin(new TableClause("product p"), "c.uId=p.categoryUId");
                _cateSql.LeftOuterJoin(new TableClause("productRestaurantTable p1"), "p.uId=p1.productUid");
                _cateSql.Where(string.Format("(p1.tableUid is NULL OR p1.tableUid={0})", tableUid));
                // With the product joins, rows are grouped by category uid, so each category
                // appears once on the page and in the count.
                _cateSql.GroupBy("c.uId");
            }
            if (hideFromClientEnable)
                _cateSql = _cateSql.Where("ifnull(o.hideFromClient, 0) <> 1");
            if (loadChild)
            {
                // When loadChild is true, only top-level categories are kept: those whose parentid
                // is null or 0. When it is false, categories of every level are returned.
                _cateSql = _cateSql.Where("(c.parentid is null or c.parentid=0)");
            }
            #region  分类类型
            // In the Leisure industry version, categoryType 0 through 4 all pass and a null type
            // reads as 2. In any other version only type 0, type 2 or a null type pass, with the
            // null read as 0.
            if (PosClientContext.IndustryVersion == IndustryVersion.Leisure)
            {
                _cateSql = _cateSql.Where("(ifnull(categoryType, 2) in (1,2,3,4) or categoryType = 0 ) ");
            }
            else
            {
                _cateSql = _cateSql.Where("(ifnull(c.categoryType, 0)=0 or c.categoryType=2 )");
            }
            #endregion
            // The cashier restriction joins cashierProductAuth on the current cashier's uid,
            // keeping only categories granted to that cashier. It applies only when the cashier's
            // LimitProductAuth is 1 and the caller also passes limitProductAuth.
            if (Cashier.Current.LimitProductAuth == 1 && limitProductAuth)
                _cateSql.InnerJoin(new TableClause("cashierProductAuth cpa"), "c.uid = cpa.categoryUid and cpa.cashierUid=" + Cashier.Current.UId);
            IEnumerable<Category> categorys = new List<Category>();
            try
            {
                var countSql = string.Format("SELECT COUNT(*) FROM ({0})", _cateSql);

                _cateSql = _cateSql.OrderBy("o.categoryOrder,IFNULL(c.categoryOrder,0)");
                DataTable dt;
                using (var conn = DBConnectionFactory.Create(Databases.Main))
                {
                    // No parameters are passed here, because tableUid and the cashier uid are
                    // already formatted into the text.
                    dt = conn.GetPageDatasWithOffset(
                        _cateSql.ToSql(),
                        countSql,
                        offsetSize,
                        pageSize,
                        out recordCount
                        );
                }
                categorys = dt.ToObjects(row => Category.Create(row));
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取Category出错：" + ex);
                recordCount = 0;
                categorys = new Category[0];
            }

            return categorys;
        }

        /// <summary>
        /// Leaves building the filtered statement to CategoryWorkSpace.BuildSQL, then applies the
        /// same count, ordering and paging steps as the other overloads. A failure while building
        /// the SQL is caught and logged the same way as a failure while querying.
        /// </summary>
        public IEnumerable<Category> GetCategoriesWithPage(SearchCategoryOptions searchCategoryOptions, int offsetSize, int pageSize, out int recordCount)
        {
            try
            {
                var workSpace = new CategoryWorkSpace();
                var selSql = workSpace.BuildSQL(searchCategoryOptions);
                // The built statement is wrapped for counting before ordering is added, as in the
                // other paged overloads.
                var countSql = string.Format("SELECT COUNT(*) FROM ({0})", selSql);
                selSql = selSql.OrderBy("o.categoryOrder,IFNULL(c.categoryOrder,0)");
                DataTable dt;
                using (var conn = DBConnectionFactory.Create(Databases.Main))
                {
                    dt = conn.GetPageDatasWithOffset(
                        selSql.ToSql(),
                        countSql,
                        offsetSize,
                        pageSize,
                        out recordCount
                        );
                }
                return dt.ToObjects(row => Category.Create(row));
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取Category出错：" + ex);
                recordCount = 0;
                return new Category[0];
            }
        }

        /// <summary>
        /// Pages through enabled categories that hold at least one enabled product listed in
        /// SeparableProduct. EXISTS keeps each category once, however many such products it has.
        /// </summary>
        public IEnumerable<Category> GetProductSeparableCategoriesWithPage(bool loadChild, int offsetSize, int pageSize, out int recordCount)
        {
            var _sql = @"SELECT c.*,(SELECT 1 FROM category ca WHERE ca.parentId = c.uid AND (ca.enable IS NULL OR ca.enable == 1)) as IsParentNode
                              FROM category c
                             WHERE EXISTS (
                                   SELECT 1
                                     FROM product p
                                     JOIN SeparableProduct s ON s.productUid = p.uid
                                    WHERE p.categoryUId = c.uid
                                      AND (p.enable IS NULL OR p.enable = 1)
                               ) AND (c.enable IS NULL OR c.enable == 1) AND c.uid <> 9527 AND c.uid <> 9528 ";

            // Adds a top-level filter (parentid null or 0) by appending plain text to the SQL
            // string.
            if (loadChild)
            {
                _sql = string.Format("{0} and (c.parentid is null or c.parentid=0)", _sql);
            }
            // The count wraps the same string, so it sees the parent filter. Neither text has an
            // ORDER BY.
            var countSql = string.Format("SELECT COUNT(*) FROM ({0})", _sql);
            try
            {
                DataTable dt;
                using (var conn = DBConnectionFactory.Create(Databases.Main))
                {
                    dt = conn.GetPageDatasWithOffset(
                        _sql,
                        countSql,
                        offsetSize,
                        pageSize,
                        out recordCount
                        );
                }
                // Ordering by categoryOrder, with null as 0, happens in memory after paging. It
                // therefore sorts only the rows within the returned page.
                return dt.ToObjects(row => Category.Create(row)).OrderBy(o => o.categoryOrder ?? 0);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取GetProductSeparableCategoriesWithPage出错：" + ex);
                recordCount = 0;
                return new Category[0];
            }
        }

        /// <summary>
        /// A paged variant filtered by an explicit category type number. IsParentNode here always
        /// ignores children hidden from the client, and the list itself always excludes hidden
        /// categories.
        /// </summary>
        public IEnumerable<Category> GetCategoriesWithPageByCategoryType(bool loadChild, int bigCategoryType, int offsetSize, int pageSize, out int recordCount)
        {
            const string _hasChild = "(SELECT 1 FROM category ca LEFT JOIN categoryOption co ON ca.uid = co.categoryId WHERE ca.parentId = c.uid AND(ca.enable IS NULL OR ca.enable == 1) AND IFNULL(co.hideFromClient, 0) <> 1) ";
            var cateSql = SqlStatements.Select(string.Format("c.*, {0} as IsParentNode", _hasChild))
                .From("category c")
                .LeftOuterJoin(new TableClause("categoryOption o"), "c.uid = o.categoryId")
                .Where("(c.enable IS NULL OR c.enable ==1) AND ifnull(o.hideFromClient, 0) <> 1 AND c.uid <> 9527 AND c.uid <> 9528 ");
            if (loadChild)
            {
                cateSql = cateSql.Where("(c.parentid is null or c.parentid=0)");
            }
            // Type 2 also accepts categoryType 0, and in both branches a null categoryType reads
            // as 2. Unlike in GetCategoryList, 0 is matched literally instead of skipping the
            // filter. So bigCategoryType 0 returns only rows whose categoryType is 0.
            if (bigCategoryType == 2)
            {
                cateSql = cateSql.Where("(ifnull(categoryType, 2) = @bigCategoryType or categoryType = 0 ) ");

            }
            else
            {
                cateSql = cateSql.Where("ifnull(categoryType, 2) = @bigCategoryType");
            }
            try
            {
                // The count statement comes from the builder's ToCount before OrderBy is applied.
                // The @bigCategoryType parameter is passed together with both texts.
                var countSql = cateSql.ToCount();
                cateSql = cateSql.OrderBy("o.categoryOrder,IFNULL(c.categoryOrder,0)");
                DataTable dt;
                using (var conn = DBConnectionFactory.Create(Databases.Main))
                {
                    dt = conn.GetPageDatasWithOffset(
                        cateSql.ToSql(),
                        countSql.ToSql(),
                        offsetSize,
                        pageSize,
                        out recordCount,
                        new SQLiteParameter("@bigCategoryType", bigCategoryType));
                }
                return dt.ToObjects(row => Category.Create(row));
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取Category出错：" + ex);
                recordCount = 0;
                return new Category[0];
            }
        }

        /// <summary>
        /// 封装的获取所有分类方法
        /// </summary>
        /// <returns>所有分类</returns>
        public IEnumerable<Category> GetALLCategorys()
        {
            // Lists every enabled category not hidden from the client, with no uid, name or type
            // exclusions, ordered by option order. An empty list comes back on failure.
            IEnumerable<Category> categorys = new List<Category>();
            const string SQL =
                @"SELECT c.* FROM category c LEFT JOIN categoryOption o ON c.uid = o.categoryId 
                            WHERE (c.enable IS NULL OR c.enable == 1) AND ifnull(o.hideFromClient, 0) <> 1";
            var sql = SQL;
            sql += " ORDER BY o.categoryOrder";
            try
            {
                DataTable dt;
                using (var conn = DBConnectionFactory.Create(Databases.Main))
                {
                    dt = conn.GetDataTable(sql);
                }
                categorys = dt.ToObjects(row => Category.Create(row));
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取所有Category时出错：" + ex);
            }

            return categorys;

        }

        /// <summary>
        /// Lists enabled categories, optionally limited to the given uids. Uids 9527 and 9528 are
        /// always left out, and hideFromClient is not checked.
        /// </summary>
        public IEnumerable<Category> GetALLCategorysForCommonProduct(long[] categories, bool isLevel)
        {
            IEnumerable<Category> categorys = new List<Category>();
            // {0} is filled in before anything else is appended, so string.Format only ever sees
            // this fixed template.
            var sql =
              @"SELECT c.*, {0} FROM category c LEFT JOIN categoryOption o ON c.uid = o.categoryId WHERE (c.enable IS NULL OR c.enable == 1) AND c.uid <> 9527 AND c.uid <> 9528";
            if (isLevel)
            {
                // With isLevel, IsParentNode is 1 when any category, enabled or not, has this uid
                // as its parent. Otherwise the column is always null.
                sql = string.Format(sql, "(select 1 from category where [parentId] = c.uid) as IsParentNode");
            }
            else
            {
                sql = string.Format(sql, "null as IsParentNode");
            }
            // A null or empty array adds no uid filter. For example, {3, 5} appends " And c.uid In
            // (3,5) ".
            if (categories != null && categories.Count() > 0)
            {
                sql += string.Format(" And c.uid In ({0}) ", string.Join(",", categories));
            }
            sql += " ORDER BY o.categoryOrder";
            try
            {
                DataTable dt;
                using (var conn = DBConnectionFactory.Create(Databases.Main))
                {
                    dt = conn.GetDataTable(sql);
                }
                categorys = dt.ToObjects(row => Category.Create(row));
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取所有Category时出错：" + ex);
            }

            return categorys;

        }

        /// <summary>
        /// 获取指定uids的分类列表
        /// </summary>
        /// <returns>根据uids获取的分类列表</returns>
        public IEnumerable<Category> GetCategoriesByUids(params long[] uids)
        {
            // A null or empty uids array returns this empty list at once, without opening a
            // connection.
            IEnumerable<Category> categorys = new List<Category>();
            if (uids == null || uids.Length == 0) return categorys;
            // The ids are written into the IN list as text; for example, uids 4 and 7 give "in
            // (4,7)". There is no enable or hideFromClient filter and no ordering.
            var _uids = "SELECT c.* FROM category c where uid in (" + uids.JoinToString(",") + ")";
            try
            {
                DataTable dt;
                using (var conn = DBConnectionFactory.Create(Databases.Main))
                {
                    dt = conn.GetDataTable(_uids, new SQLiteParameter("@uids", uids));
                }
                categorys = dt.ToObjects(row => Category.Create(row));
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取所有Category时出错：" + ex);
            }

            return categorys;
        }


        /// <summary>
        /// Returns only uid, name and categoryOrder for the given uids. Category.Create therefore
        /// receives rows without the other category columns.
        /// </summary>
        public IEnumerable<Category> GetCategoriesWithOrderByUids(params long[] uids)
        {
            IEnumerable<Category> categorys = new List<Category>();
            if (uids == null || uids.Length == 0) return categorys;
            // categoryOrder comes from the categoryOption join and is null for categories without
            // an option row. The query itself has no ORDER BY.
            var _sql = SqlStatements.Select("c.uid, c.name, o.categoryOrder").
                From("category c").
                LeftOuterJoin(new TableClause("categoryOption o"), "c.uid = o.categoryId").
                Where("uid in (" + uids.JoinToString(",") + ")");
            try
            {
                DataTable dt;
                using (var conn = DBConnectionFactory.Create(Databases.Main))
                {
                    dt = conn.GetDataTable(_sql);
                }
                categorys = dt.ToObjects(row => Category.Create(row));
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取Category附带顺序时出错：" + ex);
            }

            return categorys;
        }

        /// <summary>
        /// 根据父Id列出分类列表
        /// </summary>
        /// <returns>
        /// 分类列表
        /// </returns>
        public IEnumerable<Category> GetCategoriesForLabelPrint(long? parentId, bool hideFromClientEnable)
        {
            // Unlike the paged methods, this returns every matching row in one call. IsParentNode
            // is 1 when any category, enabled or not, names this one as its parent.
            var sql = SqlStatements.Select("c.*,(select 1 from category where [parentId] = c.uid) as IsParentNode")
                .From("category c")
                .LeftOuterJoin(new TableClause("categoryOption o"), "c.uid = o.categoryId")
                .Where("(c.enable IS NULL OR c.enable ==1) AND c.uid <> 9527 AND c.uid <> 9528  ");

            if (hideFromClientEnable)
                sql = sql.Where("ifnull(o.hideFromClient, 0) <> 1");
            // A positive parentId selects its direct children. Null, 0 or a negative value is
            // rewritten to 0 and selects root categories whose parentid is null or 0. For example,
            // parentId null is bound as @parentId 0.
            if ((parentId ?? 0) > 0)
            {
                sql = sql.Where("c.parentid=@parentId");
            }
            else
            {
                parentId = 0;
                sql = sql.Where("(c.parentid is null or c.parentid=@parentId)");
            }

            try
            {
                var countSql = sql.ToCount();
                sql = sql.OrderBy("o.categoryOrder,IFNULL(c.categoryOrder,0)");
                DataTable dt;
                using (var conn = DBConnectionFactory.Create(Databases.Main))
                {
                    // The ordered builder is passed straight to GetDataTable, with @parentId taken
                    // from the possibly rewritten value.
                    dt = conn.GetDataTable(
                        sql,
                        new SQLiteParameter("@parentId", parentId));
                }
                return dt.ToObjects(row => Category.Create(row));
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取Category出错：" + ex);
                return new Category[0];
            }
        }

        /// <summary>
        /// 根据类目uids查询未对前台隐藏的类目
        /// </summary>
        public IEnumerable<long> CheckCategoryOptionByUId(long[] uIds)
        {
            // Returns those of uIds whose categoryOption row is missing or does not hide them.
            // Uids with no category row do not appear. The uids are written into the IN list as
            // text.
            var _sql = "SELECT * FROM category c\n" +
                          "left join  categoryOption b on c.uid = b.categoryId\n" +
                          "WHERE c.uId in (" + string.Join(",", uIds) + ") and ifnull(b.hideFromClient,0)!= 1";

            try
            {
                DataTable dt;
                // This lookup uses the thread connection from DBThreadConnection, not a new
                // connection from the factory.
                using (var conn = DBThreadConnection.GetThreadConnection(Databases.Main))
                {
                    dt = conn.GetDataTable(_sql);
                }
                // Each row is reduced to its uId, with 0 passed as the default value.
                return dt.ToObjects(row => row.GetValue<long>("uId", 0));
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                // Unlike the list methods, a failure here returns null instead of an empty
                // sequence, so callers must check for null.
                return null;
            }
        }

        /// <summary>
        /// Reads the printer assignment for one category from categoryPrinter, using the first row.
        /// The result stays null if the query throws.
        /// </summary>
        public CategoryPrinter GetCategoryPrinter(long categoryUid)
        {
            CategoryPrinter categoryPrinter = null;
            const string SQL = "SELECT * FROM categoryPrinter WHERE categoryUid = @categoryUid";
            try
            {
                DataTable dt;
                using (var conn = DBThreadConnection.GetThreadConnection(Databases.Main))
                {
                    dt = conn.GetDataTable(SQL, new SQLiteParameter("@categoryUid", categoryUid));
                }
                categoryPrinter = dt.FirstOrDefault(row => CategoryPrinter.Create(row));
            }
            catch (Exception ex)
            {
                // The exception is passed to ErrorAsync as a separate argument, not concatenated
                // into the message.
                LoggerFactory.GetLogger().ErrorAsync("根据categoryUid获取categoryPrinter出错！", ex);
            }

            return categoryPrinter;
        }

        /// <summary>
        /// Returns the distinct category uids of enabled products that have a non-zero category and
        /// are not hidden by the given period-time menu in periodtimemenuhideproduct. A category
        /// qualifies as long as one of its products stays visible in that menu.
        /// </summary>
        public IEnumerable<long> GetPeriodTimeCategoryUids(long periodTimeMenuUid)
        {
            IEnumerable<long> result = new List<long>();
            var sql = SqlStatements.Select("DISTINCT p.categoryUId")
                              .From("product p")
                              .Where("IFNULL(p.categoryUId, 0) != 0")
                              .Where("p.enable IS NULL OR p.enable == 1")
                              .Where("NOT EXISTS ( SELECT 1 FROM periodtimemenuhideproduct ph WHERE ph.hideProductUid = p.uId AND ph.periodtimeMenuUid = @periodTimeMenuUid)");
            try
            {
                DataTable dt;
                using (var conn = DBConnectionFactory.Create(Databases.Main))
                {
                    dt = conn.GetDataTable(sql, new SQLiteParameter("@periodTimeMenuUid", periodTimeMenuUid));
                }
                // Each row becomes its categoryUId, with 0 as the default. If the query throws,
                // the empty list created above is returned.
                result = dt.ToObjects(row => row.GetValue<long>("categoryUId", 0));
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取时段菜单CategoryUids出错！", ex);
            }

            return result;
        }

        #endregion
    }
}
