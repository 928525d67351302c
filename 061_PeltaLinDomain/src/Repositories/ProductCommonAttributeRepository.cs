/*
 * Filters a set of product uids down to those whose productCommonAttribute row carries a given
 * flag, isPacking or enableTraceabilityCode. Both methods build an IN list from the ids, read the
 * matching rows from the Private database and project them to ProductUId. They return an empty
 * sequence for null or empty input, for a null mapping result and for any caught exception.
 */
using Newtonsoft.Json;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.Persistence;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace PeltaLin.Domain.Repositories
{
    public partial class ProductCommonAttributeRepository : IProductCommonAttributeRepository
    {
        /// <summary>
        /// 查询是否打包商品（批量）
        /// </summary>
        public IEnumerable<long> GetPackingProductUids(IEnumerable<long> uids)
        {
            var res = new List<long>() as IEnumerable<long>;
            if (uids == null || uids.Count() == 0)
                return res;

            // The uids are longs, so string.Join yields only digits and commas: [5, 12] gives
            // productUid IN (5,12). The sequence uids is enumerated twice, once by Count above and
            // once here.
            string sql = "SELECT * FROM productCommonAttribute WHERE isPacking = 1 AND productUid IN (" + string.Join(",", uids) + ")";

            try
            {
                DataTable dt;
                using (var conn = Objects.DBConnectionFactory.Create(Objects.Databases.Private))
                {
                    dt = conn.GetDataTable(sql);
                }

                // Select is deferred, so ProductUId is read from the mapped objects only when the
                // caller enumerates. A product with several matching attribute rows appears once
                // per row.
                res = dt.ToObjects(row => ProductCommonAttribute.Create(row))?.Select(T => T.ProductUId);
                if(res == null)
                {
                    res = new List<long>();
                }
            }
            catch (Exception ex)
            {
                Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("获取打包商品时出错：" + ex.ToString());
            }
            return res;
        }

        /// <summary>
        /// 查询是否溯源码商品（批量）
        /// </summary>
        public IEnumerable<long> GetTraceCodeProductUids(IEnumerable<long> uids)
        {
            var res = new List<long>() as IEnumerable<long>;
            if (uids == null || uids.Count() == 0)
                return res;

            // Same query shape as GetPackingProductUids, but filtered on enableTraceabilityCode =
            // 1 instead of isPacking.
            string sql = "SELECT * FROM productCommonAttribute WHERE enableTraceabilityCode = 1 AND productUid IN (" + string.Join(",", uids) + ")";

            try
            {
                DataTable dt;
                using (var conn = Objects.DBConnectionFactory.Create(Objects.Databases.Private))
                {
                    dt = conn.GetDataTable(sql);
                }

                res = dt.ToObjects(row => ProductCommonAttribute.Create(row))?.Select(T => T.ProductUId);
                if (res == null)
                {
                    res = new List<long>();
                }
            }
            catch (Exception ex)
            {
                Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("获取溯源码商品时出错：" + ex.ToString());
            }
            return res;
        }
    }
}
