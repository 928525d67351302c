/*
 * Checks that the batch-inventory notification subscriber passes a valid message on to the product
 * service and drops invalid ones. The test starts the till through TillStart and maps
 * IProductServices to a recording subclass. It then sends three messages: one with batchOperateId
 * 0, one that is not JSON, and one valid one. The recorder keeps the arguments, counts the calls
 * and sets an event, and the test waits on that event. A short sleep afterwards lets any late
 * extra call be counted. The mapping is removed in finally.
 */
using System.Threading;
using FenlaTra.Entity;
using PeltaLin.Core;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Services.Implementations;
using PeltaLin.ProductModule.Models;
using Xunit;

namespace PeltaLin.Tests.Modules.Products
{
    [Collection("Domain database")]
    public class BatchOperateInventoryNoticeTests : System.IDisposable
    {
        private readonly PeltaLin.Tests.PosTouch.TillStart till = new PeltaLin.Tests.PosTouch.TillStart();

        public void Dispose()
        {
            till.Dispose();
        }

        [Fact]
        public void Notice_SyncsTheBatchPartition_AndDropsInvalidContent()
        {
            var services = new RecordingProductServices();
            // The delegate returns the same recorder for every lookup, so the test can read what
            // the subscriber passed.
            InstanceFactory.Current.MapDelegateIfExitReplace<IProductServices>(() => services);
            try
            {
                var subscriber = new BatchOperateInventoryNotifySubscriber();

                subscriber.Process(new NotifyMessage { MessageContent = "{\"batchOperateId\":0,\"partition\":3}" }, null);
                subscriber.Process(new NotifyMessage { MessageContent = "not json" }, null);
                subscriber.Process(new NotifyMessage { MessageContent = "{\"batchOperateId\":12,\"partition\":3}" }, null);

                // If no call arrives within five seconds, Wait returns false and the test fails
                // instead of hanging.
                Assert.True(services.Called.Wait(5000));
                Assert.Equal(12, services.BatchOperateId);
                Assert.Equal(3, services.Partition);
                Assert.Equal(799, services.NotifyType);
                Thread.Sleep(200);
                Assert.Equal(1, services.Calls);
            }
            finally
            {
                InstanceFactory.Current.RemoveMap<IProductServices>(null);
            }
        }

        /// <summary>
        /// Listing IProductServices again remaps the interface to this class's new method. Without
        /// it, calls made through the interface would reach the base method that new only hides.
        /// </summary>
        private class RecordingProductServices : ProductServices, IProductServices
        {
            public readonly ManualResetEventSlim Called = new ManualResetEventSlim();
            public long BatchOperateId;
            public int Partition;
            public int NotifyType;
            public int Calls;

            public new bool SyncBatchOperateInventory(long batchOperateId, int partition, int notifyType, string messageContent, out string errorMessage)
            {
                BatchOperateId = batchOperateId;
                Partition = partition;
                NotifyType = notifyType;
                // Interlocked keeps the count right even if calls arrive on more than one thread.
                Interlocked.Increment(ref Calls);
                Called.Set();
                errorMessage = null;
                return true;
            }
        }
    }
}
