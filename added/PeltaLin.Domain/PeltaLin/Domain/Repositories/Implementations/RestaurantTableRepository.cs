using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data.Sqlite;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Repositories.Implementations
{
    /// <summary>
    /// The synced restaurant tables (table restaurantTable, joined on uId by the pending-order SQL,
    /// with the columns RestaurantTable.Create reads). Written from its callers: the print templates
    /// name a ticket's table by uid, the deposit module's table picker lists the enabled tables of a
    /// type. The other interface members are called by no built file.
    /// </summary>
    public class RestaurantTableRepository : IRestaurantTableRepository
    {
        /// <summary>
        /// The table as stored (a disabled table still names the tickets made at it), or null.
        /// </summary>
        public RestaurantTable GetRestaurantTableByUId(long uId)
        {
            try
            {
                using (var conn = DBConnectionFactory.Create(Databases.PosDb))
                {
                    return conn.GetDataTable("SELECT * FROM restaurantTable WHERE uId = @uId", new SQLiteParameter("@uId", uId))
                        .ToObjects(RestaurantTable.Create).FirstOrDefault();
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据编号获取餐桌失败：" + ex.ToString());
            }
            return null;
        }

        /// <summary>
        /// The enabled tables of the type (no type stored counts as 0), in the given areas when any
        /// are given.
        /// </summary>
        public IEnumerable<RestaurantTable> GetRanges(int tableType, params long[] areaUids)
        {
            var result = new List<RestaurantTable>();
            try
            {
                var parameters = new List<SQLiteParameter> { new SQLiteParameter("@tableType", tableType) };
                string sql = "SELECT * FROM restaurantTable WHERE enable = 1 AND IFNULL(tableType, 0) = @tableType";
                if (areaUids != null && areaUids.Length > 0)
                {
                    var areaParams = areaUids.Distinct().Select((uid, i) => new SQLiteParameter("@areaUid" + i, uid)).ToList();
                    sql += " AND restaurantAreaUId IN (" + string.Join(",", areaParams.Select(p => p.ParameterName)) + ")";
                    parameters.AddRange(areaParams);
                }
                using (var conn = DBConnectionFactory.Create(Databases.PosDb))
                {
                    result = conn.GetDataTable(sql, parameters.ToArray()).ToObjects(RestaurantTable.Create);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取餐桌失败：" + ex.ToString());
            }
            return result;
        }

        public IEnumerable<RestaurantTable> GetRanges()
        {
            throw new NotSupportedException();
        }

        public IEnumerable<RestaurantTable> GetRangesByAreaSort(int tableType, params long[] areaUids)
        {
            throw new NotSupportedException();
        }

        public List<RestaurantOpenTableRuleDTO> GetRestaurantOpenTableRules()
        {
            throw new NotSupportedException();
        }

        public List<RestaurantOpenTableRuleDTO> GetRestaurantOpenTableRulesByTableUid(long tableUid)
        {
            throw new NotSupportedException();
        }

        public bool IsExistQueueTableRuleItemRelate(long tableUid)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<RestaurantTable> GetRanges(IEnumerable<long> tableUids)
        {
            throw new NotSupportedException();
        }

        public Dictionary<long, string> GetTableName(int userId, List<long> tableUids)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<ProductRestaurantTable> GetAllProductRestaurantTables()
        {
            throw new NotSupportedException();
        }

        public IEnumerable<ProductRestaurantTable> GetAllProductRestaurantTablesByTableUid(long tableUid)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<ProductRestaurantTable> GetAllProductRestaurantTablesByProductUids(IEnumerable<long> productUids)
        {
            throw new NotSupportedException();
        }
    }
}
