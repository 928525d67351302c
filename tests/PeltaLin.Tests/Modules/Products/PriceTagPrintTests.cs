using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.TSPL;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Cells;
using PeltaLin.Tests.Devices;
using Xunit;

namespace PeltaLin.Tests.Modules.Products
{
    // A price tag parsed by the device framework's template analyzer and laid out as the TSPL text
    // commands a label printer gets (PeltalinPrintDocument holds WPF documents, so the cells are
    // placed here as LabelCommand.ConvetToLabelCommand places them).
    public class PriceTagPrintTests
    {
        [Fact]
        public void LongProductName_WrapsToTheTagWidth_PriceStaysOnOneLine()
        {
            const string name = "有机纯牛奶二百五十毫升整箱装十二";   // 16 wide characters
            var rows = TemplatePrintTests.Rows(new Size(40, 30), "#{商品名称}\n#{新单价}", "商品名称", name, "新单价", "12.80");
            var nameCell = rows[0].Cells.OfType<TextCell>().Single();
            var priceCell = rows[1].Cells.OfType<TextCell>().Single();
            var commands = new List<LabelCommand>();

            // A 40 mm tag is 320 dots; from x 16 a 24-dot font fits 12 wide characters per line.
            Place(commands, nameCell, 16, 8);
            Place(commands, priceCell, 16, 8 + nameCell.HeightInLabel);

            Assert.Equal(new[]
            {
                "TEXT 16,8,\"TSS24.BF2\",0,1,1,\"" + name.Substring(0, 12) + "\"\r\n",
                "TEXT 16,33,\"TSS24.BF2\",0,1,1,\"" + name.Substring(12) + "\"\r\n",
                "TEXT 16,58,\"TSS24.BF2\",0,1,1,\"12.80\"\r\n",
            }, commands.Select(c => Encoding.Default.GetString(c.GetBytes())));
        }

        static void Place(List<LabelCommand> commands, TextCell cell, int x, int y)
        {
            cell.XInLabel = x;
            cell.YInLabel = y;
            int lastRowWidth;
            LabelCommand.CreateRowTexts(out lastRowWidth, commands, LabelCommand.SplitTextWrapEx(x, 40 * 8, cell.FontWidthInLabel, cell.Text), cell, x, "TSS24.BF2");
        }
    }
}
