/*
 * Serves hotkey settings from a static cache of the local hotKey rows for the client's industry
 * version, keyed by hotkey Id. CacheHelper is built with GetAllHotKey as its loader. GetAllHotKey
 * reads the rows that have no secondary industry version. When the client's secondary version is
 * not Normal, it then lets rows for that version replace them by Id. Update writes hotkeys with a
 * SQLite REPLACE in one unit of work and clears the cache only after a successful save. The cache
 * is static, so every instance sees the same data.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using PeltaLin.Domain.Objects;
using System.Data.Common;
using System.Data.SQLite;
using PeltaLin.Infrastructure.Data.Sqlite;
using PeltaLin.Infrastructure.Data.SqlBuilder;
using PeltaLin.Infrastructure.Data.SqlBuilder.Insert;
using PeltaLin.Infrastructure.Data.SqlBuilder.Select;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Repositories.Implementations
{
    /// <summary>
    /// 快捷键管理
    /// </summary>
    public class HotKeyRepository : IHotKeyRepository
    {
        /// <summary>
        /// 根据ActionType获取让HotKey实例
        /// </summary>
        /// <param name="actionType"></param>
        /// <returns></returns>
        public HotKey Get(HotKeyActionType actionType)
        {
            // Looks up by the enum's integer value, which has to equal the hotkey's Id; an empty
            // cache or a missing Id gives null.
            var keys = hotKeysCacheHelper.Value;
            if (keys == null)
            {
                return null;
            }
            HotKey key;
            keys.TryGetValue((int)actionType, out key);
            if (key != null)
            {
                return key;
            }
            return null;
        }

        public void Update(HotKey[] hotKeys)
        {
            // A null or empty array does nothing and leaves the cache as it is.
            if (hotKeys == null || hotKeys.Count() == 0)
                return;
            try
            {
                // REPLACE in SQLite deletes any row that conflicts on a unique key before
                // inserting, so a hotkey already stored is overwritten rather than raising an
                // error.
                string sql = @"replace INTO hotKey (
                       uid,
                       id,
                       name,
                       keyModifier,
                       keys,
                       value,
                       isShow,
                       IndustryVersion,
                       SecondIndustryVersion,
                       alias

                   )
                   VALUES(
                       @uid,
                       @Id,
                       @Name,
                       @KeyModifier,
                       @Keys,
                       @Value,
                       @IsShow,
                       @IndustryVersion,
                       @SecondIndustryVersion,
                       @alias
                   );";
                var result = false;
                using (var unitOfWork = DBConnectionFactory.CreateUintOfWork(Databases.Local))
                {
                    foreach (var item in hotKeys)
                    {
                        unitOfWork.ExecuteCommand(sql,
                            new SQLiteParameter("@uid", item.Uid),
                            new SQLiteParameter("@Id", item.Id),
                            new SQLiteParameter("@KeyModifier", item.KeyModifier),
                            new SQLiteParameter("@Keys", item.Keys),
                            new SQLiteParameter("@Name", item.Name),
                            new SQLiteParameter("@Value", item.Value),
                            new SQLiteParameter("@IsShow", item.IsShow),
                            new SQLiteParameter("@IndustryVersion", item.IndustryVersion),
                            new SQLiteParameter("@SecondIndustryVersion", item.SecondIndustryVersion),
                            new SQLiteParameter("@alias", item.Alias)
                            );
                    }

                    result = unitOfWork.SaveChanges();
                }
                // The cache is cleared only when SaveChanges reports success; on false or on an
                // exception the cached values stay as they were.
                if (result)
                    hotKeysCacheHelper.Clear();//清除缓存
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so the caller cannot tell a failed update from
                // a successful one.
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }
        }

        /// <summary>
        /// 更新新设置的快捷键 这种情况只会发生在导入快捷键设置的时候
        /// </summary>
        /// <param name="hotKeys"></param>
        public void UpdateImportKey(IEnumerable<HotKey> hotKeys)
        {
            if (hotKeys == null) return;
            // Null is ignored; anything else is copied to an array and goes through Update, cache
            // clearing included.
            Update(hotKeys.ToArray());
        }

        /// <summary>
        /// 获取所有
        /// </summary>
        /// <param name="isClear"></param>
        /// <returns></returns>
        public List<HotKey> GetAll(bool isClear = false)
        {
            // isClear drops the cached dictionary first, so the cache has to be filled by
            // GetAllHotKey again before the list is built.
            if (isClear)
                hotKeysCacheHelper.Clear();
            Dictionary<int, HotKey> keys = hotKeysCacheHelper.Value;
            var result = new List<HotKey>();
            if (keys == null)
            {
                return result;
            }
            // The order follows the dictionary's enumeration, not any column of the table.
            foreach (var item in keys.Values)
            {
                result.Add(item);
            }
            return result;
        }

        /// <summary>
        /// 根据类型获取hotkey
        /// </summary>
        public List<HotKey> GetByType(int type)
        {
            Dictionary<int, HotKey> keys = hotKeysCacheHelper.Value;
            if (keys == null)
            {
                return new List<HotKey>();
            }
            List<HotKey> result = new List<HotKey>();
            foreach (var item in keys.Values)
            {
                // The type is compared with IsShow, so GetByType(1), for example, returns every
                // cached hotkey whose IsShow is 1.
                if (item.IsShow.Equals(type))
                    result.Add(item);
            }
            return result;
        }

        public List<HotKey> GetByTypes(List<int> types)
        {
            Dictionary<int, HotKey> keys = hotKeysCacheHelper.Value;
            var result = new List<HotKey>();
            if (keys == null)
            {
                return new List<HotKey>();
            }
            foreach (var item in keys.Values)
            {
                // Works like GetByType for several values at once; an empty types list gives an
                // empty result.
                if (types.Contains(item.IsShow))
                    result.Add(item);
            }
            return result;
        }

        /// <summary>
        /// Static, so one cache is shared by every repository instance for the life of the process.
        /// </summary>
        private static CacheHelper<Dictionary<int, HotKey>> hotKeysCacheHelper = new CacheHelper<Dictionary<int, HotKey>>(GetAllHotKey);

        private static Dictionary<int, HotKey> GetAllHotKey()
        {
            Dictionary<int, HotKey> hotKeys = null;
            // Base filter: rows whose IndustryVersion equals the client's, with a null column
            // treated as 0.
            var selectStatement = SqlStatements.Select("*").From("hotKey").Where("ifnull(IndustryVersion,0)=@industryVersion", false);

            try
            {
                using (DBThreadConnection conn = DBConnectionFactory.Create(Databases.Local))
                {
                    var parameters = new List<SQLiteParameter>();

                    // Both parameters are passed to every query; the first query simply does not
                    // use @secondIndustryVersion.
                    parameters.Add(new SQLiteParameter("@industryVersion", (int)PosClientContext.IndustryVersion));
                    parameters.Add(new SQLiteParameter("@secondIndustryVersion", (int)PosClientContext.SecondIndustryVersion));

                    SelectStatement firstSqlStatement = null;
                    SelectStatement secondSqlStatement = null;

                    // Each query is built on its own clone of the base statement, so the two
                    // SecondIndustryVersion conditions are kept on separate statements.
                    if (PosClientContext.SecondIndustryVersion == SecondIndustryVersion.Normal)
                    {
                        firstSqlStatement = selectStatement.Clone().Where("ifnull(SecondIndustryVersion, 0) = 0", false);
                    }
                    else
                    {
                        firstSqlStatement = (SelectStatement)selectStatement.Clone().Where("ifnull(SecondIndustryVersion, 0) = 0", false);

                        secondSqlStatement = (SelectStatement)selectStatement.Clone().Where("ifnull(SecondIndustryVersion, 0) = @secondIndustryVersion", false);
                    }

                    var firstDataTable = conn.GetDataTable(firstSqlStatement, parameters.ToArray());

                    var firstResult = firstDataTable.ToObjects(row => Create(row), true).ToList();

                    hotKeys = new Dictionary<int, HotKey>();
                    foreach (var key in firstResult)
                    {
                        // Assigning by Id means that within one query the last row read for an Id
                        // wins.
                        hotKeys[key.Id] = key;
                    }

                    if (secondSqlStatement != null)
                    {
                        var secondDataTable = conn.GetDataTable(secondSqlStatement, parameters.ToArray());

                        var secondResult = secondDataTable.ToObjects(row => Create(row), true).ToList();

                        foreach (var key in secondResult)
                        {
                            // Rows for the client's secondary version replace generic ones with
                            // the same Id. For example, if Id 12 exists once with
                            // SecondIndustryVersion 0 and once with the client's version, the
                            // latter is kept.
                            hotKeys[key.Id] = key;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                // Unlike Update, a load failure is rethrown after logging, so it surfaces through
                // whatever read triggered the load.
                throw;
            }
            return hotKeys;
        }

        /// <summary>
        /// Maps one hotKey row; IndustryVersion and SecondIndustryVersion are read as nullable
        /// values, so null columns stay null.
        /// </summary>
        private static HotKey Create(DataRow row)
        {
            return new HotKey()
            {
                Id = row.GetValue<int>("id"),
                Name = row.GetValue<string>("name"),
                KeyModifier = row.GetValue<KeyModifiers>("keyModifier"),
                IndustryVersion = row.GetNullableValue<IndustryVersion>("IndustryVersion"),
                SecondIndustryVersion = row.GetNullableValue<SecondIndustryVersion>("SecondIndustryVersion"),
                Keys = row.GetValue<int>("keys"),
                Value = row.GetValue<string>("value"),
                IsShow = row.GetValue<int>("IsShow"),
                Alias = row.GetValue<string>("alias")
            };
        }
    }
}
