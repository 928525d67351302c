namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.DriveCells
{
    /// <summary>
    /// Full (0) is the default.
    /// </summary>
    public enum DriveBorderStyle
    {
        /// <summary>
        /// 全线
        /// </summary>
        Full,

        /// <summary>
        /// 虚线
        /// </summary>
        DottedLine
    }
}
