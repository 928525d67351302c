/*
 * Marks #QRC{...} tags in a print template as separate cells labelled QRC, and turns such a cell's
 * text into a QRCodeCell holding the text inside the braces.
 */
using System.Text.RegularExpressions;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Cells;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Formatters
{
    public class QRCodeFormatter : ITemplateFormatter
    {
        public string TagType => "QRC";

        public ITemplateCell ConvterToCell(string cellText)
        {
            // "#QRC{" is also five characters long, so "#QRC{x}" gives "x".
            return new QRCodeCell(cellText.Substring(5, cellText.Length - 6));
        }

        private string expression = @"#QRC\{(?<code>((?<Open>\{)|(?<-Open>\})|[^{}]+)*(?(Open)(?!)))\}";

        public string Format(string tpl)
        {
            var options = RegexOptions.Multiline | RegexOptions.Singleline;
            var codeRegex = new Regex(expression, options);
            // Each match keeps its tag text and is wrapped as splitter, "QRC" padded to 20
            // characters, the tag, then splitter.
            return codeRegex.Replace(tpl, match => this.GetCellSpiltterTag() +
                this.FormatTagType(TagType) +
                match.Value +
                this.GetCellSpiltterTag()
            );
        }
    }
}
