/*
 * Renders two module tickets to plain text lines. A template object is filled, its data reader
 * runs Pretreatment over the reader's template text with it, and the tag processor parses the
 * result into rows. Each row's text cells are joined and trimmed, and empty rows are dropped. Each
 * test gets its own database in a unique temp folder and a user-option stub, which the readers
 * consult for paper width. Dispose closes connections and clears pools before deleting that
 * folder.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using PeltaLin.Comm.Sqlite;
using PeltaLin.Core;
using PeltaLin.DepositModule.Printer;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Cells;
using PeltaLin.TicketChargeModule.Printer;
using PosTouch.Printer.PrintDataReader;
using Xunit;

namespace PeltaLin.Tests.Modules.Selling
{
    // A module's ticket template filled through its own data reader into printable rows by the tag
    // template processor the reader selects (the WPF print document does not load under Mono).
    [Collection("Domain database")]
    public class SellingTicketPrintTests : IDisposable
    {
        /// <summary>
        /// The database sits two folders below a unique temp folder, which Dispose deletes whole.
        /// </summary>
        private readonly string dbFile = Path.Combine(Path.GetTempPath(), "selling-" + Guid.NewGuid().ToString("N"), "PosDB", "posDB.db");

        // The readers pick the paper width from the cashier's user option (80 mm here).
        class UserOptions : IUserOptionRepository
        {
            public UserOption Get() => new UserOption { SelectedTicketPrinterTemplate = 80 };
            public bool Add(UserOption userOption) => throw new NotSupportedException();
            public bool DeleteByUserId(long userId) => throw new NotSupportedException();
            public bool Modify(UserOption userOption) => throw new NotSupportedException();
            public UserOption GetInDB() => Get();
            public void ClearCache() { }
            public void RefreshCache(string key) { }
            public UserOptionExt GetUserOptionExtInfo() => null;
            public bool HasNewTicketTemplate(PrintPrinterType? printType = null) => false;
            public PrintTemplate GetNewTicketTemplate(PrintPrinterType? printType = null, PrintTemplateSize? printSize = null) => null;
            public PrintTemplate GetNewTemplate(PrintPrinterType? printType, PrintTemplateType type, PrintTemplateSize size) => null;
            public IEnumerable<PrintTemplate> GetNewTicketTemplates(PrintTemplateType printType, PrintUseType? useType = null) => new PrintTemplate[0];
        }

        public SellingTicketPrintTests()
        {
            PeltaLin.Domain.Objects.DBConnectionFactory.CloseConnections(Databases.PosDb); // the connections earlier tests left
            global::PosTouch.Program.InitializeDomain(dbFile);
            InstanceFactory.Current.MapDelegateIfExitReplace<IUserOptionRepository>(() => new UserOptions());
        }

        public void Dispose()
        {
            PeltaLin.Domain.Objects.DBConnectionFactory.CloseConnections(Databases.PosDb);
            SQLiteConnection.ClearAllPools();
            // Two GetDirectoryName calls climb from the database file past PosDB to the unique
            // folder.
            Directory.Delete(Path.GetDirectoryName(Path.GetDirectoryName(dbFile)), true);
        }

        /// <summary>
        /// Only text cells are kept and blank rows dropped, so indexes into the result count
        /// printed text lines only, and lines[0] is the title.
        /// </summary>
        static string[] Print(object template, TagTicketDataReader reader)
        {
            string text = reader.Pretreatment(template, reader.GetTemplate());
            return new TemplateTagProcessor().ParseRows(null, text, template, reader)
                .Select(r => string.Concat(r.Cells.OfType<TextCell>().Select(c => c.Text)).Trim())
                .Where(l => l.Length > 0).ToArray();
        }

        [Fact]
        public void Credit_recharge_ticket_prints_the_balances_of_the_top_up()
        {
            // the top-up's entry point works out the balance after it
            var template = RechargeTicketPrinter.BuildFromRecharge("Acme Ltd", 20m, 100.5m, new DateTime(2024, 5, 1, 9, 30, 0), "Ann", "007");

            var lines = Print(template, new RechargeTicketDataReader());

            Assert.Equal("挂账充值小票", lines[0]);
            Assert.Contains("挂账账户名称：Acme Ltd", lines);
            Assert.Contains("充值前余额：20", lines);
            Assert.Contains("本次充值金额：100.5", lines);
            // 20 + 100.5 = 120.5; amounts print without trailing zeros.
            Assert.Contains("充值后余额：120.5", lines);
            // The time prints as year-month-day with 24-hour time and seconds.
            Assert.Contains("充值时间：2024-05-01 09:30:00", lines);
        }

        [Fact]
        public void Deposit_ticket_prints_the_table_line_only_for_a_deposit_taken_at_a_table()
        {
            var template = new DepositTicketTemplate();
            // The last two values print joined on one table line; the second SetTemplate reuses
            // the same object with both null.
            template.SetTemplate(50m, new DateTime(2024, 5, 1), "现金", "Ann", "13800000000", 9001, "A区", "5");
            var withTable = Print(template, new DepositTicketDataReader());
            template.SetTemplate(50m, new DateTime(2024, 5, 1), "现金", "Ann", "13800000000", 9001, null, null);
            var withoutTable = Print(template, new DepositTicketDataReader());

            Assert.Equal("订金收取小票", withTable[0]);
            Assert.Contains("订金金额：50", withTable);
            Assert.Contains("订金编码：9001", withTable);
            Assert.Contains("桌号：A区－5", withTable);
            // Without them no line starting with the table label is printed at all, not even an
            // empty one.
            Assert.DoesNotContain(withoutTable, l => l.StartsWith("桌号"));
        }
    }
}
