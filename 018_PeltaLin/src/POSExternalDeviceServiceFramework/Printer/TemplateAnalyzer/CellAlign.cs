/*
 * Horizontal cell alignment as bytes: left 0, center 1, right 2.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    public enum CellAlign : byte
    {
        Left = 0,

        Center = 1,

        Right = 2
    }
}
