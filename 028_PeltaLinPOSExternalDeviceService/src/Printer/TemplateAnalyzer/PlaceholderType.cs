/*
 * Lists the five placeholder kinds, numbered 0 to 4 in declaration order.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    public enum PlaceholderType
    {
        Block,
        CheckVisible,
        DoubleHeight,
        DoubleSize,
        Any,
    }
}
