/*
 * Loads the productOption row for one product UID from the main database and maps it to a
 * ProductOption. Any exception is logged and turned into a null result.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data.SqlBuilder;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Repositories.Implementations
{
    /// <summary>
    /// 商品配置表实现类
    /// </summary>
    public class ProductOptionRepository:IProductOptionRepository
    {
        /// <summary>
        /// 查询商品配置表信息
        /// </summary>
        public ProductOption GetProductOptionForProductUId(long productUid)
        {
            try
            {
                var sql = SqlStatements.Select("*")
                             .From("productOption")
                             .Where("productUId=@productUId", isNamedParameter: false);
                // The using block disposes the connection before the result leaves the method,
                // including when an exception is thrown.
                using (var conn = DBConnectionFactory.Create(Databases.Main))
                {
                    var dt = conn.GetDataTable(sql, new SQLiteParameter("@productUId", productUid));
                    return dt.FirstOrDefault(row => ProductOption.Create(row));
                }
            }
            catch (Exception ex)
            {
                // The logging call is not awaited, so the method returns null without waiting for
                // the log write.
                LoggerFactory.GetLogger().ErrorAsync("获取商品配置表报错:" + ex.ToString());
            }

            return null;
        }
    }
}
