/*
 * Copies data from an old encrypted SQLite database file into a new one during an upgrade.
 * RelocationData opens both files with the same password and lists the tables that exist in the
 * new file. Inside one transaction on the new connection, it hands those tables to the Pos or Sync
 * routine chosen by the Databases value. Each routine registers per-table queries on a
 * MigrationTool bound to the old connection and that transaction, then registers every remaining
 * new-file table by name, and finally calls Migrate. A false result or an exception rolls the
 * transaction back, and the method returns true only after a commit.
 */
using Newtonsoft.Json;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data.Sqlite;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 数据库迁移
    /// </summary>
    internal class DataMigration
    {
        /// <summary>
        /// Only stores the settings that RelocationData later uses; no file is opened or checked
        /// here.
        /// </summary>
        public DataMigration(Databases db, string newDbFile, string oldDbFile, string dbPassword)
        {
            this.Database = db;
            NewDbFile = newDbFile;
            OldDbFile = oldDbFile;
            DbPassword = dbPassword;
        }
        private Databases Database { get; set; }
        private string NewDbFile { get; set; }
        private string OldDbFile { get; set; }
        private string DbPassword { get; set; }
        /// <summary>
        /// Returns true only when the commit is reached. Errors are logged rather than thrown, and
        /// tableErrors is passed on only for the Pos databases.
        /// </summary>
        internal bool RelocationData(Dictionary<string, string> tableErrors = null)
        {
            bool result = false;
            try
            {
                using (var oldConnection = PeltaLin.SqliteConnectionFactory.Create(OldDbFile, DbPassword))
                using (var newConnection = PeltaLin.SqliteConnectionFactory.Create(NewDbFile, DbPassword))
                {
                    // Table names come from the new file's sqlite_master, so the catch-all loops
                    // below work from the new schema's tables, not from tables that exist only in
                    // the old file.
                    List<string> tables = newConnection.GetDataTable("select name from sqlite_master where type ='table'").ToObjects(row => row.GetValue<string>("name"));
                    // Every registration runs against this one transaction, so Rollback undoes the
                    // writes made through it all together.
                    using (var transaction = newConnection.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        try
                        {
                            // A Databases value other than these four migrates nothing, yet still
                            // commits and returns true.
                            switch (Database)
                            {
                                case Databases.Pos:
                                case Databases.Pos_Label:
                                    if (!PosDBDataMigration(oldConnection, transaction, tables, tableErrors))
                                    {
                                        transaction.Rollback();
                                        return false;
                                    }
                                    break;
                                case Databases.Sync:
                                case Databases.Sync_Label:
                                    if (!SyncDBDataMigration(oldConnection, transaction, tables))
                                    {
                                        transaction.Rollback();
                                        return false;
                                    }
                                    break;
                            }
                            transaction.Commit();
                            result = true;
                        }
                        catch (Exception ex)
                        {
                            // Exceptions raised during migration are rolled back here and leave
                            // result false. The outer catch handles failures outside this block,
                            // such as opening a connection or reading sqlite_master.
                            transaction.Rollback();
                            LoggerFactory.GetLogger().ErrorAsync("升级在迁移数据时出错：" + ex.ToString());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("升级在迁移数据时出错：" + ex.ToString());
            }
            finally
            {
                // This runs on every exit path, including the early returns after a rollback,
                // after both connections have been disposed.
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
            return result;
        }
        private bool SyncDBDataMigration(SQLiteConnection sourceConnection, SQLiteTransaction trans, List<string> targetTables)
        {
            MigrationTool tool = new MigrationTool(sourceConnection, trans);

            // The cutoff is today plus three months, formatted as yyyy-MM-dd. It is compared as
            // text with createDate, and likewise with insertDate on the next line.
            tool.MigrationTableDatas("SyncRecords", "select * from syncRecords where createDate <'" + DateTime.Now.AddMonths(3).ToString("yyyy-MM-dd") + "'");
            tool.MigrationTableDatas("NotifyRecords", "select * from NotifyRecords where insertDate <'" + DateTime.Now.AddMonths(3).ToString("yyyy-MM-dd") + "'");

            foreach (var tableName in targetTables)
            {
                // A table that already has its own query above is skipped, so it is not registered
                // a second time as a plain copy.
                if (tool.ContainsTargetTableHandler(tableName))
                    continue;

                tool.MigrationTableDatas(tableName);
            }
            // The flag returned here decides between commit and rollback in RelocationData.
            return tool.Migrate();
        }
        /// <summary>
        /// 获取扫码后的订单失效时间
        /// </summary>
        /// <returns></returns>
        private int GetTicketTimeout(SQLiteConnection sourceConnection)
        {
            // The user setting is read first. If it is empty or missing, systemSetting
            // TicketTimeOut is used instead, and "10" when that is null too.
            var table = sourceConnection.GetDataTable("select configValue from userConfig where configTypeNumber=1337");
            int time = 10;
            var timeOut = table.FirstOrDefault(p => p.GetValue<string>("configValue"));
            if (string.IsNullOrEmpty(timeOut))
            {
                table = sourceConnection.GetDataTable("select Value from systemSetting where id='TicketTimeOut'");
                timeOut = table.FirstOrDefault(p => p.GetValue<string>("Value")) ?? "10";
            }
            // A value that fails to parse gives 0, because TryParse overwrites time. The result is
            // the day count used by the ticket filters.
            int.TryParse(timeOut, out time);
            return time;
        }
        private bool PosDBDataMigration(SQLiteConnection sourceConnection, SQLiteTransaction trans, List<string> targetTables, Dictionary<string, string> tableErrors = null)
        {
            MigrationTool tool = new MigrationTool(sourceConnection, trans);
            int timeout = GetTicketTimeout(sourceConnection);
            //迁移操作模式数据
            tool.MigrationTableDatas(new Database.HotkeyMigrationHandler());
            tool.MigrationTableDatas(new MenuItemConfigMigrationHandler());
            tool.MigrationTableDatas(new ProductMigrationHandler());
            tool.MigrationTableDatas(new Database.SystemSettingMigrationHandler());
            //根据uid 重复时，判断产品属性绑定选择数据无uid 导致所有属性都会绑定成功，仅初始化时第一次属性做了绑定
            tool.MigrationTableDatas("productAttributeMapping", "SELECT * FROM productAttributeMapping GROUP BY productAttributeUid, productUid");

            // datetime('now','start of day','-N day') is midnight UTC N days back. With a timeout
            // of 10, tickets newer than that are kept, plus any ticket whose sentState is not 0,
            // whatever its age. Test mode copies every row.
            string sql = $"SELECT * FROM ticket WHERE datetime>datetime('now', 'start of day', '-{timeout} day') or sentState!=0";
            if (PosClientContext.UseTestMode)
                sql = "SELECT * FROM ticket";
            tool.MigrationTableDatas("ticket", sql);

            // An item is kept either by its own date or because its ticket passes the rule above,
            // so an older kept ticket keeps its items.
            sql = $"SELECT * FROM ticketItem WHERE datetime>datetime('now', 'start of day', '-{timeout} day') or ticketUid in (SELECT uid FROM ticket WHERE datetime>datetime('now', 'start of day', '-{timeout} day') or sentState!=0)";
            if (PosClientContext.UseTestMode)
                sql = "SELECT * FROM ticketItem";
            tool.MigrationTableDatas("ticketItem", sql);

            // Payments follow the ticket query, so an older ticket kept because of its sentState
            // keeps its payments.
            sql = $"SELECT p.* FROM ticketPayment p INNER JOIN ticket t ON p.ticketuid = t.uid WHERE t.[datetime]>datetime('now', 'start of day','-{timeout} day') or t.sentState!=0";
            if (PosClientContext.UseTestMode)
                sql = "SELECT p.* FROM ticketPayment p ";
            tool.MigrationTableDatas("ticketPayment", sql);

            // 退货日志:默认保留10天
            sql = "SELECT * FROM reverseLog WHERE reverseTime>datetime('now', 'start of day', '-10 day')";
            if (PosClientContext.UseTestMode)
                sql = "SELECT * FROM reverseLog";
            tool.MigrationTableDatas("reverseLog", sql);

            // GROUP BY keeps one row per productUid, and SQLite fills the other columns from one
            // row of each group.
            tool.MigrationTableDatas("CustomerPointExchangeProduct", "SELECT * FROM CustomerPointExchangeProduct GROUP BY productUid");
            //需要迁移旧数据的表
            tool.MigrationTableDatas("userPrinter", "userPrinterSetting", SqliteMigrationMode.SourceTableOnly);
            tool.MigrationTableDatas("userPrinter", "userPrinterEx", SqliteMigrationMode.SourceTableOnly);
            // Grouping by configtypenumber keeps a single row for each config type.
            tool.MigrationTableDatas("userConfig", "select * from userconfig Group by configtypenumber");
            // The same one-row-per-key reduction applies here by uid, and on the next query by id.
            tool.MigrationTableDatas("promotionProductSelectionRuleItem", "select * from promotionProductSelectionRuleItem Group by uid");

            tool.MigrationTableDatas("SocketOrderPayinfos", "select * from SocketOrderPayinfos Group by id");
            tool.MigrationTableDatas("userLabelPrinter", "userLabelPrinterSetting", SqliteMigrationMode.SourceTableOnly);
            tool.MigrationTableDatas("userLabelPrinter", "userLabelPrinterEx", SqliteMigrationMode.SourceTableOnly);
            // 同步日志表:默认拉取10天内的数据
            sql = "SELECT * FROM sync WHERE datetime > datetime('now', 'start of day', '-10 day') ";
            if (PosClientContext.UseTestMode)
                sql = "SELECT * FROM sync";
            tool.MigrationTableDatas("sync", sql);
            // 订单操作记录:默认拉取收银端的操作订单记录30天前的数据
            sql = "SELECT * FROM OrderOperateHistory WHERE createDateTime > datetime('now', 'start of day', '-30 day') ";
            // This query has no test-mode override, so the 30-day filter applies in test mode too.
            tool.MigrationTableDatas("OrderOperateHistory", sql);
            // 打印记录:获取两天内的打印
            tool.MigrationTableDatas("PrintHistory", "select * from PrintHistory where AddQueueTime> datetime('now', 'start of day', '-2 day') ");
            // AI识别图片的产品映射列表，只要跟产品表绑定上就需要。
            tool.MigrationTableDatas("AIProductMapping", "select a.* from AIProductMapping a left join product b on a.clickResult=b.barcode where b.name is not null and b.enable!=-1");
            tool.MigrationTableDatas("clientPrinter", "clientPrinterSetting", SqliteMigrationMode.SourceTableOnly);
            tool.MigrationTableDatas("clientPrinter", "clientPrinterEx", SqliteMigrationMode.SourceTableOnly);
            // Tables registered above are skipped, and every other new-file table is registered by
            // name alone.
            foreach (var tableName in targetTables)
            {
                if (tool.ContainsTargetTableHandler(tableName))
                    continue;
                tool.MigrationTableDatas(tableName);
            }
            // tableErrors goes to Migrate together with all the registrations made above.
            return tool.Migrate(tableErrors);
        }
    }
}
