/*
 * Adds the TV call-screen items, in the order shown, to the settings group passed in. Each item's
 * title constant serves as the key given to AddSettingItem and, once localized, as its label. Text
 * boxes save their text as a string with an empty default. Switches go through the bool-to-int
 * handler with false and "0" passed as defaults.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.Controls.Setting;

namespace PeltaLin.SystemModule.Settings.Config.TVSetting
{
    /// <summary>
    /// The TV (call screen) items of the TV settings group: the mark font size, the marks and video
    /// shown, scrolling, the call prompt and how long marks are kept (the TV* setting keys).
    /// </summary>
    public class TVSettingGroupViewModel
    {
        public TVSettingGroupViewModel(SystemSettingGroupViewModel groupViewModel)
        {
            // The font size is stored as the string entered under TVMarkFontSize.
            groupViewModel.AddSettingItem(LocalizeExtensions.Localize(SystemSettingItemConstants.TVMarkFontSizeTitle, "PeltaLin.SystemModule"), SystemSettingItemConstants.TVMarkFontSizeTitle)
                .TextBox().DefaultResultStringHandler(SystemSettingKey.TVMarkFontSize, "");
            // Switch for showing marks, stored under TVShowMark.
            groupViewModel.AddSettingItem(LocalizeExtensions.Localize(SystemSettingItemConstants.TVShowMarkTitle, "PeltaLin.SystemModule"), SystemSettingItemConstants.TVShowMarkTitle)
                .Switch().DefaultResultBoolToIntHandler(SystemSettingKey.TVShowMark, false, "0");
            // Switch for the video module, stored under TVShowVideoModule.
            groupViewModel.AddSettingItem(LocalizeExtensions.Localize(SystemSettingItemConstants.TVShowVideoModuleTitle, "PeltaLin.SystemModule"), SystemSettingItemConstants.TVShowVideoModuleTitle)
                .Switch().DefaultResultBoolToIntHandler(SystemSettingKey.TVShowVideoModule, false, "0");
            // Switch for scrolling the marks, stored under TVMarkRoll.
            groupViewModel.AddSettingItem(LocalizeExtensions.Localize(SystemSettingItemConstants.TVMarkRollTitle, "PeltaLin.SystemModule"), SystemSettingItemConstants.TVMarkRollTitle)
                .Switch().DefaultResultBoolToIntHandler(SystemSettingKey.TVMarkRoll, false, "0");
            // Switch for the call prompt, stored under TVMarkCall.
            groupViewModel.AddSettingItem(LocalizeExtensions.Localize(SystemSettingItemConstants.TVMarkCallTitle, "PeltaLin.SystemModule"), SystemSettingItemConstants.TVMarkCallTitle)
                .Switch().DefaultResultBoolToIntHandler(SystemSettingKey.TVMarkCall, false, "0");
            // The prepare and wait times are text too, stored under TVMarkPrepareTime and
            // TVMarkWaitTime with an empty default.
            groupViewModel.AddSettingItem(LocalizeExtensions.Localize(SystemSettingItemConstants.TVMarkPrepareTimeTitle, "PeltaLin.SystemModule"), SystemSettingItemConstants.TVMarkPrepareTimeTitle)
                .TextBox().DefaultResultStringHandler(SystemSettingKey.TVMarkPrepareTime, "");
            groupViewModel.AddSettingItem(LocalizeExtensions.Localize(SystemSettingItemConstants.TVMarkWaitTimeTitle, "PeltaLin.SystemModule"), SystemSettingItemConstants.TVMarkWaitTimeTitle)
                .TextBox().DefaultResultStringHandler(SystemSettingKey.TVMarkWaitTime, "");
        }
    }
}
