namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.DriveCells
{
    /// <summary>
    /// 驱动中的单元格接口
    /// </summary>
    public interface IDriveCell
    {
        /// <summary>
        /// 获取单元格类型
        /// </summary>
        DriveCellType CellType { get; }
    }
}
