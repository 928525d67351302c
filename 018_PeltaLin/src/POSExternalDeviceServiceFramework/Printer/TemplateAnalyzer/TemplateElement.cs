/*
 * Holds one parsed piece of a print template: its source text, element type, computed content and
 * child elements. It also reads per-element settings embedded in the template text.
 * GetElementAttribute pulls a "-size<...>" or "-align<...>" value out of the template with a
 * regex. GetAlign and GetSize turn that raw value into an alignment or a width and height, and
 * fall back to caller-supplied defaults when the value is missing or unrecognised.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Cells;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    /// <summary>
    /// 表示模板元素。换行或空行也被当作为文本元素。
    /// </summary>
    public class TemplateElement
    {
        /// <summary>
        /// 使用ElementBuilder类创建此元素实例。
        /// </summary>
        public TemplateElement()
        {
            // Starts with an empty list so children can be added without a null check;
            // HasChildElemnet still checks for null because the setter is public.
            Elements = new List<TemplateElement>();
        }

        /// <summary>
        /// 获取此模板元素初的始化模板。
        /// </summary>
        public string Template { get; set; }

        /// <summary>
        /// 获取此模板元素的类型。
        /// </summary>
        public TemplateElementType ElementType { get; set; }

        /// <summary>
        /// 在解析时计算出此模板元素的内容
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// 子元素集合。
        /// </summary>
        public List<TemplateElement> Elements { get; set; }

        /// <summary>
        /// 获取一个值，指示此模板元素有子元素。
        /// </summary>
        public bool HasChildElemnet
        {
            get { return Elements != null && Elements.Count > 0; }
        }

        /// <summary>
        /// 获取模板元素的指定配置。如模板：‘ABABA-<size 2x1> 始终返回2x1字体大小。
        /// </summary>
        /// <param name="attributeType">模板元素的某可配置属性。</param>
        public string GetElementAttribute(TemplateAttributeType attributeType)
        {
            return GetElementAttribute(Template, attributeType);
        }

        /// <summary>
        /// 获取模板元素的指定配置。
        /// </summary>
        /// <param name="tpl"></param>
        /// <param name="attributeType"></param>
        /// <returns></returns>
        public string GetElementAttribute(string tpl, TemplateAttributeType attributeType)
        {
            if (String.IsNullOrEmpty(tpl))
            {
                return String.Empty;
            }

            // Only Size picks the size keys; every other attribute type is looked up by the align
            // keys, in Chinese or English.
            string attrKey = (attributeType == TemplateAttributeType.Size ? "大小|size" : "对齐|align");
            // Matches a dash, the key, then angle brackets, ignoring case. For example,
            // "Total-size<2x1>" captures "2x1". The captured text cannot contain '?' or '>'.
            Regex reg = new Regex(String.Format("-({0})\\<(?<attr>[^?>]+)\\>", attrKey), RegexOptions.Multiline | RegexOptions.IgnoreCase);
            Match match = reg.Match(tpl);
            // Only the first match is used. With no match the named group's Value is an empty
            // string, so callers get "" rather than null.
            return match.Groups["attr"].Value;
        }

        /// <summary>
        /// 获取元素的字体大小的枚举。
        /// </summary>
        /// <returns></returns>
        public FontSizeMode GetFontSizeMode()
        {
            // Only the two double-size element types map to a larger font; every other element
            // type prints at normal size.
            switch (ElementType)
            {
                case TemplateElementType.DoubleTallText:
                    return FontSizeMode.DoubleTall;
                case TemplateElementType.DoubleTallWideText:
                    return FontSizeMode.DoubleTallWide;
                default:
                    return FontSizeMode.Normal;
            }
        }

        /// <summary>
        /// 获取元素的对齐方式。
        /// </summary>
        /// <param name="defaultAlign">默认对齐方式。</param>
        public CellAlign GetAlign(CellAlign defaultAlign)
        {
            string align = GetElementAttribute(TemplateAttributeType.Align);
            // Lower-casing lets "LEFT" or "Center" match the English cases; the Chinese values are
            // unaffected.
            align = align?.ToLower();
            switch (align)
            {
                case "左":
                case "居左":
                case "left":
                case "左对齐":
                    return CellAlign.Left;
                case "中":
                case "居中":
                case "center":
                    return CellAlign.Center;
                case "右":
                case "居右":
                case "right":
                case "右对齐":
                    return CellAlign.Right;
            }

            // Reached for an empty or unrecognised value, such as "top".
            return defaultAlign;
        }

        /// <summary>
        /// 获取元素的自定义尺寸。
        /// </summary>
        /// <param name="defaultWidth"></param>
        /// <param name="defaultHeight"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public void GetSize(double defaultWidth, double defaultHeight, out double width, out double height)
        {
            string sizeInfo = GetElementAttribute(TemplateAttributeType.Size);
            double w = defaultWidth, h = defaultHeight;
            if (!String.IsNullOrEmpty(sizeInfo))
            {
                double s, b;
                // Accepts '*', 'x', '×' or 'X' as the separator, so "2x1", "2*1" and "2×1" all
                // split into "2" and "1".
                string[] ss = sizeInfo.Split(new char[] { '*', 'x', '×', 'X' });
                // Both parts must parse, or the defaults stay. "2x1" gives width 2 and height 1,
                // but "2x" (an empty second part) or "2x1x3" (three parts) keep the default size.
                if (ss.Length == 2 &&
                    double.TryParse(ss[0], out s) && double.TryParse(ss[1], out b))
                {
                    w = s;
                    h = b;
                }
            }

            width = w;
            height = h;
        }
    }
}
