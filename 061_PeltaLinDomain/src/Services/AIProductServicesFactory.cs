/*
 * Resolves the AI product services implementation at runtime from the mode type setting.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PeltaLin.Domain.Services
{
    public class AIProductServicesFactory
    {
        public static IAIProductServices Create()
        {
            var systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
            var type = systemSettingRepository.GetValue(SystemSettingKey.ModeType, "VirtualNetworkMode");
            // The setting's value serves as the registration name, so it must match a name
            // registered for IAIProductServices.
            return ObjectsContainer.GetObject<IAIProductServices>(type, false);
        }
    }
}
