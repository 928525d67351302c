/*
 * Handles text between [[ and ]] as double-tall text cells. It changes only the type name, the
 * pattern and the font mode, and reuses the base class's newline splitting and delimiter
 * stripping.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Cells;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Formatters
{
    public class DoubleTallFontFormatter : DoubleTallWideFontFormatter
    {
        public override string TagType
        {
            get
            {
                return "DoubleTall";
            }
        }

        private string tagDoubleTallContentExpression = @"(?<start>\[\[)(?<content>((?<Open>\[\[)|(?<-Open>\]\])|[^\[\]]+)*(?(Open)(?!)))(?<end>\]\])";

        public override ITemplateCell ConvterToCell(string cellText)
        {
            // Both delimiters are two characters long, so the base class's Substring(2, Length -
            // 4) strips them correctly before the mode is replaced.
            var cell = (TextCell)base.ConvterToCell(cellText);
            cell.FontSizeMode = FontSizeMode.DoubleTall;
            return cell;
        }

        public override string Format(string tpl)
        {
            return this.Format(tpl, tagDoubleTallContentExpression);
        }
    }
}
