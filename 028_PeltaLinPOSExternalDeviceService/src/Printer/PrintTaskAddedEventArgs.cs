/*
 * Event data for an added print task, carrying the task and its adapter.
 */
using System;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    public class PrintTaskAddedEventArgs : EventArgs
    {
        public PrintTask PrintTask { get; set; }
        public IPrintAdapter PrintAdapter { get; set; }
    }    
}
