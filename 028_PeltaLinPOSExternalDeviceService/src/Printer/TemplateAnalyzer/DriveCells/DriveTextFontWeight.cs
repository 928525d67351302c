namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.DriveCells
{
    /// <summary>
    /// The values follow the usual CSS-style weight scale from 100 to 950, which maps directly onto
    /// WPF font weights.
    /// </summary>
    public enum DriveTextFontWeight
    {
        /// <summary>
        /// 模糊
        /// </summary>
        Thin = 100,

        ExtraLight = 200,

        /// <summary>
        /// 淡色
        /// </summary>
        Light = 300,

        /// <summary>
        /// 常规
        /// </summary>
        Normal = 400,

        /// <summary>
        /// 插入
        /// </summary>
        Medium = 500,

        DemiBold = 600,

        /// <summary>
        /// 加重
        /// </summary>
        Bold = 700,

        ExtraBold = 800,

        /// <summary>
        /// 超粗
        /// </summary>
        Black = 900,

        ExtraBlack = 950
    }
}
