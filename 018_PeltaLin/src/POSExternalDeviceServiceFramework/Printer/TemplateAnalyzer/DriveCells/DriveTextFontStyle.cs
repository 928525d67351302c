namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.DriveCells
{
    /// <summary>
    /// 表示字体的样式
    /// </summary>
    public enum DriveTextFontStyle
    {
        /// <summary>
        /// No explicit values: Normal is 0, Oblique is 1 and Italic is 2.
        /// </summary>
        Normal,

        /// <summary>
        /// 文本笔划走向仅受到轻微错切（通常为顺时针）。
        /// </summary>
        Oblique,

        /// <summary>
        /// 文本笔划倾斜，清晰可见。
        /// </summary>
        Italic
    }
}
