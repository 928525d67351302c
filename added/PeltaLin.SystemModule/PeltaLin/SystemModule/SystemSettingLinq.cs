using System;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.Controls.Setting;

namespace PeltaLin.SystemModule
{
    /// <summary>
    /// Binds a settings-page editor to a system setting: the editor loads the stored value (the default
    /// value when none is stored, the default result when it does not parse) and saves its value back
    /// under the same key. A switch is stored as "1"/"0".
    /// </summary>
    public static class SystemSettingLinq
    {
        private static ISystemSettingRepository Repository => ObjectsContainer.GetObject<ISystemSettingRepository>();

        public static TItem DefaultResultBoolToIntHandler<TItem>(this TItem item, SystemSettingKey key, bool defaultResult = false, string defaultValue = null)
            where TItem : SettingItemViewModel<bool>
        {
            var persistence = new SystemSettingBoolToIntPersistence(key, defaultResult, defaultValue);
            item.SetGetValueCallBack(persistence.GetBoolValue);
            item.SetSaveChangeCallBack(persistence.Save);
            return item;
        }

        public static TItem DefaultResultIntHandler<TItem>(this TItem item, SystemSettingKey key, int defaultResult = 0)
            where TItem : SettingItemViewModel<int>
        {
            item.SetGetValueCallBack(() =>
            {
                int value;
                return int.TryParse(Repository.GetValue(key, null), out value) ? value : defaultResult;
            });
            item.SetSaveChangeCallBack((int value, out string msg) => Save(key, value.ToString(), out msg));
            return item;
        }

        public static TItem DefaultResultLongHandler<TItem>(this TItem item, SystemSettingKey key, long defaultResult = 0)
            where TItem : SettingItemViewModel<long>
        {
            item.SetGetValueCallBack(() =>
            {
                long value;
                return long.TryParse(Repository.GetValue(key, null), out value) ? value : defaultResult;
            });
            item.SetSaveChangeCallBack((long value, out string msg) => Save(key, value.ToString(), out msg));
            return item;
        }

        public static TItem DefaultResultStringHandler<TItem>(this TItem item, SystemSettingKey key, string defaultResult = "")
            where TItem : SettingItemViewModel<string>
        {
            item.SetGetValueCallBack(() => Repository.GetValue(key, null) ?? defaultResult);
            item.SetSaveChangeCallBack((string value, out string msg) => Save(key, value, out msg));
            return item;
        }

        /// <summary>
        /// A switch stored as "1"/"0" in the cashier's user config (the default value when none is
        /// stored, the default result when it does not parse).
        /// </summary>
        public static TItem DefaultUserConfigResultBoolToIntHandler<TItem>(this TItem item, UserConfigKeys key, bool defaultResult = false, string defaultValue = null)
            where TItem : SettingItemViewModel<bool>
        {
            var repository = ObjectsContainer.GetObject<IUserConfigRepository>();
            item.SetGetValueCallBack(() =>
            {
                int value;
                return int.TryParse(repository.GetValue(key, defaultValue), out value) ? value != 0 : defaultResult;
            });
            item.SetSaveChangeCallBack((bool value, out string msg) =>
            {
                msg = string.Empty;
                return repository.Save(key, value ? "1" : "0");
            });
            return item;
        }

        /// <summary>
        /// Marks the line's group as holding a newly added function.
        /// </summary>
        public static SystemSettingItemViewModel SetNewFunctionFlag(this SystemSettingItemViewModel item)
        {
            if (item.Group != null)
            {
                item.Group.HasNewFunction = true;
            }
            return item;
        }

        /// <summary>
        /// Shows an explaining content beside the group's header.
        /// </summary>
        public static SystemSettingGroupViewModel Remark(this SystemSettingGroupViewModel group, object content)
        {
            group.HeaderExtendContent(content);
            return group;
        }

        /// <summary>
        /// Shows an explaining text on the line.
        /// </summary>
        public static SystemSettingItemViewModel Remark(this SystemSettingItemViewModel item, string remark)
        {
            item.TextBlock(() => remark);
            return item;
        }

        /// <summary>
        /// Calls back each time the editor's value changes (new value, old value).
        /// </summary>
        public static SettingItemViewModel<T> SetValueChangeForControlCallBack<T>(this SettingItemViewModel<T> item, Action<T, T> callBack)
        {
            return item.SetValueChangeCallBack(callBack);
        }

        public static SettingItemViewModel<T> SetId<T>(this SettingItemViewModel<T> item, string id)
        {
            item.Id = id;
            return item;
        }

        private static bool Save(SystemSettingKey key, string value, out string msg)
        {
            msg = string.Empty;
            try
            {
                Repository.Set(key, value);
                return true;
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// A switch stored as an integer setting: any stored integer other than 0 reads as on.
        /// </summary>
        public class SystemSettingBoolToIntPersistence
        {
            private readonly SystemSettingKey key;
            private readonly bool defaultResult;
            private readonly string defaultValue;

            public SystemSettingBoolToIntPersistence(SystemSettingKey key, bool defaultResult = false, string defaultValue = null)
            {
                this.key = key;
                this.defaultResult = defaultResult;
                this.defaultValue = defaultValue;
            }

            public bool Value { get; private set; }

            public bool GetBoolValue()
            {
                int value;
                Value = int.TryParse(Repository.GetValue(key, defaultValue), out value) ? value != 0 : defaultResult;
                return Value;
            }

            public void ValueChange(bool newValue, bool oldValue)
            {
                Value = newValue;
            }

            public bool Save(bool value, out string msg)
            {
                Value = value;
                return SystemSettingLinq.Save(key, value ? "1" : "0", out msg);
            }
        }
    }
}
