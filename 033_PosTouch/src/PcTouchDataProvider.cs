/*
 * Promotion data provider that reads user config values from the repository resolved at
 * construction, with debug mode off by default.
 */
using DataProviders;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PosTouch;

namespace PosTouch
{
    class PcTouchDataProvider : DefaultPromotionDataProvider
    {
        public PcTouchDataProvider()
        {
            DebugMode = false;
            ConfigRepository = ObjectsContainer.GetObject<IUserConfigRepository>(false);
        }

        public bool DebugMode { get; set; }

        public IUserConfigRepository ConfigRepository { get; set; }

        public override string getUserConfigValue(int? userId, int configNumber)
        {
            // userId is unused, and configNumber is cast directly to UserConfigKeys.
            return ConfigRepository.GetValue((UserConfigKeys)(configNumber));
        }
    }
}
