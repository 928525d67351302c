/*
 * Runs the RFID print executor against an SDK that never connects. It swaps the private SDK field
 * of the shared RFIDPrintProtocols.Current through reflection and puts the old one back in
 * finally. Restart runs twice on a scheduler that executes work on the calling thread, and the
 * count of connect attempts shows whether each Restart tried again.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace PeltaLin.Tests.Devices
{
    using PeltaLin.Core;
    using PeltaLin.Domain.Repositories.Implementations;
    using PeltaLin.POSExternalDeviceServiceFramework.Printer;
    using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
    using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Cells;

    /// <summary>The RFID executor started while its printer cannot be reached.</summary>
    public class PrintExecutorForRFIDTests
    {
        [Fact]
        public void ARestartAfterAFailedConnectStartsTheWorkerAgain()
        {
            InstanceFactory.Current.MapDelegateIfNotExit<IPrintTaskRepository>(() => new PrintHistoryRepository());
            // RFIDPrintProtocols.Current is shared, so leaving the stub in place would reach every
            // later test that prints RFID labels.
            var sdkField = typeof(RFIDPrintProtocols).GetField("SDK", BindingFlags.Instance | BindingFlags.NonPublic);
            var old = sdkField.GetValue(RFIDPrintProtocols.Current);
            var sdk = new UnreachableSdk();
            sdkField.SetValue(RFIDPrintProtocols.Current, sdk);
            try
            {
                var executor = new PrintExecutorForRFID();
                // the scheduler runs the started worker at once, as when it runs before Restart's next line
                Task.Factory.StartNew(executor.Restart, CancellationToken.None, TaskCreationOptions.None, new AtOnceScheduler()).Wait();
                Task.Factory.StartNew(executor.Restart, CancellationToken.None, TaskCreationOptions.None, new AtOnceScheduler()).Wait();

                // Two connect attempts mean the second Restart started the worker again although
                // the first connect failed; with both connects failing, IsActive is false.
                Assert.Equal(2, sdk.Connects);
                Assert.False(executor.IsActive);
            }
            finally
            {
                sdkField.SetValue(RFIDPrintProtocols.Current, old);
            }
        }

        /// <summary>
        /// Runs each queued task at once on the thread that queues it. Tasks started from inside
        /// one through the default factory take TaskScheduler.Current, which is this scheduler, so
        /// they run before the starting call returns.
        /// </summary>
        private class AtOnceScheduler : TaskScheduler
        {
            protected override void QueueTask(Task task) => TryExecuteTask(task);
            protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued) => TryExecuteTask(task);
            protected override IEnumerable<Task> GetScheduledTasks() => new Task[0];
        }

        private class UnreachableSdk : IRFIDPrinterSDK
        {
            /// <summary>
            /// Counts calls to ConnectionToDevice, every one of which returns false.
            /// </summary>
            public int Connects;
            public bool ConnectionToDevice() { Connects++; return false; }
            public bool CloseToDevice() => true;
            public bool InitLabelHeader(float height, float width) => false;
            public void PrintText(string content, Font font, RecF recf, CellAlign align, string colorString, int deg) { }
            public void PrintImage(Bitmap bmp, string imgFileName, RecF recf) { }
            public void PrintBarcode(BarcodeCell barcodeCell, Font font, RecF recf, int deg) { }
            public void PrintRFIDText(RFIDCell rfidCell) { }
            public bool PrintLabel() => false;
        }
    }
}
