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

        /// <summary>
        /// The pass products whose promotion of one of the given products is switched off (the
        /// promotion or the pass product disabled), each with the product it promotes. Called by
        /// the shoppingcart module's combo editor.
        /// </summary>
        public List<PassProduct> GetDisablePassProductListByProductUId(IEnumerable<long> productUId)
        {
            var result = new List<PassProduct>();
            var uids = productUId?.Distinct().ToList();
            if (uids == null || uids.Count == 0)
            {
                return result;
            }
            try
            {
                using (var conn = DBConnectionFactory.Create(Databases.PosDb))
                {
                    var names = uids.Select((o, i) => "@p" + i).ToList();
                    var parameters = uids.Select((o, i) => new SQLiteParameter("@p" + i, o)).ToArray();
                    var sql = "SELECT p2.productUid, p3.* FROM PassProductPromotion p2 INNER JOIN passproduct p3 ON p3.uid = p2.passproductUid"
                        + " WHERE p2.productUid IN (" + string.Join(",", names) + ") AND (ifnull(p2.enable, 1) = 0 OR ifnull(p3.enable, 1) = 0)";
                    return conn.GetDataTable(sql, parameters)
                        .ToObjects(row => new PassProduct
                        {
                            Uid = row.GetValue<long>("uid", 0L),
                            Productuid = row.GetValue<long>("productUid", 0L),
                            Times = row.GetValue<int>("times", 0),
                            Description = row.GetValue<string>("description", null),
                            Price = row.GetValue<decimal>("price", 0M)
                        }).ToList();
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取停用的通票失败：" + ex.ToString());
            }
            return result;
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
