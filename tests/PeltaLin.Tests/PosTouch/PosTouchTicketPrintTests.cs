/*
 * These tests check till printing without a printer: recharge tickets run through the template
 * steps into plain text lines, a table slip is laid out in fixed ticket columns, and two lookups
 * pick a template size from a printer width and the order source of an empty ticket. Print turns
 * each formatted row into one trimmed string, so the tests compare what would show on paper.
 */
using System.Linq;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Cells;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Formatters;
using PosTouch.Printer.PrintDataReader.RechargeTicket;
using PosTouch.Printer.PrintDataReader;
using PeltaLin.Domain.Objects;
using PosTouch;
using PosTouch.P;
using Xunit;

namespace PeltaLin.Tests.PosTouch
{
    // A till ticket reader filled into printable rows by the device framework's text-template
    // analyzer, in the steps of TemplateProcessor.GetPeltalinPrintDocument (whose WPF print
    // document does not load under Mono).
    public class PosTouchTicketPrintTests
    {
        /// <summary>
        /// Items are replaced before properties, both on the template the reader prepared for this
        /// model. Blank rows are dropped, so the indexes used in the assertions count visible lines
        /// only.
        /// </summary>
        static string[] Print(RechargeTicketPrintModel model)
        {
            var reader = new RechargeTicketDataReader();
            var processor = new TemplateProcessor();
            string template = reader.Pretreatment(model, reader.GetTemplate());
            template = processor.RepalceProperties(model, reader, processor.ReplaceItems(template, model, reader));
            var element = new TemplateElement { Template = template };
            var formatter = new TemplateFormatter();
            formatter.Format(element);
            return formatter.RowFormat(element)
                .Select(r => string.Concat(r.Cells.OfType<TextCell>().Select(c => c.Text)).Trim())
                .Where(l => l.Length > 0).ToArray();
        }

        [Fact]
        public void Recharge_ticket_prints_the_saved_recharge_and_marks_missing_values_as_none()
        {
            var lines = Print(new RechargeTicketPrintModel { Company = "Cafe", CustomerNumber = "8001", RechargeMoney = "100.00", TradingTime = "2024-05-01 10:00" });

            Assert.Equal(new[] { "Cafe", "会员充值" }, lines.Take(2));
            Assert.Contains("充值时间：2024-05-01 10:00", lines);
            Assert.Contains("本次充值金额：100.00", lines);
            // A member name left unset prints as 无.
            Assert.Contains("会员姓名：无", lines);
        }

        [Fact]
        public void Cancelled_recharge_prints_the_void_template()
        {
            var lines = Print(new RechargeTicketPrintModel { RechargeMoney = "100.00", TradingTime = "2024-05-02", IsDelete = true });

            Assert.Equal("会员充值作废", lines[1]);
            Assert.Contains("作废时间：2024-05-02", lines);
            Assert.Contains("本次充值作废金额：100.00", lines);
        }
    
        [Fact]
        public void Table_slip_lays_out_the_saved_items_in_ticket_columns()
        {
            // The slip width is static, and 32 matches the width passed to every call below.
            GlobalProperty.TicketPrintSize = 32;
            var slip = PressureTableTemp.GetTemplate(new Cashier { Name = "Ann", JobNumber = "007" }, null, null, "A12", 3, "Table 5", 25m, 32);
            slip.AddContent("Tea", 12.5m, 2, "less ice", 32);
            slip.AddContent("Grilled salmon with lemon", 0m, 1, null, 32); // wider than 14 columns: wraps
            Assert.Equal("", slip.AddContent("Tea", 1m, 1, null, 19)); // a ticket narrower than 20 columns gets no row

            var lines = slip.GetCurrentContext().Split('\n');

            Assert.Equal("收银员：Ann（007)", lines[0]);
            Assert.Equal("牌号：A12", lines[1]);
            Assert.Equal(new string('-', 32), lines[3]);
            // The name column is 16 wide, the price is right-aligned to column 23 and the quantity
            // takes four more: "Tea" plus 13 spaces, then "   12.5", then "   2".
            Assert.Equal("Tea" + new string(' ', 13) + "   12.5   2", lines[5]);
            Assert.Equal("备注：less ice", lines[6]);
            // The name is cut after 14 characters and the rest, leading space included, goes on
            // the next line. The price "0" still ends at column 23.
            Assert.Equal("Grilled salmon" + new string(' ', 8) + "0   1", lines[7]);
            Assert.Equal(" with lemon", lines[8]);
            // Here 总件数：3 takes 9 columns (four wide characters and one digit), so 7 spaces fill
            // out the 16-wide name column.
            Assert.Equal("总件数：3" + new string(' ', 7) + "   总计：25", lines[10]); // a Chinese character takes two columns
        }

        [Fact]
        public void A_client_printer_width_of_58_or_110_mm_picks_that_template_size()
        {
            Assert.Equal(PrintTemplateSize.Ticket58, TagTicketDataReader.GetPrintTemplateSize(58));
            Assert.Equal(PrintTemplateSize.Ticket110, TagTicketDataReader.GetPrintTemplateSize(110));
            // A width of 0 falls back to the 58 mm template.
            Assert.Equal(PrintTemplateSize.Ticket58, TagTicketDataReader.GetPrintTemplateSize(0));
        }

        [Fact]
        public void A_till_ticket_with_no_web_order_number_is_a_POS_order()
        {
            Assert.Equal(OrderSourceTemp.POS, new DataTemp().GetOrderSource());
        }
    }
}
