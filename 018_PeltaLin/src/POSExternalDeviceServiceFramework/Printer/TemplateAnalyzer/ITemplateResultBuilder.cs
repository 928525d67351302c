/*
 * Accumulates template output by appending string pieces.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    public interface ITemplateResultBuilder
    {
        void Append(string data);
    }
}
