/*
 * Marks #IMG{...} tags in a print template as separate cells labelled IMG, and turns such a cell's
 * text into an ImageCell holding the text inside the braces.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Cells;
using System.Text.RegularExpressions;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Formatters
{
    public class ImageFormatter : ITemplateFormatter
    {
        public string TagType
        {
            get
            {
                return "IMG";
            }
        }

        public ITemplateCell ConvterToCell(string cellText)
        {
            // "#IMG{" is five characters long, so "#IMG{a.bmp}" (11 characters) gives Substring(5,
            // 5) = "a.bmp".
            return new ImageCell(cellText.Substring(5, cellText.Length - 6));
        }

        /// <summary>
        /// Nested brace pairs are allowed, and an unclosed brace makes the match fail.
        /// </summary>
        private string expression = @"#IMG\{(?<imageFile>((?<Open>\{)|(?<-Open>\})|[^{}]+)*(?(Open)(?!)))\}";

        public string Format(string tpl)
        {
            var options = RegexOptions.Multiline | RegexOptions.Singleline;
            var codeRegex = new Regex(expression, options);
            return codeRegex.Replace(tpl, match => this.GetCellSpiltterTag() +
                this.FormatTagType(TagType) +
                match.Value +
                this.GetCellSpiltterTag()
            );
        }
    }
}
