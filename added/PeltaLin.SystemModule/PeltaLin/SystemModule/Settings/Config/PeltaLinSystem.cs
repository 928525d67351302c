/*
 * Registers the account-and-system page in the settings list, with a single system-info group
 * holding a read-only version line. The page and group are built through the fluent setting API
 * from the settings load event args.
 */
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;

namespace PeltaLin.SystemModule.Settings.Config
{
    /// <summary>
    /// The last page of the settings list (账号管理与系统设置): the version of this till.
    /// </summary>
    internal class PeltaLinSystem
    {
        public PeltaLinSystem(SystemSettingLoadEventArgs args)
        {
            // SetSort(10) places this page among the settings pages.
            args.SettingConfig.DefaultStylePage(SystemSettingPageNameConstants.AccountAndSystemInfo.Localize("PeltaLin.SystemModule"), SystemSettingPageNameConstants.AccountAndSystemInfo)
                .SetSort(10)
                .LoadGroups(page =>
                {
                    page.DefaultStyleGroup("系统信息".Localize("PeltaLin.SystemModule"), "系统信息", true)
                        .SetSort(1)
                        .LoadItems(group =>
                        {
                            // The version text comes from a lambda, so it is read from
                            // PosClientContext when the item asks for it.
                            group.AddSettingItem("版本号".Localize("PeltaLin.SystemModule"), "版本号")
                                .TextBlock(() => PosClientContext.ApplicationFullVersion);
                        });
                });
        }
    }
}
