/*
 * Event data for a failed print: the message, the task and the adapter involved.
 */
using System;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    public class PrintErrorEventArgs : EventArgs
    {
        public string Message { get; set; }
        public PrintTask PrintTask { get; set; }
        public IPrintAdapter PrintAdapter { get; set; }
    }
}
