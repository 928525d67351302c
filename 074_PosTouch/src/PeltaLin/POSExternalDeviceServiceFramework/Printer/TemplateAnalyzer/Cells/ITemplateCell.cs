/*
 * A template cell only reports which kind of content it holds.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Cells
{
    public interface ITemplateCell
    {
        ContentType ContentType { get; }
    }
}
