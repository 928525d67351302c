/*
 * Stores WebPrinterSetting objects in the SQLite PrinterSetting table, with name serving as the
 * lookup key for saving, fetching and deleting. SaveByName looks up an existing row by name and
 * either updates it under that row's id or inserts a new row and writes the new id back onto the
 * setting. Insert and Update build their SQL text through FormatSql, with enums stored as ints.
 */
using PeltaLin.Comm;
using PeltaLin.Comm.Sqlite;
using PeltaLin.Domain.Objects;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.Domain.Repositories.Implementations
{
    class PrinterSettingRepository : IPrinterSettingRepository
    {
        public long Insert(PeltaLin.Domain.Objects.WebPrinterSetting setting)
        {
            long id;
            // SQLite's last_insert_rowid reports the latest insert on the connection it runs on,
            // so it is read straight after the insert and inside the same UseCache block.
            using (SqliteHelper.UseCache())
            {
                string sql = SqliteHelper.FormatSql("insert into PrinterSetting(name,ticketType,printerType,printerSize,content,remark)" +
                    "values('{0}',{1},{2},{3},'{4}','{5}')",
                    setting.name, (int)setting.ticketType, (int)setting.printerType, (int)setting.printerSize, setting.content, setting.remark);
                SqliteHelper.ExecuteNonQuery(sql);
                var idObj = SqliteHelper.QueryScalar("SELECT last_insert_rowid()");
                id = SysUtils.ToInt64(idObj);
            }
            return id;
        }

        public bool Update(WebPrinterSetting setting)
        {
            // Matches on id, so a setting whose id is 0 or not stored updates nothing and returns
            // false.
            string sql = SqliteHelper.FormatSql("update PrinterSetting set name='{0}',ticketType={1},printerType={2},printerSize={3},content='{4}',remark='{5}' where id={6}",
                   setting.name, (int)setting.ticketType, (int)setting.printerType, (int)setting.printerSize, setting.content, setting.remark, setting.id);
            int result = SqliteHelper.ExecuteNonQuery(sql);
            return result > 0;
        }

        public void SaveByName(WebPrinterSetting setting)
        {
            using (SqliteHelper.UseCache())
            {
                // The lookup and the write share one UseCache block; both branches overwrite
                // setting.id, so any id the caller set is replaced.
                var oldObj = GetPrinterByName(setting.name);
                if (oldObj != null)
                {
                    setting.id = oldObj.id;
                    Update(setting);
                }
                else
                {
                    setting.id = Insert(setting);
                }
            }
        }

        public bool DeleteByName(string name)
        {
            using (SqliteHelper.UseCache())
            {
                // Removes every row with this name; returns true when at least one was removed.
                string sql = SqliteHelper.FormatSql("delete from PrinterSetting where name='{0}'", name);
                int result = SqliteHelper.ExecuteNonQuery(sql);
                return result > 0;
            }
        }

        public List<WebPrinterSetting> QueryList()
        {
            string sql = "select * from PrinterSetting";
            List<WebPrinterSetting> list = SqliteHelper.QueryList<WebPrinterSetting>(sql);

            return list;
        }

        public WebPrinterSetting GetPrinterByName(string printerName)
        {
            string sql = SqliteHelper.FormatSql("select * from PrinterSetting where name='{0}'", printerName);
            var item = SqliteHelper.QuerySingle<WebPrinterSetting>(sql);
            return item;
        }
    }
}
