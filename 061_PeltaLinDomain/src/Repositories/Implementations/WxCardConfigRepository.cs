/*
 * Loads every row of the local wxCardConfig table as WxCardConfig objects, highest id first,
 * closing the connection before the rows are mapped.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public class WxCardConfigRepository : IWxCardConfigRepository
    {
        /// <summary>
        /// 获取所有的微信卡包配置
        /// </summary>
        /// <returns></returns>
        public List<WxCardConfig> GetAll()
        {
            var result = new List<WxCardConfig>();
            var sql = "SELECT * FROM wxCardConfig ORDER BY id DESC";
            try
            {
                DataTable dt;
                using (var conn = DBConnectionFactory.Create(Databases.Local))
                {
                    dt = conn.GetDataTable(sql);
                }
                // If the query or the mapping fails, the error is logged and the initial empty
                // list is returned.
                result = dt.ToObjects<WxCardConfig>().ToList();
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取wxCardConfig时出错：" + ex.ToString());
            }
            return result;
        }
    }
}
