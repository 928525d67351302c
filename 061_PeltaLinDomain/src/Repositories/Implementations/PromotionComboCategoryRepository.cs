/*
 * Reads promotion combo categories from the PELTALIN SQLite database, keeping only enabled
 * categories not hidden from the client. GetCategoriesWithPage builds one SqlStatements query,
 * optionally narrowed to categories shown at given tables, and derives a count query from it for
 * paging; IsHasChild runs the same visibility filter unpaged. Both methods log failures and return
 * an empty or false result instead of throwing.
 */
using PeltaLin.Domain.Objects;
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
    /// 套餐分类
    /// </summary>
    public class PromotionComboCategoryRepository : IPromotionComboCategoryRepository
    {
        /// <summary>
        /// 分页查询套餐分类
        /// </summary>
        /// <returns></returns>
        public IEnumerable<PromotionComboCategory> GetCategoriesWithPage(int offsetSize, int pageSize, out int recordCount, IEnumerable<long> tableUids = null)
        {
            // DISTINCT matters once the table joins are added, since a category with several
            // groups or show-table rows would otherwise repeat. Ordering separates rows with and
            // without displayOrder, then sorts by displayOrder with id as tiebreaker.
            var selectClause = PeltaLin.Infrastructure.Data.SqlBuilder.SqlStatements.Select("DISTINCT a.*")
                                      .From("promotionComboCategory a")
                                      .Where("a.enable IS NULL OR a.enable = 1")
                                      .Where("ifnull(a.hideFromClient,0) !=1")
                                      .OrderBy("a.displayOrder is null ,a.displayOrder,a.id", true);
             
            //过滤还在售卖套餐的分类
            if (tableUids != null && tableUids.Any())
            {
                // A category passes when a joined show-table row has no tableUid or lists one of
                // the given tables; a category with no groups also passes, because all its joined
                // columns are null.
                selectClause.LeftOuterJoin(new PeltaLin.Infrastructure.Data.SqlBuilder.TableClause("promotionComboGroup c"), "c.comboCategoryUid=a.uid")
                            .LeftOuterJoin(new PeltaLin.Infrastructure.Data.SqlBuilder.TableClause("promotionComboShowTable p1"), "c.uId=p1.promotionComboGroupUid")
                            .Where(string.Format("(p1.tableUid is NULL OR p1.tableUid in ({0}))", string.Join(",", tableUids)));
            }

            try
            {
                // The count is derived from the finished clause so the total reflects the same
                // filters and joins as the page.
                var countClause = selectClause.ToCount();
                var satement = selectClause.ToSql();
                var countStatement = countClause.ToSql();
                var table = (DataTable)null;
                using (var connection = DBConnectionFactory.Create(Databases.PELTALIN))
                {
                    table = connection.GetPageDatasWithOffset(satement, countStatement, offsetSize, pageSize, out recordCount);
                }

                return table.ToObjects<PromotionComboCategory>(row => PromotionComboCategory.Create(row), true);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取PromotionComboCategory出错!", ex);
                // On failure the caller sees an empty page with a zero total rather than an
                // exception.
                recordCount = 0;
                return new PromotionComboCategory[0];
            }

        }

        public bool IsHasChild()
        {
            bool IsHasChild = false;
            var select = PeltaLin.Infrastructure.Data.SqlBuilder.SqlStatements.Select("*")
               .From("promotionComboCategory")
               .Where("enable IS NULL OR enable = 1")
               .Where("ifnull(hideFromClient,0) !=1");

            try
            {
                var table = (DataTable)null;
                using (var connection = DBConnectionFactory.Create(Databases.PELTALIN))
                    table = connection.GetDataTable(select);
                // True when at least one visible, enabled category exists; every such row is
                // fetched just to count them, and any failure leaves the result false.
                IsHasChild = table.Rows.Count > 0;

            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取套餐分类是否有子分类异常！", ex);
            }

            return IsHasChild;
        }

    }
}
