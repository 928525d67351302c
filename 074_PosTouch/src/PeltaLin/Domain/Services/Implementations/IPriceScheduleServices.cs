/*
 * Queries product price schedules page by page, returning the total through count, and fetches a
 * schedule's detail rows from a detail request.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Services.Implementations
{
    public interface IPriceScheduleServices : IBaseServices
    {
        List<ProductPriceSchedule> QueryProductPriceSchedules(QueryProductPriceSchedulesRequest queryProductPriceSchedulesRequest, int pageNum, int pageSize, out int count);
        List<ProductPriceScheduleDetail> QueryProductPriceScheduleDetail(QueryProductPriceScheduleDetailRequest queryProductPriceScheduleDetail);
    }
}
