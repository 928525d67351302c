/*
 * Element font size steps from 0 for normal up to 3 for super large.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    public enum ElementFontSize
    {
        Normal = 0,
        Middle = 1,
        Large = 2,
        SuperLarge = 3
    }
}
