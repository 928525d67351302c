/*
 * Reads and saves bar item settings (key, isDisplay, sortNum) in the shoppingcartBarItemConfig
 * table of the local database. The lookup methods select rows by key and map them with
 * ShoppingcartBarItemConfig.Create. SaveItems writes a whole set of items inside one transaction.
 * None of the methods catch exceptions, so database errors reach the caller.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Extensions;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public class ShoppingcartBarItemConfigRepositoy : IShoppingcartBarItemConfigRepositoy
    {
        /// <summary>
        /// 获取所有
        /// </summary>
        public List<ShoppingcartBarItemConfig> GetAll()
        {
            using (var conn = DBConnectionFactory.Create(Databases.Local))
            {
                string sql = "select * from shoppingcartBarItemConfig";

                var dt = conn.GetDataTable(sql);
                return dt.ToObjects(o => ShoppingcartBarItemConfig.Create(o));
            }
        }

        /// <summary>
        /// 检查BarItem是否需要显示
        /// </summary>
        public bool CheckBarItemDisplay(int shoppingcartEditorBarItemId)
        {
            using (var conn = DBConnectionFactory.Create(Databases.Local))
            {
                string sql = "select * from shoppingcartBarItemConfig where key = @key";

                var dt = conn.GetDataTable(sql, new SQLiteParameter("@key", shoppingcartEditorBarItemId));
                var items = dt.ToObjects(o => ShoppingcartBarItemConfig.Create(o));
                // The null-conditional chain turns a key with no row into null, which is not equal
                // to 1, so the item counts as not displayed. Only an IsDisplay value of exactly 1
                // returns true.
                return items?.FirstOrDefault()?.IsDisplay == 1;
            }
        }
        public ShoppingcartBarItemConfig Get(int shoppingcartEditorBarItemId)
        {
            using (var conn = DBConnectionFactory.Create(Databases.Local))
            {
                string sql = "select * from shoppingcartBarItemConfig where key = @key";

                var dt = conn.GetDataTable(sql, new SQLiteParameter("@key", shoppingcartEditorBarItemId));
                var items = dt.ToObjects(o => ShoppingcartBarItemConfig.Create(o));

                // Returns null when no row has this key.
                return items?.FirstOrDefault();  
            }
        }
        /// <summary>
        /// 保存
        /// </summary>
        public void SaveItems(IEnumerable<ShoppingcartBarItemConfig> items)
        {
            using (var conn = DBConnectionFactory.Create(Databases.Local))
            using (var trans = conn.BeginTransaction())
            {
                // SQLite REPLACE INTO deletes any existing row that conflicts on a unique or
                // primary key, then inserts the new one.
                var sql = "replace into shoppingcartBarItemConfig(`key`,`isDisplay`,`sortNum`) values(@key,@isDisplay,@sortNum);";

                foreach (var item in items)
                {
                    trans.ExecuteNonQuery(sql, new SQLiteParameter("@key", item.Key), new SQLiteParameter("@isDisplay", item.IsDisplay), new SQLiteParameter("@sortNum", item.SortNum));
                }

                // Commit runs only after every item has been written. If one write throws, Commit
                // is skipped and the transaction is disposed uncommitted, so none of the batch is
                // kept.
                trans.Commit();
            }
        }
    }
}
