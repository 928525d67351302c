/*
 * Builds a SELECT over the product table, aliased p, from a SearchProductOptions for subclasses to
 * use. BuildSQL starts the statement, JoinTables adds left outer joins, and Where adds conditions
 * that refer to the aliases those joins introduce. Each option that filters on a joined table
 * turns on both the join and its condition, so the two methods must change together.
 */
using System;
using System.Linq;
using PeltaLin.Infrastructure.Data.Sqlite;
using PeltaLin.Infrastructure.Data.SqlBuilder.Select;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.SqlBuilder;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public class ProductWorkSpace
    {
        protected const String PRODUCT_ALIAS = "p";
        protected const String PRODUCTOPTION_ALIAS = "po";
        protected const String PRODUCTCOMMONATTRIBUTE_ALIAS = "pca1";
        protected SelectStatement BuildSQL(SearchProductOptions options)
        {
            // DISTINCT is added only with the pass-promotion joins, since a product with several
            // PassProductPromotion rows would otherwise appear once per row.
            var select = SqlStatements.Select((options.ExcludeInvalidPassProduct ? "DISTINCT " : "") + PRODUCT_ALIAS + ".*").From("product " + PRODUCT_ALIAS);
            select = JoinTables(select, options);
            select = Where(select, options);
            return select;
        }

        private SelectStatement JoinTables(SelectStatement select, SearchProductOptions options)
        {
            // Left outer joins keep products that have no matching row, leaving the joined columns
            // null. The ifnull checks in Where then decide whether those products pass.
            if (!options.IncludeHideCategroyProduct)
            {
                select  = select.LeftOuterJoin("categoryOption co", "p.categoryUid = co.categoryId");
            }
            if (options.ExcludeInvalidPassProduct)
            {
                select = select.LeftOuterJoin("PassProductPromotion p2","p2.productUid = p.uId")
                               .LeftOuterJoin("Passproduct p3","p3.uid = p2.passproductUid");              
            }
            if (!options.IncludeHideFromEShop)
            {
                select = select.LeftOuterJoin("productOption " + PRODUCTOPTION_ALIAS, PRODUCT_ALIAS + ".uId = " + PRODUCTOPTION_ALIAS + ".productUId");
            }
            if (options.CanAppointed)
            {
                select = select.LeftOuterJoin("productCommonAttribute " + PRODUCTCOMMONATTRIBUTE_ALIAS, PRODUCT_ALIAS + ".uId = " + PRODUCTCOMMONATTRIBUTE_ALIAS + ".productUid");
            }
            return select;
        }


        private SelectStatement Where(SelectStatement select, SearchProductOptions options)
        {
            if (!options.IncludeProductDisable)
            {
                // A null enable counts as enabled.
                select = select.Where("(" + PRODUCT_ALIAS + ".enable IS NULL OR " + PRODUCT_ALIAS + ".enable == 1)");
            }
            if (!options.IncludeHideFromEShop)
            {
                // With ExcludeHideFromOrder, only hideFromEShop is checked. Otherwise a product
                // with hideFromEShop = 1 still passes when hideFromOrder = 1; for example, 1/1
                // passes here but is dropped by the first branch.
                if (options.ExcludeHideFromOrder)
                {
                    select = select.Where("ifnull(" + PRODUCTOPTION_ALIAS + ".hideFromEShop, 0) <> 1");
                }
                else
                {
                    select = select.Where("(ifnull(" + PRODUCTOPTION_ALIAS + ".hideFromOrder, 0) = 1 Or ifnull(" + PRODUCTOPTION_ALIAS + ".hideFromEShop, 0) <> 1)");
                }
            }
            if (!options.IncludeHideCategroyProduct)
            {
                select = select.Where("IFNULL(co.hideFromClient,0)=0");
            }

            if (options.ExcludeInvalidPassProduct)
            {
                // A product with no pass promotion passes. One that has a promotion needs the
                // promotion and the pass enabled, the pass shown, and now within the limit dates
                // or no end date.
                select = select.Where("(ifnull(p2.uid, 0) == 0 or (p2.enable = 1 and p3.enable=1 and ifnull(p3.showInRShop,1)=1 and ((datetime('now', 'localtime') between p3.limitBeginDateTime and p3.limitEndDateTime) or (p3.limitEndDateTime is null))))");
            }
            if (options.CanAppointed)
            {
                // Because this condition is in WHERE, products with no productCommonAttribute row
                // have a null canAppointed and are dropped.
                select = select.Where(PRODUCTCOMMONATTRIBUTE_ALIAS + ".canAppointed=1");
            }
            
            // Restricts p.uid to the product uids mapped to tags whose groupUid is 10007. A tag
            // with no mapping contributes a null productUid through the left join.
            if (options.ExcludeNotInTagProduct)
            {
                var tempSql = SqlStatements.Select("pm.productUid")
                    .From("productTag pt").LeftOuterJoin("productTagMapping pm", "pm.productTagUid = pt.uid")
                    .Where("pt.groupUid =10007");

                select = select.WhereIn("p.uid", tempSql);
            }
            return select;
        }
    }
}
