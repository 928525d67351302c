/*
 * Declares a paged read of price schedule details, with the total count returned through an out
 * parameter.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface IProductPriceScheduleRepository
    {
        IEnumerable<ProductPriceScheduleDetailDto> GetProductPriceScheduleDetailPage(int pageNum, int pageSize, out int count);
    }
}
