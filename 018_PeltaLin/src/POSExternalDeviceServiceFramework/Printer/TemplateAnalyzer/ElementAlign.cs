/*
 * Unlike CellAlign, 0 here means no alignment and left starts at 1.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    public enum ElementAlign
    {
        None = 0,
        Left = 1,
        Center = 2,
        Right = 3
    }
}
