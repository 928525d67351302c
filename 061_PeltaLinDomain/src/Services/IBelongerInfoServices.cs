/*
 * Declares one argumentless call that returns the BelongerInfo.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    public interface IBelongerInfoServices : IBaseServices
    {
        BelongerInfo GetBelongerInfo();
    }
}
