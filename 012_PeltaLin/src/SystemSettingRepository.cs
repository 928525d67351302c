/*
 * Reads and writes key/value settings in the local systemSetting table through a static dictionary
 * cache. Every instance shares that cache, so the many short-lived repositories created elsewhere
 * all see the same values. Reads call LoadCache, which fills the cache from GetAll whenever it is
 * null or empty. Set changes the cache first and then the database, while DeleteById and Clear
 * drop one entry or the whole cache. Database errors are logged and rethrown, and NewSupplyChain
 * is a separate query against the vipUser table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin
{
    internal class SystemSettingRepository
    {
        /// <summary>
        /// 设备设置缓存
        /// </summary>
        private static Dictionary<string, SystemSetting> settingsCache;

        /// <summary>
        /// 获取指定键的设备设置
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public SystemSetting Get(string key)
        {
            // After LoadCache, settingsCache is non-null. A missing key returns null rather than
            // throwing.
            LoadCache();
            SystemSetting result = null;
            if (settingsCache.ContainsKey(key))
            {
                result = settingsCache[key];
            }
            return result;
        }

        /// <summary>
        /// 获取指定键的设备设置值
        /// </summary>
        /// <param name="key"></param>
        /// <param name="defVal"></param>
        /// <returns></returns>
        public string GetValue(string key, string defVal = "")
        {
            // A missing key, a null value and an empty stored value all give defVal.
            SystemSetting result = Get(key);
            string val = result?.Value;
            if (string.IsNullOrEmpty(val))
            {
                val = defVal;
            }
            return val;
        }

        /// <summary>
        /// 检查值是否设置等同于值是否一致
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <param name="defVal"></param>
        /// <returns></returns>
        public bool EqualsValue(string key, string value, string defVal = "")
        {
            // Example: with no stored key, EqualsValue(k, "") is true, because the default is an
            // empty string.
            return GetValue(key, defVal) == value;
        }

        /// <summary>
        /// 设置本地配置
        /// </summary>
        /// <param name="id"></param>
        /// <param name="value"></param>
        /// <param name="remark"></param>
        /// <returns></returns>
        public SystemSetting Set(string id, string value, string remark = "")
        {
            SystemSetting result = null;
            LoadCache();
            // An existing key is written only when its value changes. The remark argument is
            // ignored for it, and the cached remark is written back instead.
            if (settingsCache.ContainsKey(id))
            {
                result = settingsCache[id];
                if (value != result.Value)
                {
                    result.Value = value;
                    Modify(result);
                }
            }
            else
            {
                result = new SystemSetting();
                result.Id = id;
                result.Value = value;
                result.Remark = remark;
                // The entry is cached before the insert, so if Add throws, the new value stays in
                // the cache while the exception propagates.
                settingsCache.Add(id, result);
                Add(result);
            }
            return result;
        }


        /// <summary>
        /// 通过Id删除
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool DeleteById(string id)
        {
            bool result = false;
            const string sql = "DELETE from systemSetting WHERE Id = @Id";
            try
            {
                // The cache is loaded first so the removal below works on it. The entry is removed
                // from the cache even when no row was deleted.
                LoadCache();
                using (var conn = DBConnectionFactory.Create())
                {
                    var cmd = conn.SetCommand(sql, DBConnectionFactory.CreateDbParameter("@Id", id));

                    result = cmd.ExecuteNonQuery() > 0;
                }
                settingsCache.Remove(id);
            }
            catch (Exception ex)
            {
                LogHelper.LogError(ex.ToString());
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// 清理设置
        /// </summary>
        /// <returns></returns>
        public bool Clear(bool clearDb = false)
        {
            bool result = false;
            if (clearDb)
            {
                const string sql = "DELETE from systemSetting";
                try
                {
                    using (var conn = DBConnectionFactory.Create())
                    {
                        result = conn.ExecuteNonQuery(sql) > 0;
                    }
                    // Dropping the cache makes the next read reload it from the database.
                    settingsCache = null;
                }
                catch (Exception ex)
                {
                    LogHelper.LogError(ex.ToString());
                    throw ex;
                }
            }
            else
            {
                // Without clearDb, only the in-memory cache is dropped, and the result is always
                // true.
                settingsCache = null;
                result = true;
            }
            return result;
        }

        /// <summary>
        /// 获取所有的设备设置
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, SystemSetting> GetAll()
        {
            var result = new Dictionary<string, SystemSetting>();
            const string sql = "SELECT * FROM systemSetting";
            try
            {
                System.Data.DataTable dt;
                using (var conn = DBConnectionFactory.Create())
                {
                    dt = conn.GetDataTable(sql);
                }
                // ToDictionary throws on a duplicate or null Id. That error is logged and rethrown
                // like a database error.
                result = dt.ToObjects<SystemSetting>().ToDictionary(o => o.Id, o => o);
            }
            catch (Exception ex)
            {
                LogHelper.LogError(ex.ToString());
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// 新增
        /// </summary>
        /// <param name="setting"></param>
        /// <returns></returns>
        private bool Add(SystemSetting setting)
        {
            bool isDone = false;
            // REPLACE INTO replaces a row that conflicts on a unique key instead of failing.
            const string sql = "replace INTO systemSetting (id, value, remark) VALUES (@id, @value, @remark)";
            try
            {
                using (var conn = DBConnectionFactory.Create())
                {
                    var cmd = conn.SetCommand(sql, DBConnectionFactory.CreateDbParameter("@id", setting.Id),
                       DBConnectionFactory.CreateDbParameter("@value", setting.Value),
                       DBConnectionFactory.CreateDbParameter("@remark", setting.Remark));

                    isDone = cmd.ExecuteNonQuery() > 0;
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogError(ex.ToString());
                throw ex;
            }
            return isDone;
        }

        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="setting"></param>
        /// <returns></returns>
        private bool Modify(SystemSetting setting)
        {
            bool isDone = false;
            // Matches by id and rewrites both value and remark from the object. It returns false
            // when no row has that id, for instance when the cache held an entry the table lacks.
            const string sql = "UPDATE systemSetting SET value = @value,remark = @remark WHERE id = @id";
            try
            {
                using (var conn = DBConnectionFactory.Create())
                {
                    var cmd = conn.SetCommand(sql, DBConnectionFactory.CreateDbParameter("@id", setting.Id),
                       DBConnectionFactory.CreateDbParameter("@value", setting.Value),
                       DBConnectionFactory.CreateDbParameter("@remark", setting.Remark));

                    isDone = cmd.ExecuteNonQuery() > 0;
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogError(ex.ToString());
                throw ex;
            }
            return isDone;
        }

        /// <summary>
        /// 是否开通了新的供应链
        /// </summary>
        /// <returns></returns>
        public bool NewSupplyChain()
        {
            bool result = false;
            // True when any vipUser row with vipTypeNumber 1800 has an endDatetime later than the
            // current local time, as formatted by the SQL datetime function.
            const string sql = "SELECT * from vipUser where endDatetime> datetime('now','localtime') and vipTypeNumber=1800";
            try
            {
                using (var conn = DBConnectionFactory.Create())
                {
                    var dt = conn.GetDataTable(sql);
                    result = dt.Rows.Count > 0;
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogError(ex.ToString());
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// 加载缓存
        /// </summary>
        private void LoadCache()
        {
            // An empty dictionary also triggers a reload, so with an empty table every read
            // queries the database again.
            if (settingsCache == null || settingsCache.Count == 0)
            {
                settingsCache = GetAll();
            }
        }
    }
}
