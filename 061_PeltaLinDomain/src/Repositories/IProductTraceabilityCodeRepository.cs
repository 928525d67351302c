/*
 * Resolves a single Product from a traceability code string.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface IProductTraceabilityCodeRepository
    {
        Product GetProductFromTraceCode(string code);
    }
}
