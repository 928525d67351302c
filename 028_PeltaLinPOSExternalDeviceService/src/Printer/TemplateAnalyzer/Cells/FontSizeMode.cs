/*
 * Selects text sizing: normal, doubled height, doubled width, both, or a custom font size.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Cells
{
    public enum FontSizeMode
    {
        //正常
        Normal = 0,
        //倍高
        DoubleTall = 1,
        //倍宽
        DoubleWide = 2,
        //倍高宽
        DoubleTallWide = 3,
        //自定义文字大小
        FontSize = 4

    }
}
