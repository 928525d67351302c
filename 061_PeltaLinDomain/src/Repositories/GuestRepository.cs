/*
 * Reads the travel-to-customer rule from the Private database and returns its first row, or no
 * rule when there is none or the read fails.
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
    public class GuestRepository : IGuestRepository
    {
        public TravelToCustomerRule GetTravelToCustomerRule()
        {
            var res = new List<TravelToCustomerRule>();
            string sql = "select * from TravelToCustomerRule";
            try
            {
                DataTable dt;
                using (var conn = Objects.DBConnectionFactory.Create(Objects.Databases.Private))
                {
                    dt = conn.GetDataTable(sql);
                }

                // A null table becomes a null list, which the return below turns into null.
                res = dt == null ? null : dt.ToObjects(row => TravelToCustomerRule.Create(row));
            }
            catch (Exception ex)
            {
                Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("获取TravelToCustomerRule时出错：" + ex.ToString());
            }
            // Only the first row is used. With no rows, or after a caught exception (which leaves
            // the empty list), FirstOrDefault yields the default.
            return res == null ? null : res.FirstOrDefault();
        }
    }
}
