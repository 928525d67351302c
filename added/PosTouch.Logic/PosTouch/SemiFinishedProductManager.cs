using System;
using System.Collections.Generic;
using System.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;

namespace PosTouch
{
    /// <summary>
    /// The semi-finished products' produce settings of the shop. The store's settings are synced
    /// into the local semifinishedproduct table, so they are read from there.
    /// </summary>
    internal static class SemiFinishedProductManager
    {
        /// <summary>
        /// Every configured semi-finished product (uid, semiFinishedProductUid). sqlWhere is the
        /// condition the rows were read with (none: the whole shop's settings, whoever operates).
        /// A failed read is logged and gives an empty list.
        /// </summary>
        internal static List<SemiFinishedProduct> QueryProduceConfig(PeltaLin.Domain.Objects.Owner operatorAccount, out string sqlWhere)
        {
            sqlWhere = string.Empty;
            var result = new List<SemiFinishedProduct>();
            try
            {
                DataTable table;
                using (var conn = PeltaLin.Domain.Objects.DBConnectionFactory.Create(PeltaLin.Domain.Objects.Databases.PeltaLin))
                {
                    table = conn.GetDataTable("SELECT uid, semiFinishedProductUid FROM semifinishedproduct" + sqlWhere);
                }
                foreach (DataRow row in table.Rows)
                {
                    result.Add(new SemiFinishedProduct
                    {
                        uid = Convert.ToInt64(row["uid"]),
                        semiFinishedProductUid = Convert.ToInt64(row["semiFinishedProductUid"])
                    });
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorFormatAsync("获取半成品设置出错({0})：{1}", operatorAccount?.Account, ex.ToString());
            }
            return result;
        }
    }
}
