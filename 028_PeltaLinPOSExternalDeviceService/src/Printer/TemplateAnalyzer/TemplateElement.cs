/*
 * Describes one template node: its raw template text, element type, content and child nodes. It
 * also reads layout attributes written inline as tags such as -size<40*30> or -align<center>.
 * GetAlign and GetSize turn those tags into alignment and dimensions, falling back to caller
 * defaults. GetFontSizeMode maps the element type to a font size mode.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Cells;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
 
    public class TemplateElement
    {
        public TemplateElement()
        {
            Elements = new List<TemplateElement>();
        }
        public string Template { get; set; }

        public TemplateElementType ElementType { get; set; }

        public string Content { get; set; }

        public List<TemplateElement> Elements { get; set; }

        public bool HasChildElemnet => Elements != null && Elements.Count > 0;

        public string GetElementAttribute(TemplateAttributeType attributeType)
        {
            return GetElementAttribute(Template, attributeType);
        }

        public string GetElementAttribute(string tpl, TemplateAttributeType attributeType)
        {
            if (string.IsNullOrEmpty(tpl)) return string.Empty;
            // Size selects the Chinese or English size keywords; every other attribute type uses
            // the align keywords.
            string attributePatten = attributeType == TemplateAttributeType.Size ? "大小|size" : "对齐|align";

            // Matches a dash, the keyword, then angle brackets; the value is everything inside
            // that is neither '?' nor '>', e.g. "-align<right>" gives "right".
            string tplAlignPatten = $@"-({attributePatten})\<(?<attr>[^?>]+)\>";

            var alignRegex = new Regex(tplAlignPatten, RegexOptions.IgnoreCase | RegexOptions.Multiline);

            // Only the first match counts and the keyword ignores case; with no match the group
            // value is an empty string.
            return alignRegex.Match(tpl).Groups["attr"].Value;
        }

        public FontSizeMode GetFontSizeMode()
        {
            switch (ElementType)
            {
                case TemplateElementType.Text:
                    return FontSizeMode.Normal;
                case TemplateElementType.DoubleTallText:
                    return FontSizeMode.DoubleTall;
                case TemplateElementType.DoubleTallWideText:
                    return FontSizeMode.DoubleTallWide;
                // Any other element type prints at normal size.
                default:
                    return FontSizeMode.Normal;
            }
        }

        public CellAlign GetAlign(CellAlign defaultAlign)
        {
            // Lowercasing lets LEFT or Center match the English cases; the Chinese spellings are
            // unaffected.
            var alignStr = GetElementAttribute(TemplateAttributeType.Align)?.ToLower();

            // A missing or unrecognised value falls back to defaultAlign.
            switch (alignStr)
            {
                case "left":
                case "左":
                case "居左":
                case "左对齐":
                    return CellAlign.Left;

                case "center":
                case "居中":
                case "中":
                    return CellAlign.Center;

                case "right":
                case "右":
                case "居右":
                case "右对齐":
                    return CellAlign.Right;

                default:
                    return defaultAlign;
            }
        }

        public void GetSize(double defaultWidth, double defaultHeight, out double width, out double height)
        {
            var sizeStr = GetElementAttribute(TemplateAttributeType.Size);

            double sizeWidth = defaultWidth;
            double sizeHeight = defaultHeight;

            if (!string.IsNullOrEmpty(sizeStr))
            {
                // Any of the four separators splits width from height, e.g. "40*30" or "40x30"
                // gives 40 and 30; "40x30x2" yields three parts and keeps the defaults, as does
                // either part failing to parse.
                var sizes = sizeStr.Split('*', 'x', '×', 'X');

                if (sizes.Length == 2
                    && double.TryParse(sizes[0], out double parsedWidth)
                    && double.TryParse(sizes[1], out double parsedHeight))
                {
                    sizeWidth = parsedWidth;
                    sizeHeight = parsedHeight;
                }
            }

            width = sizeWidth;
            height = sizeHeight;
        }

    }
}
