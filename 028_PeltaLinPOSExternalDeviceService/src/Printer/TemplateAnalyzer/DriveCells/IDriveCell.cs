namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.DriveCells
{
    /// <summary>
    /// 模板驱动器单元
    /// </summary>
    public interface IDriveCell
    {
        /// <summary>
        /// 单元格类型
        /// </summary>
        DriveCellType CellType { get; }
    }
}
