/*
 * Collects template output as string pieces, one Append call per piece.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    public interface ITemplateResultBuilder
    {
        void Append(string data);
    }
}
