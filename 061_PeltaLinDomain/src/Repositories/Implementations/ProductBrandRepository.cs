/*
 * Looks up product brands in SQLite in two ways. One joins productCommonAttribute to productBrand
 * on brandUid for given products, and the other lists every brand for label printing. Both map
 * rows through ProductBrand.Create and turn any error into a logged empty array.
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
    public class ProductBrandRepository : IProductBrandRepository
    {
        /// <summary>
        /// A null or empty uid list returns an empty array before the database is touched. The uids
        /// are written into the IN list: for example, 5 and 9 give in (5,9). The comma join is an
        /// inner join, so products with no matching brand row are missing from the result.
        /// </summary>
        public IEnumerable<ProductBrand> GetBrandsByProductUid(params long[] productUids)
        {
            if (productUids == null || productUids.Length == 0)
                return new ProductBrand[0];

            string SQL = "SELECT productUid, b.name, a.brandUid FROM productCommonAttribute a,productBrand b WHERE a.brandUid = b.uid and productUid in  (" + String.Join(",", productUids) + ") ";
            try
            {
                DataTable dataTable;
                using (DBThreadConnection connection = DBConnectionFactory.Create(Databases.SQLite))
                {
                    dataTable = connection.GetDataTable(SQL);
                }
                return dataTable.ToObjects(row => ProductBrand.Create(row));
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取ProductBrand出错：" + ex.ToString());
                return new ProductBrand[0];
            }
        }

        public IEnumerable<ProductBrand> GetAllBrandsForLabelPrint()
        {
            // uid is aliased to brandUid to match the column name the per-product query returns.
            // No productUid column is selected here.
            string SQL = "SELECT uid brandUid,name FROM productBrand";
            try
            {
                DataTable dataTable;
                using (DBThreadConnection connection = DBConnectionFactory.Create(Databases.SQLite))
                {
                    dataTable = connection.GetDataTable(SQL);
                }
                return dataTable.ToObjects(row => ProductBrand.Create(row));
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("查询所有商品品牌时出错：" + ex.ToString());
                return new ProductBrand[0];
            }
        }
    }
}
