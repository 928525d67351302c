/*
 * Leaf and row nodes that write text into the build output. RowElement builds its inline children
 * and then ends the line. TextElement writes a literal string, and FieldElement writes a field
 * value formatted by the args. LineElement writes a dash rule, and FeedElement writes blank lines.
 */
using System.Linq;
using System.Text;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    public class RowElement : ElementListBase, IWholeRowElement
    {
        /// <summary>
        /// Rows take only inline items, so a row cannot hold another row, a list or a table.
        /// </summary>
        protected override bool AllowItem(ElementBase item) {
            return !(item is IWholeRowElement);
        }

        protected override void OnBuild(TemplateBuildArgs args) {
            base.OnBuild(args);
            // The line break goes straight to args.Builder after all children are built, so it
            // ends the row.
            args.Builder.Append("\r\n");
        }
    }
    public class TextElement : ElementBase
    {
        private string value;
        public TextElement(string value) {
            this.value = value;
        }

        /// <summary>
        /// C# concatenation treats a null value as empty, so appending to a null value yields just
        /// str.
        /// </summary>
        internal void Append(string str){
            value += str;
        }

        public string Value {
            get { return value; }
        }

        protected override void OnBuild(TemplateBuildArgs args) {
            args.Append(value);
        }
    }
    public class FieldElement : ElementBase, IAllowAttributeElement
    {
        public FieldElement(string name, string format) {
            this.name = name;
            this.format = format;
            attributeList = new TemplateAttributeList();
        }
        public string Name {
            get { return name; }
        }
        public string Format {
            get { return format; }
        }

        public TemplateAttributeList AttributeList {
            get { return attributeList; }
        }

        /// <summary>
        /// A field counts as visible when the args hold no attribute for its name. Otherwise, that
        /// attribute decides.
        /// </summary>
        public bool IsLineVisible(TemplateBuildArgs args) {
            var fieldAttr = args.GetFieldAttr(name);
            return fieldAttr==null || fieldAttr.IsLineVisible(args);
        }

        protected override void OnBuild(TemplateBuildArgs args) {
            string text = args.FormatFieldValue(this);
            args.Append(text);
        }
        private string name;
        private string format;
        private TemplateAttributeList attributeList;
    }

    public class LineElement : ElementBase
    {
        /// <summary>
        /// A sentinel width that selects the fixed full-width rule instead of a counted one.
        /// </summary>
        public const int FullCharCount = -1;

        public LineElement(int charCount) {
            this.charCount = charCount;
        }

        public int CharCount {
            get { return charCount; }
        }

        protected override void OnBuild(TemplateBuildArgs args) {
            int count = charCount;
            if (count == FullCharCount) {
                const string line =
                    "--------------------------------";
                args.Append(line);
            } else if (count > 0) {
                StringBuilder builder = new StringBuilder();
                for (int i = 0; i < count; i++) {
                    builder.Append('-');
                }
                args.Append(builder.ToString());
            }
        }

        private int charCount;
    }

    public class FeedElement : ElementBase
    {
        private int rowCount;
        public FeedElement(int rowCount) {
            this.rowCount = rowCount;
        }
        public int RowCount {
            get { return rowCount; }
        }
        protected override void OnBuild(TemplateBuildArgs args) {
            // A row count of zero or less appends nothing. A count of 3 appends three line breaks.
            for (int i = 0; i < rowCount; i++) {
                args.Append("\r\n");
            }
        }
    }
}
