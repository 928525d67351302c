namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.DriveCells
{
    /// <summary>
    /// Table and TableCell are fixed at 8 and 9, leaving a gap after QrCode, so stored values keep
    /// their meaning.
    /// </summary>
    public enum DriveCellType
    {
        /// <summary>
        /// 混合
        /// </summary>
        Unknown,

        Text,

        Image,

        Barcode,

        QrCode,

        /// <summary>
        /// 表格
        /// </summary>
        Table = 8,

        /// <summary>
        /// 表格中的单元格
        /// </summary>
        TableCell = 9
    }
}
