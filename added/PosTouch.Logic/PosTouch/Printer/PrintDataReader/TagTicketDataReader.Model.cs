using System;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;

namespace PosTouch.Printer.PrintDataReader
{
    /// <summary>
    /// The model-storing part of IPrinterInfoProvider that the built device framework asks for: a
    /// ticket's model is kept with its print task in the retry form of PrinterRetryUtils
    /// ("1;FullName,Assembly;json"), which the print-history reprint reads back.
    /// </summary>
    public abstract partial class TagTicketDataReader
    {
        string IPrinterInfoProvider.GetTypeName(Type type)
        {
            return PrinterRetryUtils.GetTypeName(type);
        }

        string IPrinterInfoProvider.SerializeModel(object model)
        {
            return PrinterRetryUtils.SerializeModel(model);
        }

        object IPrinterInfoProvider.DeserializeModel(string content)
        {
            return PrinterRetryUtils.DeserializeModel(content);
        }
    }
}
