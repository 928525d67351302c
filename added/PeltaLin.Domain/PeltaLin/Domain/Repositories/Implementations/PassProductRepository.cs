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
    /// The synced pass (times card) products (table passproduct, as the customer pass product SQL
    /// joins it on uid). Written from its caller: a charge rule's gift text names a gifted pass by
    /// its description and price (columns named as PassProduct's members; no part's SQL reads
    /// them). The other interface members are called by no built file.
    /// </summary>
    public class PassProductRepository : IPassProductRepository
    {
        /// <summary>
        /// The pass product as stored, or null.
        /// </summary>
        public PassProduct GetPassProductByUId(long UId)
        {
            try
            {
                using (var conn = DBConnectionFactory.Create(Databases.PosDb))
                {
                    return conn.GetDataTable("SELECT * FROM passproduct WHERE uid = @uid", new SQLiteParameter("@uid", UId))
                        .ToObjects(row => new PassProduct
                        {
                            Uid = row.GetValue<long>("uid", 0L),
                            Times = row.GetValue<int>("times", 0),
                            Description = row.GetValue<string>("description", null),
                            Price = row.GetValue<decimal>("price", 0M)
                        }).FirstOrDefault();
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据编号获取通票失败：" + ex.ToString());
            }
            return null;
        }

        public List<PassProduct> GetDisablePassProductListByProductUId(IEnumerable<long> productUId)
        {
            throw new NotSupportedException();
        }

        public PassProduct GetPassProductByProductUId(long productUId)
        {
            throw new NotSupportedException();
        }

        public PassProduct GetPassProductByPromotionProductUId(long productUId)
        {
            throw new NotSupportedException();
        }

        public bool IsPassProduct(long productUId)
        {
            throw new NotSupportedException();
        }

        public Dictionary<long, long> GetPromotionPassProductUids(params long[] productUids)
        {
            throw new NotSupportedException();
        }
    }
}
