/*
 * Parses text templates into rows with TemplateTagProcessor and turns ESC/POS and TSPL command
 * objects into bytes, checking the cells and bytes they produce. The Rows helper pairs its
 * name/value arguments into string properties of a PrintObject. It then parses the template with a
 * Provider that hands back the template and page size and neutral answers for everything else. The
 * label layout test builds its rows by hand instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using PeltaLin.POSExternalDeviceServiceFramework;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.EscPos;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.TSPL;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Cells;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Rows;
using Xunit;

namespace PeltaLin.Tests.Devices
{
    // PeltalinPrintDocument holds WPF FlowDocuments and cannot load under Mono, so these tests run
    // the template analyzer to rows and the protocol classes to bytes, without the document.
    public class TemplatePrintTests
    {
        /// <summary>
        /// Defaults the page to 58 wide, the width Provider also reports as PrinterSize.
        /// </summary>
        static List<TemplateRow> Rows(string template, params string[] nameValues) => Rows(new Size(58, 0), template, nameValues);

        internal static List<TemplateRow> Rows(Size page, string template, params string[] nameValues)
        {
            var props = new List<PrintProperty>();
            // Arguments come in name, value pairs: "Shop", "Cafe" makes a property Shop with value
            // Cafe.
            for (int i = 0; i < nameValues.Length; i += 2)
                props.Add(new PrintProperty<string> { Name = nameValues[i], Value = nameValues[i + 1] });
            var model = new PrintObject { Properties = props };
            // No build arguments are passed, and the Provider serves as both the template data
            // provider and the printer info provider.
            return new TemplateTagProcessor().ParseRows(null, template, model, new Provider(template, page)).ToList();
        }

        [Fact]
        public void TicketTemplateFillsFieldsIntoOneTextRowPerLine()
        {
            // Each template line becomes one row whose text cells, joined, hold that line with its
            // #{...} fields replaced.
            var rows = Rows("Shop: #{Shop}\nTotal #{Total}", "Shop", "Cafe", "Total", "12.50");

            Assert.Equal(new[] { "Shop: Cafe", "Total 12.50" },
                rows.Select(r => string.Concat(r.Cells.OfType<TextCell>().Select(c => c.Text))));
        }

        [Fact]
        public void UnclosedFieldTagIsPrintedAsPlainText()
        {
            // A #{ with no closing brace is not treated as a field, so its text prints unchanged
            // and no value is filled in.
            var rows = Rows("Total #{Total", "Total", "12.50");

            Assert.Equal("Total #{Total", string.Concat(rows.Single().Cells.OfType<TextCell>().Select(c => c.Text)));
        }

        [Fact]
        public void TextBeforeAPlaceholderOnTheSameRowIsKept()
        {
            // The text before the [?...?] placeholder stays on the row in front of the filled
            // value.
            var rows = Rows("Total: [?#{Total}?]", "Total", "12.50");

            Assert.Equal("Total: 12.50", string.Concat(rows.Single().Cells.OfType<TextCell>().Select(c => c.Text)));
        }

        [Fact]
        public void LastLineEndingInBlanksParses()
        {
            // A last line of only spaces must not stop the rows before it from parsing.
            var rows = Rows("Total #{Total}\n  ", "Total", "12.50");

            Assert.Equal("Total 12.50", string.Concat(rows.First().Cells.OfType<TextCell>().Select(c => c.Text)));
        }

        [Fact]
        public void AFeedAfterTextOnTheSameLinePrintsAfterTheText()
        {
            var element = new TemplateElement { Template = "Thanks#FEED{2}" };
            var formatter = new POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Formatters.TemplateFormatter();
            formatter.Format(element);
            // Format then RowFormat: the feed tag after text on one line splits into a text row
            // followed by a row holding only the feed cell.
            var rows = formatter.RowFormat(element).ToList();

            Assert.Equal("Thanks", ((TextCell)rows[0].Cells.Single()).Text);
            Assert.Equal("FeedCell", rows[1].Cells.Single().GetType().Name);
        }

        [Fact]
        public void TicketLineEncodesAsGbkTextLineFeedAndFeedCut()
        {
            // Expected bytes: ESC @ to initialize, the text in code page 936, LF, then GS V 66
            // with 3, which feeds 3 and cuts.
            var commands = new EscPosCommand[] { new EscPosInitialize(), new EscPosPlainString("合计 12.50"), new EscPosLineFeed(), new EscPosCutPage(CutPageMode.FeedNCutPage, 3) };
            byte[] bytes = commands.SelectMany(c => c.GetBytes()).ToArray();

            byte[] text = Encoding.GetEncoding(936).GetBytes("合计 12.50");
            Assert.Equal(new byte[] { 0x1B, 0x40 }.Concat(text).Concat(new byte[] { 0x0A, 0x1D, 0x56, 0x42, 3 }), bytes);
        }

        [Fact]
        public void PaperOutStatusFailsInsteadOfWarningNearEnd()
        {
            // Status byte 0x0F is taken as paper run out, which fails the check rather than giving
            // a near-end warning.
            var result = new EscPosReturnState(1).CheckState(new byte[] { 0x0F }, out CheckPrinterStateMessage message);

            Assert.Equal(EscPosReturnStateEnum.Failed, result);
            Assert.Equal(PrinterState.PaperRunOut, message.PrinterState);
        }

        [Fact]
        public void LabelBitmapHeaderSendsTheImageHeight()
        {
            // A 16-dot wide image is sent as 16 / 8 = 2 bytes a row and 8 rows high, so the header
            // reads BITMAP 0,0,2,8,0, ahead of the image data.
            Assert.Equal("BITMAP 0,0,2,8,0,", Encoding.Default.GetString(new LabelImage(0, 0, 16, 8, 0).GetBytes()));
        }

        [Fact]
        public void LabelBarcodeTagBecomesCode128CellAndTsplBarcodeCommand()
        {
            // The #barcode tag around a field gives one CODE128 cell holding the filled value.
            // LabelBarcode writes it as a TSPL BARCODE command ending with the quoted content and
            // CRLF.
            var cell = Rows("#barcode{#{Code}}", "Code", "6901234567892").SelectMany(r => r.Cells).OfType<BarcodeCell>().Single();
            string tspl = Encoding.Default.GetString(new LabelBarcode(40, cell.Content).GetBytes());

            Assert.Equal(BarcodeType.CODE128, cell.BarcodeType);
            Assert.StartsWith("BARCODE ", tspl);
            Assert.EndsWith(",\"6901234567892\"\r\n", tspl);
        }

        [Fact]
        public void LabelBarcodeTakesItsCellPlaceAndHeightAndTheNextCellFollowsIt()
        {
            var row = new TemplateRow();
            row.Cells.Add(new TextCell("AB"));
            row.Cells.Add(new BarcodeCell(BarcodeType.CODE128, "123", 200, 80));
            row.Cells.Add(new TextCell("C"));
            var doc = new PeltalinPrintDocument { PageWidth = 60, PageHeight = 40, Margin = new Padding(16, 8, 0, 0), Rows = new[] { row } };

            var tspl = LabelCommand.ConvetToLabelCommand(doc, new PrintAdapterSettings()).Select(c => Encoding.Default.GetString(c.GetBytes())).ToList();

            // The barcode keeps its 80-dot height and starts at x 40 on the top margin of 8; the
            // next text starts at 40 + 200 = 240, just past the barcode's width.
            Assert.Contains("BARCODE 40,8,\"128\",80,1,0,2,2,\"123\"\r\n", tspl);
            Assert.Contains("TEXT 240,8,\"TSS24.BF2\",0,1,1,\"C\"\r\n", tspl);
        }

        /// <summary>
        /// Answers the parser for a fixed template: 32 characters a line, no margin and one copy.
        /// Data reads, images and models come back null or empty, and its hooks do nothing.
        /// </summary>
        class Provider : ITextTemplatePrintDataProvider, IPrinterInfoProvider
        {
            readonly string template;
            readonly Size page;
            public Provider(string template, Size page) { this.template = template; this.page = page; }
            public Size PageSize => page;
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
            public int PrinterSize => page.Width;
            public int LastEmptyLine => 0;
            public void SetClientPrinterSize(int? printSize) { }
            public string GetTypeName(Type type) => type.FullName;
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
