/*
 * Reads product price rows from the productPrice table of the default database, either all of them
 * or the one for a given product. Each method opens a connection, loads a DataTable, disposes the
 * connection and maps the rows with ToObjects. On an exception it logs the error and returns its
 * initial value.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public class ProductPriceRepository : IProductPriceRepository
    {
        public IEnumerable<ProductPrice> GetAllProductPrice()
        {
            // This starts as an empty list, so a failed query returns an empty sequence rather
            // than null.
            IEnumerable<ProductPrice> productPrices = new List<ProductPrice>();

            string sql = "SELECT * FROM productPrice";
            try
            {
                DataTable dt;
                using (DBThreadConnection conn = DBConnectionFactory.Create(Databases.Default))
                {
                    dt = conn.GetDataTable(sql);
                }
                productPrices = dt.ToObjects<ProductPrice>();
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取所有ProductPrice时出错："+ex.ToString());
            }
            return productPrices;
        }

        public ProductPrice GetProductPriceByProductUid(long productUid)
        {
            // Null is returned when no row matches and when the query throws.
            ProductPrice productPrice =null;

            string sql = "SELECT * FROM productPrice WHERE productUid = @productUid";
            try
            {
                DataTable dt;
                using (DBThreadConnection conn = DBConnectionFactory.Create(Databases.Default))
                {
                    dt = conn.GetDataTable(sql, new SQLiteParameter("@productUid", productUid));
                }
                // If several rows share the productUid, only the first row the query returns is
                // kept. With no rows, FirstOrDefault gives null.
                productPrice = dt.ToObjects<ProductPrice>().FirstOrDefault();
            }
            catch (Exception ex)
            {
                // On failure the caller gets null, as for a missing price, not a zero price.
                LoggerFactory.GetLogger().ErrorAsync("根据ProductUid获取ProductPrice时出错："+ex.ToString());
            }
            return productPrice;
        }
    }
}
