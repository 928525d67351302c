/*
 * Reads ProductRequestTemplate and ProductRequestTemplateItem rows from the Databases.Sqlite
 * database. The two template queries share one filter: enable = 1 and a non-null remindCycleType.
 * GetAllProductRequestTemplates also counts each template's items, and
 * GetProductRequestTemplateItemsByUid returns the items of one template uid. Each method starts
 * from an empty list, so a failed query logs the error and hands back an empty sequence instead of
 * throwing.
 */
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using System;
using System.Collections.Generic;
using System.Data.SQLite;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public class ProductRequestTemplateRepository : IProductRequestTemplateRepository
    {
        /// <summary>
        /// 获取所有
        /// </summary>
        /// <returns></returns>
        public IEnumerable<ProductRequestTemplate> GetAllProductRequestTemplates()
        {
            IEnumerable<ProductRequestTemplate> result = new List<ProductRequestTemplate>();

            // The LEFT JOIN keeps templates that have no items. COUNT(b.templateUid) skips the
            // NULL join column, so such a template gets typeCount 0, and one with 3 items gets 3.
            // Grouping by a.uid yields one row per template in uid order.
            string query = @"SELECT a.*,COUNT(b.templateUid) AS typeCount 
FROM productRequestTemplate a 
LEFT JOIN productRequestTemplateItem b ON a.uid = b.templateUid 
WHERE a.enable = 1 AND a.remindCycleType IS NOT NULL
GROUP BY a.uid ORDER BY a.uid";

            try
            {
                System.Data.DataTable resultTable;
                // The DataTable is filled before the connection is disposed, and the mapping
                // afterwards works on that in-memory table.
                using (DBThreadConnection dbConn = DBConnectionFactory.Create(Databases.Sqlite))
                {
                    resultTable = dbConn.GetDataTable(query);
                }
                result = resultTable.ToObjects<ProductRequestTemplate>();
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取所有模板订单数据出错：" + ex.ToString());
            }

            return result;
        }

        /// <summary>
        /// 根据模板订单uid获取模板订单商品详情
        /// </summary>
        /// <param name="uid"></param>
        /// <returns></returns>
        public IEnumerable<ProductRequestTemplateItem> GetProductRequestTemplateItemsByUid(long uid)
        {
            IEnumerable<ProductRequestTemplateItem> result = new List<ProductRequestTemplateItem>();

            // An unknown uid yields an empty sequence, not an error.
            string query = @"SELECT * FROM productRequestTemplateItem WHERE templateUid = @uid";

            try
            {
                System.Data.DataTable resultTable;
                using (DBThreadConnection dbConn = DBConnectionFactory.Create(Databases.Sqlite))
                {
                    resultTable = dbConn.GetDataTable(query, new SQLiteParameter("@uid", uid));
                }
                result = resultTable.ToObjects<ProductRequestTemplateItem>();
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据模板订单uid获取订单商品详情出错：" + ex.ToString());
            }

            return result;
        }

        /// <summary>
        /// 根据模板订单数据
        /// </summary>
        /// <returns></returns>
        public IEnumerable<ProductRequestTemplate> GetNeedRemindProductRequests()
        {
            IEnumerable<ProductRequestTemplate> result = new List<ProductRequestTemplate>();

            // Uses the same filter as GetAllProductRequestTemplates but without the join, so rows
            // carry no typeCount and come in no stated order.
            string query = @"SELECT * FROM productRequestTemplate WHERE enable = 1 AND remindCycleType IS NOT NULL";

            try
            {
                System.Data.DataTable resultTable;
                using (DBThreadConnection dbConn = DBConnectionFactory.Create(Databases.Sqlite))
                {
                    resultTable = dbConn.GetDataTable(query);
                }
                result = resultTable.ToObjects<ProductRequestTemplate>();
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取需要提醒的订货：" + ex.ToString());
            }

            return result;
        }

    }
}
