/*
 * Adds a manual RFID binding menu entry (button 72) to the SQLite MenuItemConfig table for each
 * industry combination that lacks one, all inside one transaction. The public method reads the
 * current highest Id once, then calls the private helper for IndustryVersion 0 and 2 and for each
 * nonzero SecondIndustryVersion found under them. The helper shares that Id counter by ref, so new
 * rows get consecutive Ids. Failures are logged rather than thrown, and the number of rows
 * inserted is returned.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Persistence;

namespace PeltaLin.Domain.Objects
{
    public static class RFIDManualBindMenuConfigInitializer
    {
        public static int EnsureForCurrentDb()
        {
            int inserted = 0;
            try
            {
                using (DBThreadConnection conn = DBConnectionFactory.Create(Databases.SQLiteDatabase))
                using (TransactionWrapper tran = conn.BeginTransaction())
                {
                    // An empty table yields 0, so the first new row gets Id 1; with a max of 40
                    // and two inserts, the new Ids are 41 and 42.
                    long maxId = Convert.ToInt64(tran.ExecuteScalar("select ifnull(max(Id),0) from MenuItemConfig")); 

                    // A null second version matches rows whose SecondIndustryVersion is null or 0,
                    // because the existence check applies ifnull on both sides.
                    inserted += EnsureMenuConfig(tran, ref maxId, 0, null);
                    inserted += EnsureMenuConfig(tran, ref maxId, 2, null);

                    // Empty strings and nulls are cast to 0 and then excluded, so only real second
                    // versions get rows beyond the two base ones; distinct keeps each pair to one
                    // call.
                    DataTable industries = tran.GetDataTable(@"
select distinct IndustryVersion,
       cast(ifnull(nullif(SecondIndustryVersion,''),0) as integer) as SecondIndustryVersion
from MenuItemConfig
where IndustryVersion in (0,2)
  and cast(ifnull(nullif(SecondIndustryVersion,''),0) as integer) <> 0");
                    if (industries != null)
                    {
                        foreach (DataRow row in industries.Rows)
                        {
                            int industryVersion = Convert.ToInt32(row["IndustryVersion"]);
                            int secondIndustryVersion = Convert.ToInt32(row["SecondIndustryVersion"]);
                            inserted += EnsureMenuConfig(tran, ref maxId, industryVersion, secondIndustryVersion);
                        }
                    }

                    // The inserts take effect only at this commit.
                    tran.Commit();
                }
            }
            catch (Exception ex)
            {
                // The exception is not rethrown, so the caller gets the running count.
                LoggerFactory.GetLogger().ErrorAsync("补齐 RFID 手动绑定菜单配置失败：" + ex);
            }

            return inserted;
        }

        /// <summary>
        /// Returns 1 after inserting a row, or 0 when one already exists; maxId advances only when
        /// a row is inserted.
        /// </summary>
        private static int EnsureMenuConfig(TransactionWrapper tran, ref long maxId, int industryVersion, int? secondIndustryVersion)
        {
            object exists = tran.ExecuteScalar(@"select 1 from MenuItemConfig where MenuButtonId=72 and IndustryVersion=@IndustryVersion and ifnull(SecondIndustryVersion,0)=ifnull(@SecondIndustryVersion,0) limit 1",
                new SQLiteParameter("@IndustryVersion", industryVersion),
                new SQLiteParameter("@SecondIndustryVersion", secondIndustryVersion));
            string existsText = exists == null ? string.Empty : exists.ToString();
            // The scalar is compared as text, so any numeric type the provider returns for the
            // literal 1 still matches.
            if (existsText == "1")
            {
                return 0;
            }

            maxId += 1;
            tran.ExecuteNonQuery(@"
insert into MenuItemConfig (
    Id, MenuButtonId, HotKeyId, InShortcutMenu, EnableShowInShortcutMenu, ShortcutMenuSortNumber, SortNumber,
    Enable, IndustryVersion, SecondIndustryVersion, ImageKeyForShortcutMenu, Caption, ImageKeyForMainMenu,
    EnableShowInMainMenu, IsEdited, MenuCategory
) values (
    @Id, 72, 0, 0, 1, 72, 72,
    1, @IndustryVersion, @SecondIndustryVersion, 'Images.Menu.RFIDlinking.png', 'RFID手动绑定',
    'Images.Menu.Main.m_uhfRFIDManualBind.png', 1, null, null
)",
                new SQLiteParameter("@Id", maxId),
                new SQLiteParameter("@IndustryVersion", industryVersion),
                new SQLiteParameter("@SecondIndustryVersion", secondIndustryVersion));
            return 1;
        }
    }
}
