/*
 * Groups several print tasks into one task that enumerates them in the order they were added.
 */
using System;
using System.Collections.Generic;


namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    public class MultiPrintTask : PrintTask, System.Collections.IEnumerable
    {
        private System.Collections.Generic.List<PrintTask> tasks = new System.Collections.Generic.List<PrintTask>();

        public object Current { get; set; }

        public void AddTask(PrintTask printTask)
        {
            // Any group, including a subclass of it, is refused, so enumeration yields only single
            // tasks; null passes this check and is stored.
            if (printTask is MultiPrintTask)
                throw new ArgumentException();

            this.tasks.Add(printTask); 
        }

        public System.Collections.IEnumerator GetEnumerator()
        {
            return tasks.GetEnumerator();
        }
    }
}
