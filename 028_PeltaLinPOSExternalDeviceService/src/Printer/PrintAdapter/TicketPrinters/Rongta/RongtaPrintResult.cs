/*
 * Bit flags for a printer status word. LowerPaper (0x300) and NoPager (0xC00) each cover two bits,
 * so HasFlag needs both bits set.
 */
using System;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.TicketPrinters.Rongta
{
    [Flags]
    internal enum RongtaPrintResult : int
    {
        Online = 0x8000000,
        PrinterOpened = 0x20000000,
        LowerPaper = 0x300,
        NoPager = 0xC00,
        PrintNotFinished = 0x2000,
        Printing = 0x4000,
        CleanForbidFinished = 0x20,
        ForbitAfterError = 0x40,

    }
}
