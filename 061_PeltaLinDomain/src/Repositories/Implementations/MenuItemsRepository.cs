/*
 * Reads and writes menu item configuration rows in the SQLite database chosen by
 * Databases.PeltalinClientPublicData, keyed by industry version and second industry version. The
 * read filters enabled rows by menu mode. It prefers rows for the given second industry version
 * and falls back to rows that have none. Writes come in two forms: a single-row REPLACE inside a
 * caller's unit of work, and a batch save that opens its own transaction, clears the current
 * shortcut flags, then updates or inserts each item. A separate read returns ordered menu ids from
 * the shortcut setting table, for the catering industry only.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Sqlite;
using PeltaLin.Infrastructure.Data.SqlBuilder;
using PeltaLin.Infrastructure.Data.SqlBuilder.Select;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.Persistence;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq;

namespace PeltaLin.Domain.Repositories.Implementations
{
    /// <summary>
    /// Holds no fields; each method either opens its own connection or uses the unit of work passed
    /// in, so calls need no set order.
    /// </summary>
    public class MenuItemsRepository : IMenuItemsRepository
    {
        /// <summary>
        /// Returns the enabled items for an industry version, narrowed by mode. When
        /// secondIndustryVersion is non-zero and has matching rows, only those rows are returned.
        /// Otherwise the rows with no second version come back. Example: second version 3 with no
        /// rows for 3 yields the common rows instead.
        /// </summary>
        public IEnumerable<MenuItemConfig> GetIndustryVersionMenuItems(IndustryVersion industryVersion, Objects.SecondIndustryVersion secondIndustryVersion, MenuMode mode)
        {
            // Starts as an empty list so that a caught exception still returns an empty sequence,
            // not null.
            IEnumerable<MenuItemConfig> config = new List<MenuItemConfig>();
            try
            {
                // The {0} slot receives the mode condition. Null, empty string and 0 are all
                // treated here as "no second version".
                string sqlCommon = "Select * from MenuItemConfig where IndustryVersion=@industryVersion and (SecondIndustryVersion is null or SecondIndustryVersion ='' or SecondIndustryVersion=0) and Enable=1{0}";
                string sqlWithSecondIndustryVersion = "Select * from MenuItemConfig where IndustryVersion=@industryVersion and SecondIndustryVersion=@secondIndustryVersion and Enable=1{0}";
                var condition = "";
                // Any mode other than these three leaves the condition empty, so every enabled row
                // of the version matches.
                if (mode == MenuMode.ShortcutMenu)
                    condition = " and InShortcutMenu=1";
                else if (mode == MenuMode.ShortcutMenuEdit)
                    condition = " and EnableShowInShortcutMenu=1";
                else if (mode == MenuMode.MainMenu)
                    condition = " and EnableShowInMainMenu=1";

                // Only the fixed column tests chosen above are formatted in; the industry values
                // still travel as SQL parameters.
                sqlCommon = string.Format(sqlCommon, condition);
                sqlWithSecondIndustryVersion = string.Format(sqlWithSecondIndustryVersion, condition);

                DataTable dataTable = null;
                DataTable dataTable1 = null;
                using (DBThreadConnection connection = DBConnectionFactory.Create(Objects.Databases.PeltalinClientPublicData))
                {
                    // A zero second version skips the specific query, leaving dataTable1 null so
                    // the fallback below runs.
                    if ((int)secondIndustryVersion != 0)
                    {
                        dataTable1 = connection.GetDataTable(sqlWithSecondIndustryVersion,
                        new SQLiteParameter("@industryVersion", (int)industryVersion),
                        new SQLiteParameter("@secondIndustryVersion", (int)secondIndustryVersion));
                    }

                    // An empty specific result is disposed and set to null, so the null-coalescing
                    // step at the conversion picks the common table.
                    if (dataTable1 == null || dataTable1.Rows.Count == 0)
                    {
                        dataTable1?.Dispose();
                        dataTable1 = null;
                        // The @secondIndustryVersion parameter is passed but not referenced by
                        // sqlCommon.
                        dataTable = connection.GetDataTable(sqlCommon,
                        new SQLiteParameter("@industryVersion", (int)industryVersion),
                        new SQLiteParameter("@secondIndustryVersion", (int)secondIndustryVersion)
                        );
                    }
                }

                // dataTable1 is used when it kept rows; otherwise the common table is converted.
                // Each row is mapped through MenuItemConfig.Create.
                config = dataTable1?.ToObjects(row => MenuItemConfig.Create(row)) ?? dataTable.ToObjects(row => MenuItemConfig.Create(row));
            }
            catch (Exception e)
            {
                // The exception text is logged and swallowed, so callers receive the empty list
                // rather than an error.
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync(e.ToString());
            }
            return config;
        }

        /// <summary>
        /// 保存单条数据
        /// </summary>
        /// <param name="unitOfWork"></param>
        /// <param name="config"></param>
        public void SaveShortcutMenuItem(ISqliteUnitOfWork unitOfWork, MenuItemConfig config)
        {
            // REPLACE INTO removes any row that clashes on a uniqueness constraint and inserts
            // this one, so the call both creates and overwrites. It runs through the caller's unit
            // of work, which leaves committing to the caller.
            string sql = @"Replace INTO MenuItemConfig (
                               MenuButtonId,
                               HotKeyId,
                               InShortcutMenu,
                               EnableShowInShortcutMenu,
                               ShortcutMenuSortNumber,
                               SortNumber,
                               Enable,
                               IndustryVersion,
                               SecondIndustryVersion,
                               ImageKeyForShortcutMenu,
                               Caption,
                               ImageKeyForMainMenu,
                               Id, 
                               EnableShowInMainMenu,
IsEdited,
MenuCategory
                           )
                           VALUES (
                               @MenuButtonId,
                               @HotKeyId,
                               @InShortcutMenu,
                               @EnableShowInShortcutMenu,
                               @ShortcutMenuSortNumber,
                               @SortNumber,
                               @Enable,
                               @IndustryVersion,
                               @SecondIndustryVersion,
                               @ImageKeyForShortcutMenu,
                               @Caption,
                               @ImageKeyForMainMenu,
                               @Id,
                               @EnableShowInMainMenu,
@IsEdited,
@MenuCategory
                           );
";
            // HotKeyId, IndustryVersion and SecondIndustryVersion are passed as they are here,
            // whereas the batch save casts them to int.
            unitOfWork.ExecuteCommand(sql
                , new SQLiteParameter("@MenuButtonId", (int)config.MenuButtonId)
                , new SQLiteParameter("@HotKeyId", config.HotKeyId)
                , new SQLiteParameter("@InShortcutMenu", config.InShortcutMenu)
                , new SQLiteParameter("@EnableShowInShortcutMenu", config.EnableShowInShortcutMenu)
                , new SQLiteParameter("@ShortcutMenuSortNumber", config.ShortcutMenuSortNumber)
                , new SQLiteParameter("@SortNumber", config.SortNumber)
                , new SQLiteParameter("@Enable", config.Enable)
                , new SQLiteParameter("@IndustryVersion", config.IndustryVersion)
                , new SQLiteParameter("@SecondIndustryVersion", config.SecondIndustryVersion)
                , new SQLiteParameter("@ImageKeyForShortcutMenu", config.ImageKeyForShortcutMenu)
                , new SQLiteParameter("@Caption", config.Caption)
                , new SQLiteParameter("@ImageKeyForMainMenu", config.ImageKeyForMainMenu)
                , new SQLiteParameter("@Id", config.Id)
                , new SQLiteParameter("@EnableShowInMainMenu", config.EnableShowInMainMenu)
                , new SQLiteParameter("@IsEdited", config.IsEdited)
                , new SQLiteParameter("@MenuCategory", config.MenuCategory)
                );

        }

        /// <summary>
        /// 保存快捷菜单修改
        /// </summary>
        /// <param name="config"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public bool SaveShortcutMenuItem(IEnumerable<MenuItemConfig> config, out string msg, int? industryVersion = null, int? secondIndustryVersion = null)
        {
            // Opens its own connection and transaction, so every statement below commits or rolls
            // back as one.
            using (DBThreadConnection connection = DBThreadConnection.GetThreadConnection(Objects.Databases.PeltalinClientPublicData, 1000))
            using (var transaction = connection.BeginTransaction())
            {
                try
                {
                    // Clears InShortcutMenu on all current shortcut rows of the target versions
                    // and marks them edited; the row with MenuButtonId 22 is left as it is. Null
                    // arguments fall back to PosClientContext, so a call with industryVersion null
                    // works on PosClientContext.IndustryVersion. ifnull turns a NULL second
                    // version into 0 so it matches like an explicit 0.
                    transaction.ExecuteNonQuery("update MenuItemConfig set InShortcutMenu=0,IsEdited=1 where InShortcutMenu=1 and IndustryVersion=@IndustryVersion and ifnull(SecondIndustryVersion,0)=@SecondIndustryVersion and MenuButtonId!=22"
                        , new SQLiteParameter("@IndustryVersion", (int?)industryVersion ?? (int)PosClientContext.IndustryVersion), new SQLiteParameter("@SecondIndustryVersion", (int?)secondIndustryVersion ?? (int)PosClientContext.SecondIndustryVersion));
                    // Each item is matched by button id and by its own industry versions, not by
                    // the method arguments used in the clearing step.
                    var updateSql = "update MenuItemConfig set ShortcutMenuSortNumber=@ShortcutMenuSortNumber,InShortcutMenu=@InShortcutMenu,IsEdited=1 where MenuButtonId=@MenuButtonId and IndustryVersion=@IndustryVersion and ifnull(SecondIndustryVersion,0)=@SecondIndustryVersion";
                    // Used only when no row matched. Unlike the single-row save this is a plain
                    // INSERT, so a uniqueness clash throws and the whole batch rolls back.
                    var sql = @"Insert INTO MenuItemConfig (
                               MenuButtonId,
                               HotKeyId,
                               InShortcutMenu,
                               EnableShowInShortcutMenu,
                               ShortcutMenuSortNumber,
                               SortNumber,
                               Enable,
                               IndustryVersion,
                               SecondIndustryVersion,
                               ImageKeyForShortcutMenu,
                               Caption,
                               ImageKeyForMainMenu,
                               Id, 
                               EnableShowInMainMenu,
IsEdited,
MenuCategory
                           )
                           VALUES (
                               @MenuButtonId,
                               @HotKeyId,
                               @InShortcutMenu,
                               @EnableShowInShortcutMenu,
                               @ShortcutMenuSortNumber,
                               @SortNumber,
                               @Enable,
                               @IndustryVersion,
                               @SecondIndustryVersion,
                               @ImageKeyForShortcutMenu,
                               @Caption,
                               @ImageKeyForMainMenu,
                               @Id,
                               @EnableShowInMainMenu,
@IsEdited,
@MenuCategory
                           );
";
                    // Items not passed in stay off the shortcut menu after the clearing step; an
                    // empty collection therefore removes every shortcut except button 22 for those
                    // versions.
                    foreach (var configdata in config)
                    {
                        var update = transaction.ExecuteNonQuery(updateSql, new SQLiteParameter("@ShortcutMenuSortNumber", configdata.ShortcutMenuSortNumber)
                            , new SQLiteParameter("@InShortcutMenu", configdata.InShortcutMenu), new SQLiteParameter("@MenuButtonId", (int)configdata.MenuButtonId)
                            , new SQLiteParameter("@IndustryVersion", (int)configdata.IndustryVersion), new SQLiteParameter("@SecondIndustryVersion", (int)configdata.SecondIndustryVersion)
                            ) > 0;
                        // Zero affected rows means no row exists yet for this button and version
                        // pair.
                        if (!update)
                        {
                            transaction.ExecuteNonQuery(sql
                , new SQLiteParameter("@MenuButtonId", (int)configdata.MenuButtonId)
                , new SQLiteParameter("@HotKeyId", (int)configdata.HotKeyId)
                , new SQLiteParameter("@InShortcutMenu", configdata.InShortcutMenu)
                , new SQLiteParameter("@EnableShowInShortcutMenu", configdata.EnableShowInShortcutMenu)
                , new SQLiteParameter("@ShortcutMenuSortNumber", configdata.ShortcutMenuSortNumber)
                , new SQLiteParameter("@SortNumber", configdata.SortNumber)
                , new SQLiteParameter("@Enable", configdata.Enable)
                , new SQLiteParameter("@IndustryVersion", (int)configdata.IndustryVersion)
                , new SQLiteParameter("@SecondIndustryVersion", (int)configdata.SecondIndustryVersion)
                , new SQLiteParameter("@ImageKeyForShortcutMenu", configdata.ImageKeyForShortcutMenu)
                , new SQLiteParameter("@Caption", configdata.Caption)
                , new SQLiteParameter("@ImageKeyForMainMenu", configdata.ImageKeyForMainMenu)
                , new SQLiteParameter("@Id", configdata.Id)
                , new SQLiteParameter("@EnableShowInMainMenu", configdata.EnableShowInMainMenu)
                , new SQLiteParameter("@IsEdited", configdata.IsEdited)
                , new SQLiteParameter("@MenuCategory", configdata.MenuCategory)
                );
                        }

                    }
                    // Commit happens only after every item has been written; an empty msg tells
                    // the caller the save succeeded.
                    transaction.Commit();
                    msg = string.Empty;
                    return true;
                }
                catch (Exception e)
                {
                    // Rollback also undoes the clearing step, so the previous shortcut set
                    // survives a failed save. The caller gets a fixed message, and the exception
                    // itself goes only to the log.
                    transaction.Rollback();
                    PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("快捷菜单保存变更失败!", e);
                    msg = "快捷菜单保存变更失败！";
                    return false;
                }
            }
        }

        /// <summary>
        /// 获取客户端快捷菜单配置
        /// </summary>
        /// <param name="industryVersion"></param>
        /// <param name="secondIndustryVersion"></param>
        /// <returns></returns>
        public MenuIds[] GetClientMenuShortSetting(IndustryVersion industryVersion, SecondIndustryVersion secondIndustryVersion)
        {
            // Only the catering industry reads the setting table; every other industry gets an
            // empty array without touching the database. secondIndustryVersion is not used.
            if (industryVersion != IndustryVersion.Catering)
                return new MenuIds[] { };
            // Selects only the menuId column of clientMenuShortCutSetting, ordered by sortNumber,
            // so the array order follows that column.
            var sql = SqlStatements.Select("menuId").From("clientMenuShortCutSetting").OrderBy("sortNumber", true);
            try
            {
                DataTable dataTable;
                using (var connection = DBConnectionFactory.Create(Objects.Databases.PeltalinClientPublicData))
                {
                    dataTable = connection.GetDataTable(sql);
                }
                // MenuIds.None is given as the default to GetValue for each row. A null table
                // makes this return null rather than an empty array.
                return dataTable?.ToObjects(row => row.GetValue<MenuIds>("menuId", MenuIds.None)).ToArray();

            }
            catch (Exception ex)
            {
                // The error is logged and swallowed; control falls through to the empty array
                // below.
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("获取快捷菜单配置表出错：" + ex.ToString());
            }
            return new MenuIds[] { };
        }

    }
}
