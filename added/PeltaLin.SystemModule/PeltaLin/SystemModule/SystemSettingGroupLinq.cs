using System;
using System.ComponentModel;
using PeltaLin.SystemModule.Settings;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.Controls.Setting;

namespace PeltaLin.SystemModule
{
    /// <summary>
    /// Loading items into a settings group view model that was taken from its group config
    /// (SystemSettingGroupConfig.DefaultStyleGroupViewModel), as the group config's LoadItems does.
    /// </summary>
    public static class SystemSettingGroupLinq
    {
        public static SystemSettingGroupViewModel LoadItems(this SystemSettingGroupViewModel group, Action<SystemSettingGroupViewModel> loader)
        {
            if (group != null && loader != null)
            {
                loader(group);
            }
            return group;
        }

        /// <summary>
        /// Shows the line's help text beside its caption (as a text on the line).
        /// </summary>
        public static SystemSettingItemViewModel CaptionExtend(this SystemSettingItemViewModel item, HelpIcon help)
        {
            if (help != null && !string.IsNullOrEmpty(help.Text))
            {
                item.TextBlock(() => help.Text);
            }
            return item;
        }

        /// <summary>
        /// Reloads a combo box (its items and value) each time the source editor's value changes, e.g. the
        /// models of the chosen brand.
        /// </summary>
        public static SettingComboBoxItemViewModel<T> LoadBy<T, TSource>(this SettingComboBoxItemViewModel<T> item, SettingItemViewModel<TSource> source)
        {
            if (source != null)
            {
                source.PropertyChanged += (sender, e) =>
                {
                    if (e.PropertyName == "Value")
                    {
                        item.Load();
                    }
                };
            }
            return item;
        }
    }
}
