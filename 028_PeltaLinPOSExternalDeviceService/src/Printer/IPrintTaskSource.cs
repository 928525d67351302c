/*
 * Read-only view of where a print task comes from: its default PrintAction, order, table and
 * printer identifiers, Sn, and product descriptions and uids.
 */
using System.Collections.Generic;
using PeltaLin.Infrastructure;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    public interface IPrintTaskSource
    {
        PrintAction DefaultPrintAction { get; }
        List<long> HangOrderUids { get; }
        string WebOrderNo { get; }
        string Sn { get; }
        long? TableUid { get; }
        long? PrinterUid { get; }
        List<string> ProductDescs { get; }
        List<long> ProductUids { get; }
    }
}
