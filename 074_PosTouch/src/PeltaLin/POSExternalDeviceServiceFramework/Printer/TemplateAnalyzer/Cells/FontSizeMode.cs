/*
 * Font sizing choices for a cell; Normal is 0, the default value.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Cells
{
    public enum FontSizeMode
    {
        Normal,
        DoubleTall,
        DoubleWide,
        DoubleTallWide,
        FontSize
    }
}
