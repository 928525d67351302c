using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Sqlite;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Repositories.Implementations
{
    /// <summary>
    /// 供应商 (table supplier), read as Supplier.CreateSupplier reads a row. Enabled suppliers are
    /// those with enable null or 1, as PosTouch's SupplierService lists them. The supply ranges (last
    /// buy price ...) are not kept in the till's database; they come from the stock flow service.
    /// </summary>
    public class SupplierRepository : ISupplierRepository
    {
        public IEnumerable<Supplier> GetSupplierList()
        {
            return Read("SELECT * FROM supplier WHERE enable IS NULL OR enable = 1 ORDER BY uid");
        }

        public IEnumerable<Supplier> GetSupplierListWithRange()
        {
            return GetSupplierList();
        }

        /// <summary>The supplier set on the product (product.supplierUid).</summary>
        public IEnumerable<Supplier> GetSupplierListByProductUid(long productUid)
        {
            return Read("SELECT s.* FROM supplier s JOIN product p ON p.supplierUid = s.uid WHERE p.uid = @productUid AND (s.enable IS NULL OR s.enable = 1)",
                new SQLiteParameter("@productUid", productUid));
        }

        public Supplier GetSupplier(long productUid, long supplierUid)
        {
            return Read("SELECT * FROM supplier WHERE uid = @uid", new SQLiteParameter("@uid", supplierUid)).FirstOrDefault();
        }

        private static List<Supplier> Read(string sql, params SQLiteParameter[] parameters)
        {
            try
            {
                using (var conn = DBConnectionFactory.Create(Databases.PosDb))
                {
                    return conn.GetDataTable(sql, parameters).ToObjects(Supplier.CreateSupplier);
                }
            }
            catch (System.Exception ex)
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("获取供应商失败", ex);
                return new List<Supplier>();
            }
        }
    }
}
