/*
 * Builds, without running it, the SELECT that lists categories together with an IsParentNode flag.
 * BuildSQL starts from category c, then JoinTables, Where and GroupBy each take the statement from
 * the step before and return it with clauses added for whichever options are set. The joins come
 * first because the filters and the grouping refer to their aliases o, p1 and c.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.SqlBuilder;
using PeltaLin.Infrastructure.Data.SqlBuilder.Select;
using System.Linq;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public class CategoryWorkSpace
    {
        public SelectStatement BuildSQL(SearchCategoryOptions options)
        {
            // Correlated subquery that yields 1 when c has at least one child whose enable is NULL
            // or 1, and NULL otherwise, so IsParentNode is 1 or NULL rather than 1 or 0.
            string isParentNodeSql = @"(SELECT 1 FROM category ca WHERE ca.parentId = c.uid AND (ca.enable IS NULL OR ca.enable == 1))";
            // When hidden categories are filtered, a child counts only if its categoryOption row
            // does not set hideFromClient = 1; a child with no option row still counts, because
            // IFNULL turns the missing flag into 0.
            if (options.HideFromClientEnable)
                isParentNodeSql = @" (SELECT 1 FROM category ca LEFT JOIN categoryOption co ON ca.uid = co.categoryId WHERE ca.parentId = c.uid AND (ca.enable IS NULL OR ca.enable == 1)
                                        AND IFNULL(co.hideFromClient, 0) <> 1) ";

            // DISTINCT removes repeated category rows, which the left joins to product and
            // productRestaurantTable can produce when a category has several products.
            SelectStatement select = SqlStatements
                    .Select($"DISTINCT c.*, {isParentNodeSql} as IsParentNode")
                .From("category c");
            select = JoinTables(select, options);
            select = Where(select, options);
            select = GroupBy(select, options);
            return select;
        }

        private SelectStatement JoinTables(SelectStatement select, SearchCategoryOptions options)
        {
            // Always joined because Where reads o.hideFromClient; the LEFT join keeps categories
            // that have no option row.
            select = select.LeftOuterJoin(new TableClause("categoryOption o"), "c.uid = o.categoryId");
            // Only a positive TableUid brings in products and their table links; null or 0 skips
            // these joins, the matching filter and the grouping.
            if (options.TableUid != null && options.TableUid > 0)
            {
                //根类别不会在表中
                select = select.LeftOuterJoin(new TableClause("product p"), "c.uId=p.categoryUId");
                select = select.LeftOuterJoin(new TableClause("productRestaurantTable p1"), "p.uId=p1.productUid");
            }
            if(options.LimitProductAuth)
            {
                var limitProductAuth= Cashier.Current.LimitProductAuth;
                // The inner join keeps only categories granted to the current cashier in
                // cashierProductAuth. It applies only when the caller asks for it and the
                // cashier's LimitProductAuth equals Limit; otherwise every category passes.
                if(limitProductAuth!=null && limitProductAuth==(int)CashierLimitProductAuth.Limit)
                {
                    // The alias cpa is distinct from the product join alias used when TableUid is
                    // set.
                    select = select.InnerJoin(new TableClause("cashierProductAuth cpa"), "c.uid = cpa.categoryUid and cpa.cashierUid=" + Cashier.Current.UId);
                }
            }
            return select;
        }

        private SelectStatement Where(SelectStatement select, SearchCategoryOptions options)
        {
            // Keeps rows whose product has no table link (p1.tableUid NULL, which also covers
            // categories without products) or a link to the requested table.
            if (options.TableUid != null && options.TableUid > 0)
            {
                //根类别不会在表中
                select = select.Where($"(p1.tableUid IS NULL OR p1.tableUid={options.TableUid})");
            }
            // 按是否允许POS机界面显示类别进行过滤
            if (options.HideFromClientEnable)
            {
                select = select.Where("IFNULL(o.hideFromClient, 0) <> 1");
            }

            if (options.IsLoadChild)
            {
                // Restricts the results to top-level categories, meaning parentid NULL or 0.
                select = select.Where("(c.parentid IS NULL OR c.parentid=0)");
            }

            // Non-Leisure versions keep categoryType 0 (or NULL) and 2. Leisure keeps 0 through 4,
            // with NULL counted as 2.
            if (PosClientContext.IndustryVersion != IndustryVersion.Leisure)
            {
                select = select.Where("(IFNULL(c.categoryType, 0) = 0 OR c.categoryType=2 )");
            }
            else
            {
                select = select.Where("(IFNULL(categoryType, 2) IN (1,2,3,4) OR categoryType = 0 )");
            }

            //时段菜单类别过滤
            if (options.PeriodTimeCategoryUids != null && options.PeriodTimeCategoryUids.Any())
            {
                // The uids are joined into a literal list, for example {5, 9} becomes c.uid IN
                // (5,9). A null or empty list adds no filter.
                select = select.Where("c.uid IN (" + string.Join(",", options.PeriodTimeCategoryUids) + ")");
            }
            return select;
        }

        private SelectStatement GroupBy(SelectStatement select, SearchCategoryOptions options)
        {
            if (options.TableUid != null && options.TableUid > 0)
            {
                // Grouping by c.uId folds the one-row-per-product rows from the product joins back
                // into one row per category.
                select = select.GroupBy("c.uId");
            }
            return select;
        }
    }
}
