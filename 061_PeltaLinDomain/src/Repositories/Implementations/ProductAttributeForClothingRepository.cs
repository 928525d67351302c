/*
 * Fetches the clothing attributes of one product from SQLite and maps the matching row through
 * ProductAttributeForClothing.Create.
 */
using Newtonsoft.Json;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Data;
using System.Data.SQLite;
using System.Linq;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public class ProductAttributeForClothingRepository : IProductAttributeForClothingRepository
    {
        /// <summary>
        /// Only the first matching row is used, and any extra rows for the same productUid are
        /// ignored. When an exception is caught and logged the result is null, and a query that
        /// matches nothing also yields no object.
        /// </summary>
        public ProductAttributeForClothing Get(long productUid)
        {
            string SQL = "SELECT * FROM ProductAttributeForClothing where productUid=@productUid ";
            try
            {
                DataTable dataTable;
                using (DBThreadConnection connection = DBConnectionFactory.Create(Databases.SQLite))
                {
                    dataTable = connection.GetDataTable(SQL, new SQLiteParameter("@productUid", productUid));
                }
                return dataTable.FirstOrDefault<ProductAttributeForClothing>(row => ProductAttributeForClothing.Create(row));

            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据商品uid获取关联商品属性数据时出错：" + ex.ToString());
            }
            return null;
        }
    }
}
