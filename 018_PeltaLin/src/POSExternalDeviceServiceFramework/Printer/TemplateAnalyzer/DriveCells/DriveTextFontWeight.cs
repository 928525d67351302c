namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.DriveCells
{
    /// <summary>
    /// 表示字体的粗细。
    /// </summary>
    public enum DriveTextFontWeight
    {
        /// <summary>
        /// 极细。
        /// </summary>
        Thin = 100,

        /// <summary>
        /// 极轻。
        /// </summary>
        ExtraLight = 200,

        /// <summary>
        /// 轻。
        /// </summary>
        Light = 300,

        /// <summary>
        /// 正常。
        /// </summary>
        Normal = 400,

        /// <summary>
        /// 中粗。
        /// </summary>
        Medium = 500,

        /// <summary>
        /// 半粗。
        /// </summary>
        DemiBold = 600,

        /// <summary>
        /// 粗。
        /// </summary>
        Bold = 700,

        /// <summary>
        /// 极粗。
        /// </summary>
        ExtraBold = 800,

        /// <summary>
        /// 重。
        /// </summary>
        Black = 900,

        /// <summary>
        /// 极重。
        /// </summary>
        ExtraBlack = 950
    }
}
