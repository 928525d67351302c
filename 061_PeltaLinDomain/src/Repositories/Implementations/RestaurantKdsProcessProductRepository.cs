    /*
     * Looks up which of a given set of product UIDs appear in the restaurantkdsprocessproduct
     * table of the business database. The method cleans the input, builds one parameterized IN
     * query and returns the matching UIDs as a set. Callers get an empty set when no usable UID
     * was given, and null when the query throws.
     */
    using System;
    using System.Collections.Generic;
    using System.Data.SQLite;
    using System.Linq;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Infrastructure.Data.Log;

    namespace PeltaLin.Domain.Repositories.Implementations
    {
        public class RestaurantKdsProcessProductRepository : IRestaurantKdsProcessProductRepository
        {
            public HashSet<long> GetAssociatedProductUids(IEnumerable<long> productUids)
            {
                // A null input counts as empty, UIDs of zero or below are dropped and duplicates
                // are removed, so {3, 3, 0, 7} becomes [3, 7].
                List<long> productUidList = (productUids ?? Enumerable.Empty<long>()).Where(uid => uid > 0).Distinct().ToList() ?? new List<long>();
                HashSet<long> associatedProductUids = new HashSet<long>();

                // Returning here, before any SQL is built, avoids an empty IN () clause.
                if (productUidList.Count == 0)
                {
                    return associatedProductUids;
                }

                List<string> parameterNames = new List<string>();
                List<SQLiteParameter> parameters = new List<SQLiteParameter>();
                // Each UID gets its own numbered parameter, so [3, 7] becomes @kdsProductUid0 and
                // @kdsProductUid1 and no value is placed in the SQL text.
                for (int i = 0; i < productUidList.Count; i++)
                {
                    string parameterName = "@kdsProductUid" + i;
                    parameterNames.Add(parameterName);
                    parameters.Add(new SQLiteParameter(parameterName, productUidList[i]));
                }

                string sqlScript = "SELECT DISTINCT productUid FROM restaurantkdsprocessproduct WHERE productUid IN (" + string.Join(",", parameterNames) + ")";

                try
                {
                    using (DBThreadConnection connection = DBConnectionFactory.Create(Databases.Business))
                    using (var reader = connection.ExecuteReader(sqlScript, parameters.ToArray()))
                    {
                        while (reader.Read())
                        {
                            if (reader["productUid"] != DBNull.Value)
                            {
                                associatedProductUids.Add(Convert.ToInt64(reader["productUid"]));
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    LoggerFactory.GetLogger().ErrorAsync("查询正餐 KDS 工序关联商品失败：" + ex);
                    // Null marks a failed query, while an empty set means no UID matched.
                    return null;
                }

                return associatedProductUids;
            }
        }
    }
