/*
 * Marks text between [% and %] in a print template as double-tall-wide cells and converts those
 * cells to TextCell objects. The two-argument Format does the work for this class and its
 * subclasses, and it reads the virtual TagType so each subclass labels its cells with its own
 * name.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Cells;
using System.Text.RegularExpressions;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Formatters
{
    public class DoubleTallWideFontFormatter : ITemplateFormatter
    {
        public virtual string TagType
        {
            get
            {
                return "DoubleTallWide";
            }
        }

        /// <summary>
        /// Content excludes single brackets, and nested [% %] pairs are balanced through the Open
        /// group.
        /// </summary>
        private string tagDoubleTallWideContentExpression = @"(?<start>\[%)(?<content>((?<Open>\[%)|(?<-Open>%\])|[^\[\]]+)*(?(Open)(?!)))(?<end>%\])";

        public virtual ITemplateCell ConvterToCell(string cellText)
        {
            // Strips the two-character delimiters, so "[%A%]" gives "A".
            return new TextCell(cellText.Substring(2, cellText.Length - 4))
            {
                FontSizeMode = FontSizeMode.DoubleTallWide
            };
        }

        public virtual string Format(string tpl)
        {
            return this.Format(tpl, tagDoubleTallWideContentExpression);
        }

        public string Format(string tpl, string expression)
        {
            var options = RegexOptions.Multiline | RegexOptions.Singleline;
            var tagRegex = new Regex(expression, options);
            var newLineRegex = new Regex(@"[\r\n]+", options);
            return tagRegex.Replace(tpl, match =>
            {
                var startTag = match.Groups["start"].Value;
                var endTag = match.Groups["end"].Value;
                var tag = this.GetCellSpiltterTag();
                var tagType = this.FormatTagType(TagType);
                // Each run of CR/LF inside a match closes the tag, stands alone between splitters
                // and reopens the tag, so every line becomes its own cell. For example, "[%A\nB%]"
                // gives splitter, "DoubleTallWide" padded to 20 characters, "[%A%]", splitter,
                // newline, splitter, padded type, "[%B%]", splitter.
                var content = newLineRegex.Replace(match.Value, newLine => endTag +
                    tag +
                    newLine.Value +
                    tag +
                    tagType +
                    startTag);

                return tag + tagType + content + tag;
            });
        }
    }
}
