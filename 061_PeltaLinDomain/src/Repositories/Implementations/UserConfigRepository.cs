/*
 * Reads and writes per-key user settings in the userConfig table. Reads go through a static cache,
 * shared by every instance, that maps configTypeNumber to configValue and is loaded by GetConfigs.
 * The EqualsValue and GetValue overloads all get the dictionary from configsHelper.GetValue and
 * pass it inDb where they take one. SaveUserConfig writes with REPLACE INTO and, on success,
 * clears the cache and raises a change event for that key. RefreshCache clears the cache and
 * raises an event with AllRefresh set. GetValueFromDb and EqualsValueFromDb skip the cache and
 * query the table directly.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Event;
using PeltaLin.Infrastructure.Extensions;
using System.Linq;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public class UserConfigRepository : IUserConfigRepository, ICacheable
    {
        /// <summary>
        /// A static field, so every repository instance shares one cached dictionary.
        /// </summary>
        private static CacheHelper<Dictionary<UserConfigKeys, string>> configsHelper = new CacheHelper<Dictionary<UserConfigKeys, string>>(GetConfigs);

        #region 方法

        public bool EqualsValue(UserConfigKeys key, string equalValue = "1")
        {
            // The string "" binds to the defaultValue overload below. A missing or blank value
            // therefore becomes "", which does not equal the default equalValue "1".
            return EqualsValue(key, equalValue, "", false);
        }

        public bool EqualsValue(UserConfigKeys key, string equalValue = "1", bool allowEmpty = false, bool inDb = false)
        {
            //如果缓存中不包含此Key，以及允许查询为空，则认为相等
            var dic = configsHelper.GetValue(inDb);
            // With allowEmpty, only a missing key counts as equal. A key that is present with an
            // empty value is compared exactly, so it does not equal "1".
            if (allowEmpty && !dic.ContainsKey(key))
                return true;

            var value = string.Empty;
            return dic.TryGetValue(key, out value) && value == equalValue;
        }

        public bool EqualsValue(UserConfigKeys key, string equalValue = "1", string defaultValue = "", bool inDb = false)//缓存读取不到值返回默认
        {
            var dic = configsHelper.GetValue(inDb);

            // value is null when the key is missing, and the whitespace check below covers that
            // case too.
            dic.TryGetValue(key, out string value);
            // For example, a stored " " with defaultValue "1" and equalValue "1" becomes "1" and
            // returns true.
            if (string.IsNullOrWhiteSpace(value))
            {
                value = defaultValue;
            }

            return value == equalValue;
        }

        public string GetValue(UserConfigKeys key, bool inDb = false)
        {
            var dic = configsHelper.GetValue(inDb);
            var result = string.Empty;
            // A missing key and a key with an empty value both give an empty string, so a caller
            // cannot tell the two apart.
            if (dic.TryGetValue(key, out result))
            {
                return result;
            }
            return string.Empty;
        }

        public string GetValue(UserConfigKeys key, string defaultValue = "")//缓存读取不到值返回默认
        {
            // Reads with inDb false. Only null or empty values fall back to the default, so a
            // stored " " is returned as is.
            var dic = configsHelper.GetValue(false);
            string val;
            if (dic.TryGetValue(key, out val) && !string.IsNullOrEmpty(val))
            {
                return val;
            }
            return defaultValue;
        }
        public void RefreshCache()
        {
            // The cache is cleared before the event is raised, so any handler that reads
            // configuration does so after the clear.
            configsHelper.Clear();
            WeakEventSource<UserConfig, UserConfigChangedEventArgs>.Current.RaiseEvent(new UserConfigChangedEventArgs { AllRefresh = true });
        }

        public bool IsExistContainsKey(UserConfigKeys key, bool inDb = false)
        {
            bool result = false;
            var dic = configsHelper.GetValue(inDb);
            // This only checks that the key is present. A key stored with an empty value still
            // counts.
            if (dic.ContainsKey(key))
                result = true;
            return result;
        }

        public List<UserConfig> GetAllUserConfigs()
        {
            var data = new List<UserConfig>();
            string selectsql;
            try
            {
                // Reads every row straight from the table, bypassing the cache.
                selectsql = $"SELECT * FROM userConfig";
                DataTable dataTable;
                using (DBThreadConnection conn = DBConnectionFactory.Create(Databases.PosUserDefaultData))
                {
                    dataTable = conn.GetDataTable(selectsql);
                }
                data = dataTable.ToObjects<UserConfig>(row => UserConfig.Create(row), true);

            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync($"{ex.ToString()}");
            }
            return data;
        }
        #endregion

        /// <summary>
        /// Loads the cache. If the query fails, it returns an empty dictionary, so reads behave as
        /// if no key is set.
        /// </summary>
        private static Dictionary<UserConfigKeys, string> GetConfigs()
        {
            var data = new Dictionary<UserConfigKeys, string>();
            string selectsql;
            try
            {
                // The aliases key and value are the column names that the two lambdas below read.
                selectsql = $"SELECT configTypeNumber as key, configValue as value FROM userConfig;";
                DataTable dataTable;
                using (DBThreadConnection conn = DBConnectionFactory.Create(Databases.PosUserDefaultData))
                {
                    dataTable = conn.GetDataTable(selectsql);
                }
                data = dataTable.ToDictionary<UserConfigKeys, string>(
                    row => row.GetValue<UserConfigKeys>("key"),
                    row => row.GetValue<string>("value"), true);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }
            return data;

        }

        public void RefreshCache(string syncEntityName)
        {
            // The entity name is ignored, so any sync refreshes the whole cache.
            RefreshCache();
        }

        public bool Save(UserConfigKeys key, string value)
        {
            // The enum key is stored as its integer value, and the user id comes from the current
            // SecurityContext account.
            return SaveUserConfig(new UserConfig { ConfigTypeNumber = (int)key, ConfigValue = value, UserId = SecurityContext.Account.UserIdInt });
        }

        public bool SaveUserConfig(UserConfig userConfig)
        {
            var result = false;
            try
            {
                // In SQLite, REPLACE deletes a row that violates a unique or primary key
                // constraint and inserts the new one. Which rows conflict depends on the table's
                // constraints.
                var insertsql = "REPLACE INTO userConfig (userId, configTypeNumber, configValue) VALUES (@userId, @configTypeNumber, @configValue)";
                using (DBThreadConnection conn = DBConnectionFactory.Create(Databases.PosUserDefaultData))
                {
                    result = conn.ExecuteNonQuery(insertsql,
                        new SQLiteParameter("@userId", userConfig.UserId),
                        new SQLiteParameter("@configTypeNumber", userConfig.ConfigTypeNumber),
                        new SQLiteParameter("@configValue", userConfig.ConfigValue)) > 0;
                }
                // Only a write that changed at least one row clears the cache and raises an event.
                // That event carries just this key, with AllRefresh false.
                if (result)
                {
                    configsHelper.Clear();
                    WeakEventSource<UserConfig, UserConfigChangedEventArgs>.Current.RaiseEvent(new UserConfigChangedEventArgs
                    {
                        AllRefresh = false,
                        ChangedKeys = new UserConfigKeys[] { (UserConfigKeys)userConfig.ConfigTypeNumber }
                    });
                }
                return result;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                // result can already be true here if the write succeeded and the clear or the
                // event threw. The row is then saved and true is returned.
                return result;
            }

        }

        public string GetValueFromDb(UserConfigKeys key, string defaultValue = "")
        {
            var data = new Dictionary<int, string>();
            try
            {
                // The key is written into the SQL as an integer. There is no userId filter, so
                // when several rows share the key, ExecuteScalar takes the first row returned.
                var query = $"SELECT configValue as value FROM userConfig where configTypeNumber={(int)key}";
                object keyValue;
                using (DBThreadConnection conn = DBConnectionFactory.Create(Databases.PosUserDefaultData))
                {
                    keyValue = conn.ExecuteScalar(query);
                }
                // A NULL configValue comes back as DBNull.Value, which passes this check and
                // becomes null through as string. Only a missing row yields defaultValue.
                if (keyValue != null)
                    return keyValue as string;
                return defaultValue;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                return defaultValue;
            }
        }

        public bool EqualsValueFromDb(UserConfigKeys key, string equalValue, string defaultValue = "")
        {
            // A missing row compares equalValue with defaultValue, so EqualsValueFromDb(k, "1",
            // "1") returns true when no row exists.
            var value = GetValueFromDb(key, defaultValue);
            return equalValue == value;
        }
    }
}
