/*
 * Reports whether product names take a full line, and identifies product-name fields by name.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    public interface IProductNameFullLineProvider
    {
        bool IsProductNameFullLine { get; }
        bool IsProductNameField(string fieldName);
    }
}
