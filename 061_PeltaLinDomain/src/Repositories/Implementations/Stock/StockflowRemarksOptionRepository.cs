/*
 * Loads the enabled remark options for one stock flow type from the offline database. Unlike the
 * other repositories, it takes its connection from DBThreadConnection.GetThreadConnection.
 */
namespace PeltaLin.Domain.Repositories.Implementations.Stock
{
    using PeltaLin.Domain.Objects;
    using PeltaLin.Infrastructure.Data.Log;
    using PeltaLin.Infrastructure.Extensions;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SQLite;

    public class StockflowRemarksOptionRepository : IStockflowRemarksOptionRepository
    {
        /// <summary>
        /// Returns rows whose stockFlowType equals type and whose enable column is 1, each mapped
        /// through StockflowRemarksOption.Create. Any exception is logged, and the empty list
        /// created first is returned instead.
        /// </summary>
        public IEnumerable<StockflowRemarksOption> GetStockflowRemarksOptionList(int type)
        {
            IEnumerable<StockflowRemarksOption> reuslt = new List<StockflowRemarksOption>();
            string sql = @"SELECT * FROM stockflowremarksoption WHERE  stockFlowType=@stockFlowType and enable=1";

            try
            {
                DataTable table;

                // The second argument, 1000, is passed to GetThreadConnection as given; the using
                // block disposes the connection once the table has been read.
                using (var connection = DBThreadConnection.GetThreadConnection(Databases.OfflineDatabase, 1000))
                {
                    var parameters = new[]
                    {
                        new SQLiteParameter("@stockFlowType", type),
                    };

                    table = connection.GetDataTable(sql, parameters);
                }

                reuslt = table.ToObjects(row => StockflowRemarksOption.Create(row), true);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("GetStockflowRemarksOptionList时出错：" + ex.ToString());
            }

            return reuslt;
        }
    }
}
