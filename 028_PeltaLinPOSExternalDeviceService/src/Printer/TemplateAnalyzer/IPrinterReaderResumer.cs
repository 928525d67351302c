/*
 * Saves reader state as a string and restores it from that string.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    public interface IPrinterReaderResumer
    {
        string GetReaderInfo();
        void ResumeReaderInfo(string info);
    }
}
