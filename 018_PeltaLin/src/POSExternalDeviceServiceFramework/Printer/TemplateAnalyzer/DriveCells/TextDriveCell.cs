/*
 * Text run in the drive-cell model: it holds content with a font family, size, weight and style,
 * fills those from a TemplateAttributeList, and converts them into a WPF Run. AssignAttributesFrom
 * overrides a setting only when the attribute is present and valid, so unknown names or sizes keep
 * earlier values. GetInline then maps the enum settings onto WPF font weights and styles.
 */
using System;
using System.Windows.Documents;
using System.Windows.Media;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.DriveCells
{
    using System;
    using System.Windows;
    using System.Windows.Documents;
    using System.Windows.Media;

    /// <summary>
    /// 文本单元格
    /// </summary>
    public class TextDriveCell : IDriveCell, ITextElement, IDriveAttributeContainer
    {
        public DriveTextFontWeight FontWeight { get; set; } = DriveTextFontWeight.Normal;

        public int FontSize { get; set; } = 12;

        /// <summary>
        /// Default font family used when the attributes name none.
        /// </summary>
        public string FontFamily { get; set; } = "微软雅黑";

        public TextDriveCell(string content)
        {
            this.content = content;
        }

        private string content;
        /// <summary>
        /// 获取或设置单元格显示的内容
        /// </summary>
        public string Content
        {
            get { return this.content; }
        }

        /// <summary>
        /// 字体样式
        /// </summary>
        public DriveTextFontStyle FontStyle
        {
            get;
            set;
        }

        public DriveCellType CellType
        {
            get { return DriveCellType.Text; }
        }

        /// <summary>
        /// Order matters: IsBlod sets Bold first, and a valid FontWeight name then overrides it.
        /// For example, IsBlod with FontWeight "Light" ends up Light.
        /// </summary>
        public void AssignAttributesFrom(TemplateAttributeList attrs)
        {
            if (attrs.IsBlod)
            {
                this.FontWeight = DriveTextFontWeight.Bold;
            }
            DriveTextFontStyle fontStyle;
            // An empty or unparsable style name is ignored, and the current FontStyle stays.
            if (!string.IsNullOrEmpty(attrs.FontStyle)
                && TryParseEnum<DriveTextFontStyle>(attrs.FontStyle, out fontStyle))
            {
                this.FontStyle = fontStyle;
            }

            DriveTextFontWeight fontWeight;
            if (!string.IsNullOrEmpty(attrs.FontWeight)
                && TryParseEnum<DriveTextFontWeight>(attrs.FontWeight, out fontWeight))
            {
                this.FontWeight = fontWeight;
            }
            // A positive numeric FontSizeValue wins over the named size. Named sizes map Middle to
            // 14, Large to 16 and SuperLarge to 20. Normal, or any larger value without a case,
            // keeps the current size.
            if (attrs.FontSizeValue > 0)
            {
                this.FontSize = attrs.FontSizeValue;
            }
            else if (attrs.FontSize > ElementFontSize.Normal)
            {
                switch (attrs.FontSize)
                {
                    case ElementFontSize.Middle:
                        this.FontSize = 14;
                        break;
                    case ElementFontSize.Large:
                        this.FontSize = 16;
                        break;
                    case ElementFontSize.SuperLarge:
                        this.FontSize = 20;
                        break;
                }
            }
            // An empty family name keeps the current family.
            if (!string.IsNullOrEmpty(attrs.FontFamily))
            {
                this.FontFamily = attrs.FontFamily;
            }
        }

        /// <summary>
        /// Any exception from Enum.Parse yields false and the default value. Enum.Parse is
        /// case-sensitive here and also accepts numeric strings, so "99" gives an undefined value
        /// that the mapping methods below treat as Normal.
        /// </summary>
        private static bool TryParseEnum<T>(string enumName, out T value)
        {
            try
            {
                value = (T)Enum.Parse(typeof(T), enumName);
                return true;
            }
            catch
            {
                value = default(T);
                return false;
            }
        }

        /// <summary>
        /// Each call builds a new Run from the current settings; later changes to this cell do not
        /// affect Runs already created.
        /// </summary>
        public System.Windows.Documents.Inline GetInline()
        {
            return new Run() {
                Text = this.Content,
                FontFamily = new System.Windows.Media.FontFamily(this.FontFamily),
                FontSize = this.FontSize,
                FontWeight = this.GetFontWeight(),
                FontStyle = this.GetFontStyle(),
            };
        }

        /// <summary>
        /// Any value other than Italic or Oblique maps to the normal style.
        /// </summary>
        private System.Windows.FontStyle GetFontStyle()
        {
            switch (FontStyle)
            {
                default:
                    return System.Windows.FontStyles.Normal;
                case DriveTextFontStyle.Italic:
                    return System.Windows.FontStyles.Italic;
                case DriveTextFontStyle.Oblique:
                    return System.Windows.FontStyles.Oblique;
            }
        }

        /// <summary>
        /// Undefined values share the Normal case, so they produce normal weight.
        /// </summary>
        private System.Windows.FontWeight GetFontWeight()
        {
            switch (FontWeight)
            {
                case DriveTextFontWeight.Thin:
                    return System.Windows.FontWeights.Thin;
                case DriveTextFontWeight.ExtraLight:
                    return System.Windows.FontWeights.ExtraLight;
                case DriveTextFontWeight.Light:
                    return System.Windows.FontWeights.Light;
                default:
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
            }
        }
    }
}
