using System.Linq;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Cells;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Formatters;
using PosTouch.Printer.PrintDataReader.RechargeTicket;
using Xunit;

namespace PeltaLin.Tests.PosTouch
{
    // A till ticket reader filled into printable rows by the device framework's text-template
    // analyzer, in the steps of TemplateProcessor.GetPeltalinPrintDocument (whose WPF print
    // document does not load under Mono).
    public class PosTouchTicketPrintTests
    {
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
    }
}
