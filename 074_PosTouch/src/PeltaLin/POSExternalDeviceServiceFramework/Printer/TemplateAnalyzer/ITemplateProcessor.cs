/*
 * Builds a PeltalinPrintDocument from a model using a data reader.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    public interface ITemplateProcessor
    {
        PeltalinPrintDocument GetRowTemplates(object model, IPrintDataReader reader);
    }
}
