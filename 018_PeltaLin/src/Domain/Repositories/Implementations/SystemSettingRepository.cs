/*
 * Keeps key/value settings in the SQLite systemSetting table, one row per id, with typed
 * SystemSettingKey overloads that forward the enum's name as the id. Reads go to the database on
 * each call: Get fetches one row, while GetAll loads every row into a case-insensitive dictionary
 * that GetSettings then picks from. Set updates first and inserts only when no row matched, and
 * UpdateSettingByPlan applies a whole plan through Set before recording which plan was applied.
 */
using PeltaLin.Comm.Sqlite;
using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public class SystemSettingRepository : ISystemSettingRepository
    {
        public SystemSetting Get(SystemSettingKey key)
        {
            return this.Get(key.ToString());
        }

        public SystemSetting Get(string key)
        {
            if (key == null)
                throw new ArgumentNullException(nameof(key));

            // The key is passed through Escape before it is quoted into the SQL.
            return SqliteHelper.QuerySingle<SystemSetting>($"select * from systemSetting where id='{SqliteHelper.Escape(key)}'");
        }

        public IEnumerable<SystemSetting> GetSettings(params SystemSettingKey[] keys)
        {
            // A null or empty key list is rejected rather than producing an empty result.
            if (keys == null || keys.Length == 0)
                throw new ArgumentOutOfRangeException(nameof(keys));

            Dictionary<string, SystemSetting> allSettings = this.GetAll();
            List<SystemSetting> list = new List<SystemSetting>();
            foreach (SystemSettingKey key1 in keys)
            {
                string key2 = key1.ToString();
                SystemSetting systemSetting;
                // A key with no stored row adds null, so the result has one entry per requested
                // key in the same order; e.g. keys (A, B) with only B stored gives [null, B's
                // setting].
                allSettings.TryGetValue(key2, out systemSetting);
                list.Add(systemSetting);
            }
            return list;
        }

        /// <summary>
        /// defVal is returned only when the row is missing; a stored empty or null Value is
        /// returned as is.
        /// </summary>
        public string GetValue(string key, string defVal = "")
        {
            SystemSetting systemSetting = this.Get(key);
            if (systemSetting == null)
                return defVal;
            return systemSetting.Value;
        }

        public string GetValue(SystemSettingKey key, string defVal = "")
        {
            SystemSetting systemSetting = this.Get(key);
            if (systemSetting == null)
                return defVal;
            return systemSetting.Value;
        }

        public string GetValue(int userConfigKey, SystemSettingKey key, string defVal = "")
        {
            throw new NotImplementedException();
        }

        public bool EqualsValue(SystemSettingKey key, string value, string defVal = "")
        {
            // Uses ordinal string equality, so a missing setting matches whenever value equals
            // defVal.
            return this.GetValue(key, defVal) == value;
        }

        public bool EqualsValue(string key, string value, string defVal = "")
        {
            return this.GetValue(key, defVal) == value;
        }

        public SystemSetting Set(SystemSettingKey key, string value, string remark = "")
        {
            // The enum overloads pass remark "" rather than null, so setting a value through a
            // SystemSettingKey clears any stored remark.
            return this.Set(key.ToString(), value, remark);
        }

        public SystemSetting Set(string id, string value, string remark = null)
        {
            // A null remark leaves the stored remark untouched on update; any other value,
            // including "", replaces it.
            string str = remark == null ? string.Empty : SqliteHelper.FormatSql(",remark='{0}'", remark);
            // Update-then-insert: zero affected rows means the id is not stored yet, so a new row
            // is inserted with the remark defaulting to "".
            if (SqliteHelper.ExecuteNonQuery(string.Format("update systemSetting set value='{0}'{1} where id='{2}'", (object)SqliteHelper.Escape(value), (object)str, (object)SqliteHelper.Escape(id))) <= 0)
            {
                if (remark == null)
                    remark = string.Empty;
                SqliteHelper.ExecuteNonQuery(SqliteHelper.FormatSql("insert into systemSetting(id,value,remark)values('{0}','{1}','{2}')", (object)id, (object)value, (object)remark));
            }
            return new SystemSetting()
            {
                Id = id,
                Value = value,
                Remark = remark
            };
        }

        public bool DeleteById(string id)
        {
            return SqliteHelper.ExecuteNonQuery(SqliteHelper.FormatSql("DELETE from systemSetting WHERE Id = '{0}'", (object)id)) > 0;
        }

        public bool Delete(SystemSettingKey key)
        {
            return this.DeleteById(key.ToString());
        }

        public bool Clear(bool clearDb = false)
        {
            // Without clearDb nothing is deleted and true is returned; with it, false means the
            // table was already empty.
            if (clearDb)
                return SqliteHelper.ExecuteNonQuery("DELETE from systemSetting") > 0;
            return true;
        }

        public Dictionary<string, SystemSetting> GetAll(bool fromEmptyDb = false)
        {
            List<SystemSetting> systemSettingList = SqliteHelper.QueryList<SystemSetting>("SELECT * FROM systemSetting");
            // Ids differing only in case collapse into one entry, with the later row in query
            // order winning.
            Dictionary<string, SystemSetting> dictionary = new Dictionary<string, SystemSetting>((IEqualityComparer<string>)StringComparer.OrdinalIgnoreCase);
            foreach (SystemSetting systemSetting in systemSettingList)
                dictionary[systemSetting.Id] = systemSetting;
            return dictionary;
        }

        /// <summary>
        /// 是否开通了新的供应链: a vipUser row of type 1800 that ends after now.
        /// </summary>
        public bool NewSupplyChain()
        {
            return Convert.ToInt64(SqliteHelper.QueryScalar("SELECT count(*) from vipUser where endDatetime> datetime('now','localtime') and vipTypeNumber=1800")) > 0;
        }

        /// <summary>
        /// The store had the new supply chain (a vipUser row of type 1800) but none is still running.
        /// </summary>
        public bool NewSupplyChainExpired()
        {
            return Convert.ToInt64(SqliteHelper.QueryScalar("SELECT count(*) from vipUser where vipTypeNumber=1800")) > 0 && !this.NewSupplyChain();
        }

        /// <summary>
        /// Writes every option of the till setting plan and records the plan and when it was applied.
        /// </summary>
        public void UpdateSettingByPlan(long planUid)
        {
            IClientSystemSettingPlanRepository planRepository = PeltaLin.Infrastructure.ObjectsContainer.GetObject<IClientSystemSettingPlanRepository>();
            // Items with no OptionValueJson or an empty key are skipped; the rest are written with
            // a null remark, so their existing remarks are kept.
            foreach (ClientSystemSettingPlanItem item in planRepository.GetItems(planUid))
            {
                if (item.OptionValueJson != null && !string.IsNullOrEmpty(item.OptionValueJson.key))
                    this.Set(item.OptionValueJson.key, item.OptionValueJson.value);
            }
            // The plan uid and local apply time are written only after every option, so an
            // exception part-way leaves the recorded plan uid unchanged.
            this.Set(SystemSettingKey.ClientSystemSettingPlanUid, planUid.ToString());
            this.Set(SystemSettingKey.ClientSystemSettingPlanUpdateTime, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
        }

        /// <summary>
        /// Settings are read from the database on every call, so there is no cache to refresh.
        /// </summary>
        public void RefreshCache(string syncEntityName)
        {
        }
    }
}
