/*
 * A persistence handler that stores a setting as a string in the system setting repository under a
 * fixed key. All instances share one repository resolved from the object container. Reads pass the
 * configured default, and saves convert data to text and log failures instead of throwing.
 */
using System;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.Domain.Objects
{
    public class SystemSettingPersistenceHandler : IPersistenceHandler
    {
        public SystemSettingPersistenceHandler(SystemSettingKey settingKey,string defaultValue="")
        {
            this.SettingKey = settingKey;
            this.DefaultValue = defaultValue;
        }

        public SystemSettingKey SettingKey { get; private set; }

        public string DefaultValue { get; private set; }

        public object GetValue(ISettingItem settingItem)
        {
            // The item argument is ignored; the result depends only on SettingKey and
            // DefaultValue.
            return systemSettingRepository.GetValue(SettingKey, DefaultValue);
        }

        public bool OnSave(ISettingItem settingItem, object data, out string msg)
        {
            try {
                // A null item writes nothing yet still reports success. Null data is stored as an
                // empty string, and other data as its ToString().
                if (settingItem != null) {
                    systemSettingRepository.Set(SettingKey, data?.ToString() ?? "","");
                }
                msg = string.Empty;
                return true;
            }
            catch (Exception ex) {
                // Only the guarded write can throw, so settingItem is non-null here. The error is
                // logged asynchronously and not awaited.
                msg = string.Format("{0}保存失败！",settingItem.Caption);
                LoggerFactory.GetLogger().ErrorAsync(msg,ex);
                return false;
            }
        }

        public bool OnValidate(ISettingItem settingItem)
        {
            return true;
        }

        /// <summary>
        /// Because this field is static, it is resolved once, when the class is first used, and is
        /// shared by every instance.
        /// </summary>
        private static ISystemSettingRepository systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
    }
}
