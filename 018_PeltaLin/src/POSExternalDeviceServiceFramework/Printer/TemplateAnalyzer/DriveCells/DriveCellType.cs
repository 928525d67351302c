namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.DriveCells
{
    /// <summary>
    /// 驱动中的Cell类型
    /// </summary>
    public enum DriveCellType
    {
        /// <summary>
        /// 未知
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// 文本
        /// </summary>
        Text = 1,

        /// <summary>
        /// 图片
        /// </summary>
        Image = 2,

        /// <summary>
        /// 条码
        /// </summary>
        Barcode = 3,

        /// <summary>
        /// 二维码
        /// </summary>
        QrCode = 4,

        /// <summary>
        /// 表格类型
        /// </summary>
        Table = 8,

        /// <summary>
        /// 表格列类型
        /// </summary>
        TableCell = 9
    }
}
