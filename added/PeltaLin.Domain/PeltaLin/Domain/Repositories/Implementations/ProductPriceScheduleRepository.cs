using System;
using System.Collections.Generic;
using System.Data.SQLite;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories.Implementations
{
    /// <summary>
    /// 商品调价计划 (table productPriceSchedule): the schedules that run in a period. The schedules'
    /// product lines are read from the store server (QueryProductPriceScheduleDetailRequest); their
    /// local reads are called by no built file.
    /// </summary>
    public class ProductPriceScheduleRepository : IProductPriceScheduleRepository
    {
        public IEnumerable<ProductPriceSchedule> GetProductPriceSchedulesByTime(DateTime beginDateTime, DateTime endDateTime)
        {
            return PosDbRows.Query<ProductPriceSchedule>("SELECT * FROM productPriceSchedule WHERE executionTime >= @begin AND executionTime <= @end ORDER BY executionTime",
                new SQLiteParameter("@begin", beginDateTime), new SQLiteParameter("@end", endDateTime));
        }

        public IEnumerable<ProductPriceScheduleDetailDto> GetProductPriceScheduleDetailPage(int pageNum, int pageSize, out int count)
        {
            throw new NotSupportedException("called by no built file");
        }

        public IEnumerable<ProductPriceScheduleDetail> GetProductPriceScheduleDetailByUid(long[] priceScheduleUids)
        {
            throw new NotSupportedException("called by no built file");
        }
    }
}
