/*
 * Contract for one printer connection: Premise tests whether a PrintAction applies to it, and
 * Print sends a PrintTask and reports success as a bool.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    /// <summary>
    /// 打印机连接类
    /// </summary>
    public interface IPrintAdapter
    {
        PrintAdapterType PrintAdapterType { get;}
        bool Premise(PrintAction printAction);
        PrintAdapterSettings Settings { get; set; }
        bool Print(PrintTask printTask);
        string GetPrintAdapterId(PrintAction printAction);
    }
}
