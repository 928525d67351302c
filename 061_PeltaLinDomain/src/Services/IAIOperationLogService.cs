/*
 * An IBaseServices extension that records AI scan operation log data for product areas.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    public interface IAIOperationLogService : IBaseServices
    {
        void AddAIOperationLogData(AIScanOperationProductAreas operationLogProductModel);
    }
}
