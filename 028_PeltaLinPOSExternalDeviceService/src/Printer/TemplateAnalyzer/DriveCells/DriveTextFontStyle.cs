namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.DriveCells
{
    /// <summary>
    /// 斜体样式
    /// </summary>
    public enum DriveTextFontStyle
    {
        /// <summary>
        /// 正常
        /// </summary>
        Normal,
        /// <summary>
        /// 倾斜
        /// </summary>
        Oblique,
        /// <summary>
        /// 斜体
        /// </summary>
        Italic
    }
}
