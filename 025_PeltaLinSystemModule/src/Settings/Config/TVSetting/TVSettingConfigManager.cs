/*
 * Adds the TV settings page only when the request targets the TVSetting function entry. Its single
 * group holds an auto-start KDS switch plus whatever TVSettingGroupViewModel supplies.
 */
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.Controls.Setting;
using System.Windows;

namespace PeltaLin.SystemModule.Settings.Config.TVSetting
{
    class TVSettingConfigManager
    {
        /// <summary>
        /// Delegates entirely to RegisterTicketPrintSetting.
        /// </summary>
        internal static void Register(SystemSettingLoadEventArgs args)
        {
            RegisterTicketPrintSetting(args);
        }

        internal static void RegisterTicketPrintSetting(SystemSettingLoadEventArgs args)
        {
            // Any other Function value, including the empty one handled by SettingConfigManager,
            // leaves the config untouched.
            if (args.Function != SystemSettingFunctionEntry.TVSetting)
            {
                return;
            }

            args.SettingConfig.DefaultStylePage(LocalizeExtensions.Localize("TV设置", "PeltaLin.SystemModule"), "TV设置")
                   .SetSort(5)
                   .DefaultStyleGroup(LocalizeExtensions.Localize("TV设置", "PeltaLin.SystemModule"), "TV设置", true)
                   .SetSort(1)
                   .LoadItems(group =>
                   {
                       // The switch is bound to LocalSettingAutoRunKDSScreen, with false and an
                       // empty string passed as the handler's remaining arguments.
                       SystemSettingLinq.DefaultResultBoolToIntHandler<SettingSwitchItemViewModel>(
                           group.AddSettingItem(LocalizeExtensions.Localize("程序启动时自动启动KDS", "PeltaLin.SystemModule"), "程序启动时自动启动KDS")
                           .Switch(),
                           SystemSettingKey.LocalSettingAutoRunKDSScreen, false, "");

                   })
                   .LoadItems(group =>
                   {
                       // A second LoadItems on the same group hands it to TVSettingGroupViewModel
                       // as well.
                       new TVSettingGroupViewModel(group);
                   });
        }
    }
}
