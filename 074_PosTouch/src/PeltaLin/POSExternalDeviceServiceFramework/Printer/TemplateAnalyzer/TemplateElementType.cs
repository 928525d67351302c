namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    /// <summary>
    /// 模板中的微标签中文字类型
    /// </summary>
    public enum TemplateElementType
    {
        /// <summary>
        /// 图片
        /// </summary>
        Image,
        /// <summary>
        /// 二维码
        /// </summary>
        QRCode,
        /// <summary>
        /// 条码
        /// </summary>
        Barcode,
        /// <summary>
        /// 文本
        /// </summary>
        Text,
        /// <summary>
        /// 绝对值，（字体高度放大一倍）。
        /// </summary>
        DoubleTallText,
        /// <summary>
        /// 相对值，（字体高度放大一倍，宽度放大一倍）。
        /// </summary>
        DoubleTallWideText

    }
}
