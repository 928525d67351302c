/*
 * Looks up one product request's data by its long uid.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    public interface IProductRequestServices : IBaseServices
    {
        ProductRequestData QueryProductRequestById(long uid);
    }
}
