/*
 * Declares a read of the single self-service setting object.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface ISelfServiceSettingRepository
    {
        SelfServiceSetting GetSelfServiceSetting();
    }
}
