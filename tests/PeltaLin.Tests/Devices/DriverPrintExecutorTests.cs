using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace PeltaLin.Tests.Devices
{
    using PeltaLin.Core;
    using PeltaLin.Domain.Repositories.Implementations;
    using PeltaLin.POSExternalDeviceServiceFramework.Printer;

    /// <summary>The driver executor's waits on the task before, as GDIPrinter makes them.</summary>
    public class DriverPrintExecutorTests
    {
        [Fact]
        public void WaitingForAStartAlreadySignalledReturns()
        {
            InstanceFactory.Current.MapDelegateIfNotExit<IPrintTaskRepository>(() => new PrintHistoryRepository());
            var preTask = new PrintTask { Id = "P-1", PrintStartAsyncState = new AutoResetEvent(false) };
            preTask.PrintStartAsyncState.Set(); // its worker has begun printing it

            var returned = Task.Run(() => new DriverPrintExecutor().WaitForPrintStart(preTask)).Wait(3000);
            preTask.PrintStartAsyncState.Set();

            Assert.True(returned);
        }
    }
}
