/*
 * Border line choices for drive cells, either Full or DottedLine.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.DriveCells
{
    public enum DriveBorderStyle
    {
        Full,
        DottedLine
    }
}
