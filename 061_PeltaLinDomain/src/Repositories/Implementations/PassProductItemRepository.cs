/*
 * Loads the items of one pass product from SQLite. Each item is joined to the product table to
 * pick up the product name, and each row is mapped through PassProductItem.Create.
 */
using Newtonsoft.Json;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public class PassProductItemRepository : IPassProductItemRepository
    {
        /// <summary>
        /// The LEFT JOIN keeps items whose productUid has no matching product, and their name
        /// column comes back null. When an exception is caught the method returns null, not an
        /// empty list, so callers must check for null.
        /// </summary>
        public List<PassProductItem> GetPassProductByPassProductUid(long passProductUid)
        {
            string sql = @" SELECT a.*,p.name FROM passProductItem a
                            LEFT JOIN product p ON a.productUid=p.uId
                            WHERE passProductUid =@passProductUid";
            try
            {
                DataTable dataTable;
                using (DBThreadConnection connection = DBConnectionFactory.Create(Databases.SQLite))
                {
                    dataTable = connection.GetDataTable(sql, new SQLiteParameter("@passProductUid", passProductUid));
                }
                return dataTable.ToObjects(row => PassProductItem.Create(row)).ToList();
            }
            catch (Exception ex)
            {

                LoggerFactory.GetLogger().ErrorAsync("获取passProductItem时出错：" + ex.ToString());
            }
            return null;
        }
    }
}
