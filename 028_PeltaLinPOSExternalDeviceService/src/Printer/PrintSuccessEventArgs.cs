/*
 * Event data for a successful print: the task and the adapter that printed it.
 */
using System;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    public class PrintSuccessEventArgs : EventArgs
    {
        public PrintTask PrintTask { get; set; }
        public IPrintAdapter PrintAdapter { get; set; }
    }
}
