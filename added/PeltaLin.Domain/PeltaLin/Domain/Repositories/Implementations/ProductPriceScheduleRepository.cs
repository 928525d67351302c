using System;
using System.Collections.Generic;
using System.Data.SQLite;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data.Sqlite;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Repositories.Implementations
{
    /// <summary>
    /// 商品调价计划 (table productPriceSchedule): the schedules that run in a period, and a page of
    /// the schedules' synced lines for the message centre. A schedule's lines by uid are read from the
    /// store server (QueryProductPriceScheduleDetailRequest); the local read is called by no built file.
    /// </summary>
    public class ProductPriceScheduleRepository : IProductPriceScheduleRepository
    {
        public IEnumerable<ProductPriceSchedule> GetProductPriceSchedulesByTime(DateTime beginDateTime, DateTime endDateTime)
        {
            return PosDbRows.Query<ProductPriceSchedule>("SELECT * FROM productPriceSchedule WHERE executionTime >= @begin AND executionTime <= @end ORDER BY executionTime",
                new SQLiteParameter("@begin", beginDateTime), new SQLiteParameter("@end", endDateTime));
        }

        /// <summary>
        /// A page (pageNum from 1) of the synced schedule lines (商品调价单明细, table
        /// productPriceScheduleDetail) with their schedule's time and state, the latest schedule
        /// first; count is the number of lines of all pages. A line row carries its prices in its own
        /// columns (the AdjustPrice names), read as the line's one adjusted price.
        /// </summary>
        public IEnumerable<ProductPriceScheduleDetailDto> GetProductPriceScheduleDetailPage(int pageNum, int pageSize, out int count)
        {
            count = 0;
            const string from = " FROM productPriceScheduleDetail d INNER JOIN productPriceSchedule s ON s.uid = d.productPriceScheduleUid";
            try
            {
                using (var conn = DBConnectionFactory.Create(Databases.PosDb))
                {
                    count = Convert.ToInt32(conn.ExecuteScalar("SELECT COUNT(*)" + from));
                    return conn.GetDataTable("SELECT d.*, s.executionTime AS scheduleExecutionTime, s.state AS scheduleState" + from +
                            " ORDER BY s.executionTime DESC, d.productUid LIMIT @pageSize OFFSET @offset",
                            new SQLiteParameter("@pageSize", pageSize), new SQLiteParameter("@offset", Math.Max(pageNum - 1, 0) * pageSize))
                        .ToObjects(row => new ProductPriceScheduleDetailDto
                        {
                            productPriceScheduleUid = row.GetValue<long>("productPriceScheduleUid"),
                            executionTime = row.GetValue<DateTime>("scheduleExecutionTime"),
                            state = row.GetValue<int>("scheduleState"),
                            productUid = row.GetValue<long>("productUid"),
                            adjustPrices = new List<AdjustPrice>
                            {
                                new AdjustPrice
                                {
                                    adjustPrice = row.GetValue<decimal>("adjustPrice"),
                                    priceBeforeAdjust = row.GetValue<decimal>("priceBeforeAdjust"),
                                    customerCategoryUid = row.GetValue<long>("customerCategoryUid"),
                                    commonCustomerPrice = row.GetValue<decimal>("commonCustomerPrice"),
                                    sellPrice2 = row.GetValue<decimal>("sellPrice2")
                                }
                            }
                        });
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取调价单明细失败：" + ex.ToString());
            }
            return new List<ProductPriceScheduleDetailDto>();
        }

        public IEnumerable<ProductPriceScheduleDetail> GetProductPriceScheduleDetailByUid(long[] priceScheduleUids)
        {
            throw new NotSupportedException("called by no built file");
        }
    }
}
