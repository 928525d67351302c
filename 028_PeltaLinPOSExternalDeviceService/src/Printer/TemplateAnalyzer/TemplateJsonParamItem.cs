using System;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    /// <summary>
    /// One widget of a JSON label template. All positions and sizes are in millimetres.
    /// </summary>
    [Serializable]
    public class TemplateJsonParamItem
    {
        /// <summary>
        /// 部件类型
        /// </summary>
        public string WidgetType { get; set; }
        /// <summary>
        /// 渲染内容
        /// </summary>
        public string ShowText { get; set; }
        /// <summary>
        /// 属性名
        /// </summary>
        public string Key { get; set; }
        /// <summary>
        /// 横向坐标值，单位mm
        /// </summary>
        public float X { get; set; }
        /// <summary>
        /// 纵向坐标值，单位mm
        /// </summary>
        public float Y { get; set; }
        /// <summary>
        /// 模板要素宽度，单位mm
        /// </summary>
        public float Width { get; set; }
        /// <summary>
        /// 模板要素高度，单位mm
        /// </summary>
        public float Height { get; set; }

        /// <summary>
        /// 字体族名称
        /// </summary>
        public string FontFamily { get; set; }
        /// <summary>
        /// 字体粗细
        /// </summary>
        public string FontWeight { get; set; }
        /// <summary>
        /// 字号
        /// </summary>
        public float FontSize { get; set; }
        /// <summary>
        /// 字体样式
        /// </summary>
        public string FontStyle { get; set; }
        /// <summary>
        /// 字符间距
        /// </summary>
        public string LetterSpacing { get; set; }
        /// <summary>
        /// /行高
        /// </summary>
        public string LineHeight { get; set; }
        /// <summary>
        /// 文本水平对齐方式
        /// </summary>
        public string TexAlign { get; set; }
        /// <summary>
        /// 装饰线类型
        /// </summary>
        public string TextDecoration { get; set; }


        /// <summary>
        /// 图片链接
        /// </summary>
        public string ImgUrl { get; set; }
    }
}
