/*
 * Holds the plan and result records for upgrading a SQLite database's structure. CreateDefault
 * builds a plan for one database with its table name sets and deduplication rules, and the cleanup
 * loaders add SQL delete rules, each with the columns its statement reads.
 * DatabaseStructureUpgradeResult and TableUpgradeResult carry the overall outcome and the timing,
 * row count and message for each table.
 */
using System.Collections.Generic;
using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Collections are created once in the constructor and have private setters, so callers fill
    /// them in place rather than replacing them.
    /// </summary>
    class DatabaseStructureUpgradePlan
    {
        public Databases Database { get; set; }
        public List<RenameTableRule> RenameTableRules { get; private set; }
        public List<RenameColumnRule> RenameColumnRules { get; private set; }
        /// <summary>
        /// The three name sets compare with OrdinalIgnoreCase, so "HotKey" and "hotKey" count as
        /// the same table.
        /// </summary>
        public HashSet<string> ForceRebuildTables { get; private set; }
        public HashSet<string> SeedMergeExcludeTables { get; private set; }
        public List<DeduplicateRule> DeduplicateRules { get; private set; }
        /// <summary>
        /// Kept apart from DeduplicateRules so that these rules can run at a different stage;
        /// CreateDefault fills only this list.
        /// </summary>
        public List<DeduplicateRule> PreSchemaDeduplicateRules { get; private set; }
        public HashSet<string> TableToViewConflictNames { get; private set; }
        public List<CleanupRule> CleanupRules { get; private set; }

        public DatabaseStructureUpgradePlan()
        {
            RenameTableRules = new List<RenameTableRule>();
            RenameColumnRules = new List<RenameColumnRule>();
            ForceRebuildTables = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            SeedMergeExcludeTables = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            DeduplicateRules = new List<DeduplicateRule>();
            PreSchemaDeduplicateRules = new List<DeduplicateRule>();
            TableToViewConflictNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            CleanupRules = new List<CleanupRule>();
        }

        /// <summary>
        /// Every plan excludes sqlite_sequence from seed merging, whatever the database. Only POSDB
        /// gets rebuild tables, view-conflict names and pre-schema deduplication rules, and no
        /// database gets rename rules here.
        /// </summary>
        public static DatabaseStructureUpgradePlan CreateDefault(Databases db)
        {
            var plan = new DatabaseStructureUpgradePlan();
            plan.Database = db;
            plan.SeedMergeExcludeTables.Add("sqlite_sequence");

            if (db == Databases.POSDB)
            {
                // The two tables forced to rebuild are also excluded from seed merging.
                plan.ForceRebuildTables.Add("hotKey");
                plan.ForceRebuildTables.Add("MenuItemConfig");
                plan.SeedMergeExcludeTables.Add("hotKey");
                plan.SeedMergeExcludeTables.Add("MenuItemConfig");

                plan.TableToViewConflictNames.Add("userPrinter");
                plan.TableToViewConflictNames.Add("userLabelPrinter");
                plan.TableToViewConflictNames.Add("clientPrinter");

                // Each rule names a table and the columns whose combined values define a
                // duplicate, such as the pair productAttributeUid and productUid.
                plan.PreSchemaDeduplicateRules.Add(new DeduplicateRule("productAttributeMapping", new string[] { "productAttributeUid", "productUid" }));
                plan.PreSchemaDeduplicateRules.Add(new DeduplicateRule("CustomerPointExchangeProduct", new string[] { "productUid" }));
                plan.PreSchemaDeduplicateRules.Add(new DeduplicateRule("userConfig", new string[] { "configTypeNumber" }));
                plan.PreSchemaDeduplicateRules.Add(new DeduplicateRule("promotionProductSelectionRuleItem", new string[] { "uid" }));
                plan.PreSchemaDeduplicateRules.Add(new DeduplicateRule("SocketOrderPayinfos", new string[] { "id" }));
            }

            return plan;
        }

        /// <summary>
        /// The rules use SQLite datetime modifiers, where 'now' is UTC. For example, with
        /// ticketTimeout 7 the cutoff is midnight at the start of the day seven days before today,
        /// and rows at or before it are deleted unless another condition keeps them.
        /// </summary>
        public void LoadDefaultPosDbCleanupRules(int ticketTimeout)
        {
            // Rules load only once: if any exist, from either loader, a later call returns at
            // once, even with a different ticketTimeout.
            if (CleanupRules.Count > 0)
            {
                return;
            }

            CleanupRules.Clear();
            string ticketCondition;
            // A ticket is kept if it is newer than the cutoff or its sentState is not 0. This text
            // is reused by the ticketItem and ticket rules so that they agree on which tickets
            // survive.
            ticketCondition = "datetime>datetime('now', 'start of day', '-" + ticketTimeout + " day') OR sentState!=0";

            // A payment is deleted when no ticket with its uid meets the keep condition, including
            // when the ticket is missing. Because the keep condition is checked inline, the result
            // does not depend on the ticket rule running first.
            CleanupRules.Add(new CleanupRule(
                "ticketPayment",
                new string[] { "ticketUid" },
                "DELETE FROM ticketPayment WHERE NOT EXISTS (SELECT 1 FROM ticket t WHERE t.uid=ticketPayment.ticketuid AND (t.[datetime]>datetime('now', 'start of day','-" + ticketTimeout + " day') OR t.sentState!=0))",
                "已清理历史 ticketPayment。"));

            // An item survives if its own datetime is recent or its parent ticket would be kept,
            // so a recent item is kept even under an old, sent ticket.
            CleanupRules.Add(new CleanupRule(
                "ticketItem",
                new string[] { "datetime", "ticketUid" },
                "DELETE FROM ticketItem WHERE NOT (datetime>datetime('now', 'start of day', '-" + ticketTimeout + " day') OR ticketUid IN (SELECT uid FROM ticket WHERE " + ticketCondition + "))",
                "已清理历史 ticketItem。"));

            CleanupRules.Add(new CleanupRule(
                "ticket",
                new string[] { "datetime", "sentState" },
                "DELETE FROM ticket WHERE NOT (" + ticketCondition + ")",
                "已清理历史 ticket。"));

            // KDS items and payments are kept only while their parent kitchen order is newer than
            // the cutoff, the same test the kitchenOrder_KDS rule applies.
            CleanupRules.Add(new CleanupRule(
                "kitchenOrderItem_KDS",
                new string[] { "orderUid" },
                "DELETE FROM kitchenOrderItem_KDS WHERE NOT EXISTS (SELECT 1 FROM kitchenOrder_KDS k WHERE k.uid=kitchenOrderItem_KDS.orderUid AND k.orderDateTime>datetime('now', 'start of day', '-" + ticketTimeout + " day'))",
                "已清理历史 kitchenOrderItem_KDS。"));

            CleanupRules.Add(new CleanupRule(
                "kitchenOrderPayment_KDS",
                new string[] { "orderUid" },
                "DELETE FROM kitchenOrderPayment_KDS WHERE NOT EXISTS (SELECT 1 FROM kitchenOrder_KDS k WHERE k.uid=kitchenOrderPayment_KDS.orderUid AND k.orderDateTime>datetime('now', 'start of day', '-" + ticketTimeout + " day'))",
                "已清理历史 kitchenOrderPayment_KDS。"));

            CleanupRules.Add(new CleanupRule(
                "kitchenOrder_KDS",
                new string[] { "orderDateTime" },
                "DELETE FROM kitchenOrder_KDS WHERE NOT (orderDateTime>datetime('now', 'start of day', '-" + ticketTimeout + " day'))",
                "已清理历史 kitchenOrder_KDS。"));

            // From here the retention windows are fixed, 10, 10, 30 and 2 days, and do not depend
            // on ticketTimeout.
            CleanupRules.Add(new CleanupRule(
                "reverseLog",
                new string[] { "reverseTime" },
                "DELETE FROM reverseLog WHERE NOT (reverseTime>datetime('now', 'start of day', '-10 day'))",
                "已清理历史 reverseLog。"));

            CleanupRules.Add(new CleanupRule(
                "sync",
                new string[] { "datetime" },
                "DELETE FROM sync WHERE NOT (datetime > datetime('now', 'start of day', '-10 day'))",
                "已清理历史 sync。"));

            CleanupRules.Add(new CleanupRule(
                "OrderOperateHistory",
                new string[] { "createDateTime" },
                "DELETE FROM OrderOperateHistory WHERE NOT (createDateTime > datetime('now', 'start of day', '-30 day'))",
                "已清理历史 OrderOperateHistory。"));

            CleanupRules.Add(new CleanupRule(
                "PrintHistory",
                new string[] { "AddQueueTime" },
                "DELETE FROM PrintHistory WHERE NOT (AddQueueTime> datetime('now', 'start of day', '-2 day'))",
                "已清理历史 PrintHistory。"));
        }

        /// <summary>
        /// Shares the one-time guard with the POS loader, so only the first loader called on a plan
        /// adds rules.
        /// </summary>
        public void LoadDefaultSyncDbCleanupRules()
        {
            if (CleanupRules.Count > 0)
            {
                return;
            }

            CleanupRules.Clear();
            // The threshold is three months after the local date, written as yyyy-MM-dd text and
            // compared as a string against the date columns. For example, on 2024-01-15 a row
            // dated 2024-04-15 or later is deleted, and so is any later text value. A NULL date
            // makes the comparison NULL and the row is not deleted.
            var syncRecordThreshold = DateTime.Now.AddMonths(3).ToString("yyyy-MM-dd");
            // Both SyncDB rules carry this warning text in WarningMessage, alongside their normal
            // message.
            var syncRecordCleanupWarning = "SyncDB 清理沿用现有 AddMonths(3) 条件，后续需确认是否应改为 AddMonths(-3)。";

            CleanupRules.Add(new CleanupRule(
                "SyncRecords",
                new string[] { "createDate" },
                "DELETE FROM SyncRecords WHERE NOT (createDate < '" + syncRecordThreshold + "')",
                "已按现有 AddMonths(3) 条件清理 SyncRecords。",
                syncRecordCleanupWarning));

            CleanupRules.Add(new CleanupRule(
                "NotifyRecords",
                new string[] { "insertDate" },
                "DELETE FROM NotifyRecords WHERE NOT (insertDate < '" + syncRecordThreshold + "')",
                "已按现有 AddMonths(3) 条件清理 NotifyRecords。",
                syncRecordCleanupWarning));
        }
    }

    class RenameTableRule
    {
        public string OldTableName { get; private set; }
        public string NewTableName { get; private set; }

        public RenameTableRule(string oldTableName, string newTableName)
        {
            OldTableName = oldTableName;
            NewTableName = newTableName;
        }
    }

    class RenameColumnRule
    {
        public string TableName { get; private set; }
        public string OldColumnName { get; private set; }
        public string NewColumnName { get; private set; }

        public RenameColumnRule(string tableName, string oldColumnName, string newColumnName)
        {
            TableName = tableName;
            OldColumnName = oldColumnName;
            NewColumnName = newColumnName;
        }
    }

    /// <summary>
    /// Columns is kept as the given array, so the rule shares it with the caller.
    /// </summary>
    class DeduplicateRule
    {
        public string TableName { get; private set; }
        public string[] Columns { get; private set; }

        public DeduplicateRule(string tableName, string[] columns)
        {
            TableName = tableName;
            Columns = columns;
        }
    }

    /// <summary>
    /// RequiredColumns lists the columns of TableName that Sql reads, and Message describes a
    /// completed cleanup.
    /// </summary>
    class CleanupRule
    {
        public string TableName { get; private set; }
        public string[] RequiredColumns { get; private set; }
        public string Sql { get; private set; }
        public string Message { get; private set; }
        public string WarningMessage { get; private set; }

        /// <summary>
        /// Rules built with this overload have a null WarningMessage; only the SyncDB rules set
        /// one.
        /// </summary>
        public CleanupRule(string tableName, string[] requiredColumns, string sql, string message)
            : this(tableName, requiredColumns, sql, message, null)
        {
        }

        public CleanupRule(string tableName, string[] requiredColumns, string sql, string message, string warningMessage)
        {
            TableName = tableName;
            RequiredColumns = requiredColumns;
            Sql = sql;
            Message = message;
            WarningMessage = warningMessage;
        }
    }

    /// <summary>
    /// TableResults starts empty and gets TableUpgradeResult entries added to it. The other members
    /// are plain settable values with type defaults: false, 0 and null.
    /// </summary>
    class DatabaseStructureUpgradeResult
    {
        public bool Success { get; set; }
        public bool FallbackRequired { get; set; }
        public long ElapsedMilliseconds { get; set; }
        public string ErrorMessage { get; set; }
        public List<TableUpgradeResult> TableResults { get; private set; }

        public DatabaseStructureUpgradeResult()
        {
            TableResults = new List<TableUpgradeResult>();
        }
    }

    class TableUpgradeResult
    {
        public string TableName { get; set; }
        public string Action { get; set; }
        public long ElapsedMilliseconds { get; set; }
        /// <summary>
        /// Holds a long, so large delete counts do not overflow an int.
        /// </summary>
        public long CleanupRows { get; set; }
        public bool Rebuilt { get; set; }
        public string Message { get; set; }
    }
}
