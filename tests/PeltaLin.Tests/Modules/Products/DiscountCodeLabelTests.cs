/*
 * Checks that CloudTaskPrintUpdater reports printed labels to the discount-code cloud task once,
 * listing each product a single time. The fake TaskServices records every UpdatePrintState request
 * and sets Done. It is mapped into InstanceFactory so that the background upload reaches it. Its
 * query methods throw because this path is not expected to use them. Two updaters run, with task 0
 * and task 88. The test waits for a report and then sleeps briefly, so any second report would
 * also show up.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.LabelPriceTagModule;
using Xunit;

namespace PeltaLin.Tests.Modules.Products
{
    public class DiscountCodeLabelTests
    {
        private class TaskServices : IDiscountCodeTaskServices
        {
            public readonly List<DiscountCodeUpdatePrintStateRequestModel> Sent = new List<DiscountCodeUpdatePrintStateRequestModel>();
            public readonly ManualResetEventSlim Done = new ManualResetEventSlim();
            public DiscountCodeTaskPageResult QueryTaskPage(DiscountCodeTaskPageRequestModel r, out string msg) { throw new NotSupportedException(); }
            public DiscountCodeTaskProductPageResult QueryTaskProductPage(DiscountCodeTaskProductPageRequestModel r, out string msg) { throw new NotSupportedException(); }
            public bool UpdatePrintState(DiscountCodeUpdatePrintStateRequestModel r, out string msg)
            {
                msg = null;
                // The lock guards the list, because the upload calls this from a background
                // thread.
                lock (Sent) Sent.Add(r);
                Done.Set();
                return true;
            }
        }

        [Fact]
        public void PrintedLabels_AreReportedToTheCloudTask_OncePerProduct()
        {
            var services = new TaskServices();
            InstanceFactory.Current.MapDelegate<IDiscountCodeTaskServices>(() => services);

            // Task 0 is expected to send nothing. Assert.Single below proves that only the task-88
            // report arrived.
            new CloudTaskPrintUpdater(0, new long[] { 5 }).UploadInBackground();       // no task: nothing sent
            new CloudTaskPrintUpdater(88, new long[] { 5, 0, 5, -2, 7 }).UploadInBackground();

            Assert.True(services.Done.Wait(5000));
            Thread.Sleep(200);
            var sent = Assert.Single(services.Sent);
            Assert.Equal(88, sent.printState.taskUid);
            Assert.Equal(1, sent.printState.taskState);
            // From 5, 0, 5, -2 and 7, only the positive uids remain, each once and in first-seen
            // order, which gives 5 and 7.
            Assert.Equal(new long[] { 5, 7 }, sent.printState.printProductUids);
        }
    }
}
