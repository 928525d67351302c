using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.TSPL;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Cells;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Rows;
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
            var rows = Rows("#{商品名称}\n#{新单价}", "商品名称", name, "新单价", "12.80");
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

        static List<TemplateRow> Rows(string template, params string[] nameValues)
        {
            var props = new List<PrintProperty>();
            for (int i = 0; i < nameValues.Length; i += 2)
                props.Add(new PrintProperty<string> { Name = nameValues[i], Value = nameValues[i + 1] });
            return new TemplateTagProcessor().ParseRows(null, template, new PrintObject { Properties = props }, new TemplateProvider(template)).ToList();
        }

        class TemplateProvider : ITextTemplatePrintDataProvider, IPrinterInfoProvider
        {
            readonly string template;
            public TemplateProvider(string template) { this.template = template; }
            public Size PageSize => new Size(40, 30);
            public Padding Margin => new Padding(0);
            public PaddingWithGraphicsUnit MarginWithGraphicsUnit => null;
            public CommonProperty GetCommonProperty(object model) => new CommonProperty();
            public IEnumerable<IPrintAdapter> Filter(IEnumerable<IPrintAdapter> printers, PrintAction action, object model) => printers;
            public string Read(object model, string field, string format = null, object source = null, IEnumerable sourceCollection = null) => null;
            public IEnumerable ReadCollection(object model, string collectionName) => null;
            public string Pretreatment(object model, string tpl, object source = null, IEnumerable sourceCollection = null) => tpl;
            public string GetTemplate() => template;
            public int? GetPrintQuantity(object model) => 1;
            public void SetPrintTotalQuantity(int categoryCount, int printPageSum) { }
            public List<string> GetSpecArrayRead() => new List<string>();
            public TemplateInfo GetTemplateInfo(IEnumerable<IPrintAdapter> printAdapters) => null;
            public string GetPrinterImagePath(string imageName) => null;
            public int LineCharCount => 32;
            public int PrinterSize => 40;
            public int LastEmptyLine => 0;
            public void SetClientPrinterSize(int? printSize) { }
            public string GetTypeName(System.Type type) => type.FullName;
            public void CheckTemplate(object model, ref string template) { }
            public string SerializeModel(object model) => null;
            public object DeserializeModel(string content) => null;
            public void ReportUsed() { }
            public void BeforeParseRows(TemplateBuildArgs args, object model, IList<TemplateRow> rows) { }
            public void AfterParseRow(TemplateBuildArgs args, object model, IList<TemplateRow> rows) { }
            public void CheckQrcContent(ref string qrcContent) { }
        }
    }
}
