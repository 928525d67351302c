/*
 * Declares price schedule reads: a paged detail list with an out count, schedules within a time
 * range, and details for an array of schedule UIds.
 */
using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public interface IProductPriceScheduleRepository
    {
        /// <summary>
        /// Pages by pageNum and pageSize, and count is an out parameter the implementation must
        /// assign.
        /// </summary>
        IEnumerable<ProductPriceScheduleDetailDto> GetProductPriceScheduleDetailPage(int pageNum, int pageSize, out int count);

        IEnumerable<ProductPriceSchedule> GetProductPriceSchedulesByTime(DateTime beginDateTime, DateTime endDateTime);

        IEnumerable<ProductPriceScheduleDetail> GetProductPriceScheduleDetailByUid(long[] priceScheduleUids);
    }
}
