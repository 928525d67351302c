/*
 * Reads stocktaking templates and the selection-rule items of one template from the PELTALIN
 * SQLite database, mapping each row through ToObjects into a list. Both methods log a failure with
 * the full exception text and rethrow it.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data.Sqlite;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public class StockRepository : IStockRepository
    {
        /// <summary>
        /// 获取盘点模板列表
        /// </summary>
        /// <returns></returns>
        public List<StocktakingTemplate> GetStocktakingTemplates()
        {
            List<StocktakingTemplate> list = new List<StocktakingTemplate>();
            // Only enabled templates are returned; the enable column must equal exactly 1.
            const string sqlText = @"SELECT * FROM stocktakingtemplate WHERE enable = 1";
            try
            {
                using (DBThreadConnection dbConnection = DBConnectionFactory.Create(Databases.PELTALIN))
                {
                    var table = dbConnection.GetDataTable(sqlText);
                    // The null-conditional ToList yields null if ToObjects returns null, and that
                    // null replaces the list created above.
                    list = table.ToObjects<StocktakingTemplate>(true)?.ToList();
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取盘点模板失败，ex：" + ex.ToString());
                throw ex;
            }
            return list;
        }

        /// <summary>
        /// 获取盘点模板商品信息
        /// </summary>
        /// <param name="templateUid"></param>
        public List<StocktakingTemplateSelectionRuleItem> GetStocktakingTemplateSelectionRules(long templateUid)
        {
            List<StocktakingTemplateSelectionRuleItem> list = new List<StocktakingTemplateSelectionRuleItem>();
            // No enable filter here: every rule item with the given templateUid is returned, each
            // mapped to StocktakingTemplateSelectionRuleItem.
            const string sqlText = @"SELECT * FROM stocktakingtemplateselectionruleitem WHERE templateUid = @templateUid";
            try
            {
                using (var dbConnection = DBConnectionFactory.Create(Databases.PELTALIN))
                {
                    var table = dbConnection.GetDataTable(sqlText, new SQLiteParameter("@templateUid", templateUid));
                    // Same null-conditional conversion as in GetStocktakingTemplates, done before
                    // the connection is disposed.
                    list = table.ToObjects<StocktakingTemplateSelectionRuleItem>(true)?.ToList();
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取盘点模板商品范围失败，ex：" + ex.ToString());
                throw ex;
            }
            return list;
        }
    }
}
