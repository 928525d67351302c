/*
 * Query contract for product price schedules, extending IBaseServices. It offers a paged schedule
 * query whose out parameter returns the total count, a detail query by request, and a detail query
 * keyed by schedule criteria.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Services.Implementations
{
    public interface IPriceScheduleServices : IBaseServices
    {
        /// <summary>
        /// 根据条件获取 ProductPriceSchedule
        /// </summary>
        /// <returns></returns>
        List<ProductPriceSchedule> QueryProductPriceSchedules(QueryProductPriceSchedulesRequest queryProductPriceSchedulesRequest, int pageNum, int pageSize, out int count);

        /// <summary>
        /// 根据条件获取 ProductPriceScheduleDetail
        /// </summary>
        /// <returns></returns>
        List<ProductPriceScheduleDetail> QueryProductPriceScheduleDetail(QueryProductPriceScheduleDetailRequest queryProductPriceScheduleDetail);

        /// <summary>
        /// Takes the same request type as the paged query, but has no paging or count.
        /// </summary>
        List<QueryProductPriceScheduleDetail> QueryProductPriceScheduleDetails(QueryProductPriceSchedulesRequest queryProductPriceSchedulesRequest);
    }
}
