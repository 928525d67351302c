/*
 * Reports which products were printed for a cloud discount-code task without blocking the caller.
 * The constructor cleans the product UIDs once. UploadInBackground decides whether there is
 * anything to send and hands the work to the thread pool. The worker builds a single print-state
 * request, passes it to the discount-code task service, and logs instead of throwing on every
 * failure path.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace PeltaLin.LabelPriceTagModule
{
    public class CloudTaskPrintUpdater
    {
        private readonly long taskUid;
        private readonly List<long> productUids;

        public CloudTaskPrintUpdater(long taskUid, IEnumerable<long> productUids)
        {
            this.taskUid = taskUid;
            // A null input becomes an empty list, and zero, negative and repeated UIDs are
            // dropped, so [5, 0, 5, -2, 7] becomes [5, 7].
            this.productUids = (productUids ?? new List<long>()).Where(o => o > 0).Distinct().ToList();
        }

        public void UploadInBackground()
        {
            // With a non-positive task UID, or nothing left after filtering, no work item is
            // queued at all.
            if (taskUid <= 0 || productUids.Count == 0)
            {
                return;
            }

            ThreadPool.QueueUserWorkItem(_ => UploadPrintProductUids(productUids));
        }

        private void UploadPrintProductUids(List<long> productUids)
        {
            try
            {
                var service = ObjectsContainer.GetObject<IDiscountCodeTaskServices>(false);
                if (service == null)
                {
                    LoggerFactory.GetLogger().ErrorAsync("折扣码云端任务打印商品上传失败：服务不可用");
                    return;
                }

                var request = new DiscountCodeUpdatePrintStateRequestModel
                {
                    printState = new DiscountCodePrintStateUpdateModel
                    {
                        uid = UIdGenerator.CreateNew(),
                        cashierUid = Cashier.Current == null ? 0 : Cashier.Current.UId,
                        taskUid = taskUid,
                        taskState = 1,
                        printProductUids = productUids
                    }
                };

                string message;
                if (!service.UpdatePrintState(request, out message))
                {
                    LoggerFactory.GetLogger().ErrorAsync(string.Format("折扣码云端任务打印商品上传失败，任务UID：{0}，商品UID：{1}，原因：{2}",
                        taskUid, string.Join(",", productUids), message));
                }
            }
            catch (Exception ex)
            {
                // Every exception is caught here because one escaping a thread-pool work item
                // would end the process.
                LoggerFactory.GetLogger().ErrorAsync(string.Format("折扣码云端任务打印商品上传异常，任务UID：{0}，商品UID：{1}", taskUid, string.Join(",", productUids)), ex);
            }
        }
    }
}
