/*
 * Declares two overloads for querying stock occupation of an order's products: one exposes the
 * response model, the other returns only success.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Services
{
    public interface IProductStockOccupationServices : IBaseServices
    {
        bool QueryStockOccupation(string orderSN, IEnumerable<long> productUIds, out QueryStockOccupationResponseModel result);

        bool QueryStockOccupation(string orderSN, IEnumerable<long> productUIds);
    }
}
