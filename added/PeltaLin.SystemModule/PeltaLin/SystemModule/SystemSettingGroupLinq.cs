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
        /// Lays the line out with its editors under the caption, one under the other.
        /// </summary>
        public static SystemSettingItemViewModel SetVertical(this SystemSettingItemViewModel item)
        {
            item.IsVertical = true;
            return item;
        }

        /// <summary>
        /// The line is shown only while predicate holds for the source editor's value.
        /// </summary>
        public static SystemSettingItemViewModel VisibilityBy<T>(this SystemSettingItemViewModel item, SettingItemViewModel<T> source, Func<T, bool> predicate)
        {
            if (source == null || predicate == null)
            {
                throw new ArgumentNullException(source == null ? nameof(source) : nameof(predicate));
            }
            item.IsVisibility = predicate(source.Value);
            source.ValueChanged += (newValue, oldValue) => item.IsVisibility = predicate(newValue);
            return item;
        }

        /// <summary>
        /// The editor is shown only while predicate holds for the source editor's value (checked again
        /// on each change of the source).
        /// </summary>
        public static TItem VisibleBy<TItem, T>(this TItem item, SettingItemViewModel<T> source, Func<T, bool> predicate)
            where TItem : SystemSettingItemChildViewModel
        {
            if (source == null || predicate == null)
            {
                throw new ArgumentNullException(source == null ? nameof(source) : nameof(predicate));
            }
            item.IsVisible = predicate(source.Value);
            source.ValueChanged += (newValue, oldValue) => item.IsVisible = predicate(newValue);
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
