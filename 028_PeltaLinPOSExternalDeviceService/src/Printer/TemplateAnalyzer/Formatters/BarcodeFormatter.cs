/*
 * Finds #BARCODE{...} tags in a print template and marks each one as its own cell. ConvterToCell
 * then reads such a cell's text back into a CODE128 barcode cell.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Cells;
using System;
using System.Text.RegularExpressions;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Formatters
{
    public class BarcodeFormatter : ITemplateFormatter
    {
        public string TagType
        {
            get
            {
                return "BARCODE";
            }
        }

        /// <summary>
        /// Balancing groups let the content hold nested brace pairs, and the final conditional
        /// fails the match if any opening brace stays unclosed.
        /// </summary>
        private string expression = @"#BARCODE\{(?<code>((?<Open>\{)|(?<-Open>\})|[^{}]+)*(?(Open)(?!)))\}";

        public ITemplateCell ConvterToCell(string cellText)
        {
            // Drops the nine-character "#BARCODE{" prefix and the closing brace, so
            // "#BARCODE{123}" (13 characters) gives Substring(9, 3) = "123".
            var code128Content = cellText.Substring(9, cellText.Length - 10);
            return new BarcodeCell(BarcodeType.CODE128, code128Content, 300d, 75d);
        }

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
