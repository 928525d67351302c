/*
 * Text element that becomes a WPF Run: it holds content plus font style, weight, size and family,
 * fills them from template attributes, and maps its own enums to WPF font values. DriveRow and
 * TableCellInfo collect the runs from GetInline into paragraphs.
 */
using System;
using System.Windows.Media;
using System.Windows.Documents;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.DriveCells
{
    /// <summary>
    /// 文本Element
    /// </summary>
    public class TextDriveCell : IDriveCell, ITextElement, IDriveAttributeContainer
    {
        public TextDriveCell(string content)
        {
            this.content = content;
        }
        /// <summary>
        /// 文本样式
        /// </summary>
        public DriveTextFontStyle FontStyle { get; set; } = DriveTextFontStyle.Normal;

        /// <summary>
        /// 文本字体粗细
        /// </summary>
        public DriveTextFontWeight FontWeight { get; set; } = DriveTextFontWeight.Normal;
        /// <summary>
        /// 文本字体大小
        /// </summary>
        public int FontSize { get; set; } = 12;
        /// <summary>
        /// 字体名称
        /// </summary>
        public string FontFamily { get; set; } = "微软雅黑";
        private string content;

        /// <summary>
        /// 元素字符串
        /// </summary>
        public string Content
        {
            get
            {
                return this.content;
            }
        }

        /// <summary>
        /// 单元类型
        /// </summary>
        public DriveCellType CellType
        {
            get
            {
                return DriveCellType.Text;
            }
        }
        /// <summary>
        /// Steps run in order, so later ones win: IsBlod sets Bold, but a parsable FontWeight
        /// string then replaces it, e.g. IsBlod true with FontWeight Light ends as Light. Strings
        /// that do not parse leave the current value.
        /// </summary>
        public void AssignAttributesFrom(TemplateAttributeList attrs)
        {
            if (attrs.IsBlod == true) this.FontWeight = DriveTextFontWeight.Bold;
            if (!string.IsNullOrEmpty(attrs.FontStyle))
            {
                DriveTextFontStyle outputFontStyle;
                if (TryParseEnum(attrs.FontStyle, out outputFontStyle))
                    this.FontStyle = outputFontStyle;
            }
            if (!string.IsNullOrEmpty(attrs.FontWeight))
            {
                DriveTextFontWeight outputFontWeight;
                if (TryParseEnum(attrs.FontWeight, out outputFontWeight))
                    this.FontWeight = outputFontWeight;
            }
            // A FontSizeValue above 0 wins over the named size; Middle, Large and SuperLarge map
            // to 14, 16 and 20, and any other named value keeps the current size.
            if (attrs.FontSizeValue > 0) this.FontSize = attrs.FontSizeValue;
            else if (attrs.FontSize > 0)
            {
                switch (attrs.FontSize)
                {
                    case ElementFontSize.Middle: this.FontSize = 14; break;
                    case ElementFontSize.Large: this.FontSize = 16; break;
                    case ElementFontSize.SuperLarge: this.FontSize = 20; break;
                }
            }
            if (!string.IsNullOrEmpty(attrs.FontFamily)) this.FontFamily = attrs.FontFamily;
        }

        /// <summary>
        /// 将字符串解析为指定枚举类型
        /// </summary>
        private static bool TryParseEnum<T>(string enumName, out T value)
        {
            try
            {
                value = (T)Enum.Parse(typeof(T), enumName);
                return true;
            }
            catch { value = default(T); return false; }
        }

        public Inline GetInline()
        {
            // Each call returns a new Run with a new FontFamily built from the name, since a WPF
            // inline can belong to only one paragraph.
            return new Run() { Text = this.Content, FontFamily = new FontFamily(this.FontFamily), FontSize = this.FontSize, FontWeight = this.GetFontWeight(), FontStyle = this.GetFontStyle() };
        }

        /// <summary>
        /// Values not listed fall back to Normal.
        /// </summary>
        private System.Windows.FontStyle GetFontStyle()
        {
            switch (this.FontStyle)
            {
                case DriveTextFontStyle.Normal:
                    return System.Windows.FontStyles.Normal;
                case DriveTextFontStyle.Oblique:
                    return System.Windows.FontStyles.Oblique;
                case DriveTextFontStyle.Italic:
                    return System.Windows.FontStyles.Italic;
                default:
                    return System.Windows.FontStyles.Normal;
            }
        }

        /// <summary>
        /// Each member maps to the WPF weight of the same name; values not listed give Normal.
        /// </summary>
        private System.Windows.FontWeight GetFontWeight()
        {
            switch (this.FontWeight)
            {
                case DriveTextFontWeight.Thin:
                    return System.Windows.FontWeights.Thin;
                case DriveTextFontWeight.ExtraLight:
                    return System.Windows.FontWeights.ExtraLight;
                case DriveTextFontWeight.Light:
                    return System.Windows.FontWeights.Light;
                case DriveTextFontWeight.Normal:
                    return System.Windows.FontWeights.Normal;
                case DriveTextFontWeight.Medium:
                    return System.Windows.FontWeights.Medium;
                case DriveTextFontWeight.DemiBold:
                    return System.Windows.FontWeights.DemiBold;
                case DriveTextFontWeight.Bold:
                    return System.Windows.FontWeights.Bold;
                case DriveTextFontWeight.ExtraBold:
                    return System.Windows.FontWeights.ExtraBold;
                case DriveTextFontWeight.Black:
                    return System.Windows.FontWeights.Black;
                case DriveTextFontWeight.ExtraBlack:
                    return System.Windows.FontWeights.ExtraBlack;
                default:
                    return System.Windows.FontWeights.Normal;
            }
        }
    }
}
