using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Drawing;
using Newtonsoft.Json;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    /// <summary>
    /// 新定价样式
    /// </summary>
    public class NewPriceStyleMap
    {
        /// <summary>
        /// 小数点前
        /// </summary>
        [JsonProperty("beforeDecimalPoint")]
        public NewPriceStyleItem BeforeDecimalPoint { get; set; }

        /// <summary>
        /// 小数点
        /// </summary>
        [JsonProperty("decimalPoint")]
        public NewPriceStyleItem DecimalPoint { get; set; }

        /// <summary>
        /// 小数点后
        /// </summary>
        [JsonProperty("afterDecimalPoint")]
        public NewPriceStyleItem AfterDecimalPoint { get; set; }
    }

    /// <summary>
    /// 新定价样式子项
    /// </summary>
    public class NewPriceStyleItem
    {
        /// <summary>
        /// 字体宽度（Bold/Normal）
        /// </summary>
        [JsonProperty("font-weight")]
        public string FontWeight { get; set; }

        /// <summary>
        /// 字体样式（Italic/Normal）
        /// </summary>
        [JsonProperty("font-style")]
        public string FontStyle { get; set; }

        /// <summary>
        /// 文字装饰（删除线：Strikethru/Normal）
        /// </summary>
        [JsonProperty("text-decoration")]
        public string TextDecoration { get; set; }

        /// <summary>
        /// 字体颜色值（#开头的颜色值）
        /// </summary>
        [JsonProperty("color")]
        public string Color { get; set; }

        /// <summary>
        /// 字体大小（“16pt”/“20px/”20“/20）
        /// </summary>
        [JsonProperty("font-size")]
        public string FontSize { get; set; }

        /// <summary>
        /// 字体名称
        /// </summary>
        [JsonProperty("font-family")]
        public string FontFamily { get; set; }
    }
}
