/*
 * Decides, before a stocktaking is started, which kinds of unfinished documents still exist,
 * collecting them as flags on one result object. Check runs three independent checks in a fixed
 * order: acceptance sheets, discard-inventory records and stock-flow documents, each adding its
 * own flag to the same result. Each check catches and logs its own exceptions, so one failing
 * source does not stop the others, but a failed check adds no flag and so reports nothing pending.
 * The stock-flow check also drops locally synced orders whose stock flow the service reports as
 * confirmed.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PosTouch.ViewModels.Stock
{
    /// <summary>
    /// Accumulates pending document kinds as a flag set; whether the set counts as pending is
    /// decided by the policy class, not here.
    /// </summary>
    public class StocktakingPendingDocumentCheckResult
    {
        public StocktakingPendingDocumentType PendingTypes { get; set; }

        public bool HasPendingDocument
        {
            get { return StocktakingPendingDocumentPolicy.HasPendingDocument(PendingTypes); }
        }

        public void Add(StocktakingPendingDocumentType pendingType)
        {
            // Bitwise OR keeps the flags added earlier, so adding the same kind twice leaves the
            // set unchanged.
            PendingTypes |= pendingType;
        }
    }

    public class StocktakingPendingDocumentChecker
    {
        public StocktakingPendingDocumentCheckResult Check()
        {
            var result = new StocktakingPendingDocumentCheckResult();
            CheckAcceptance(result);
            CheckDiscardInventory(result);
            CheckStockFlow(result);
            return result;
        }

        private void CheckAcceptance(StocktakingPendingDocumentCheckResult result)
        {
            try
            {
                var chainStoreRepo = ObjectsContainer.GetObject<IChainStoreReceiveSheetRepository>();
                if (chainStoreRepo.GetChainStoreReceiveSheetCountForState("0") > 0)
                {
                    result.Add(StocktakingPendingDocumentType.Acceptance);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(PeltaLin.LocalizeExtensions.Localize("盘点前检查订货验收未完成单据失败"), ex);
            }
        }

        private void CheckDiscardInventory(StocktakingPendingDocumentCheckResult result)
        {
            try
            {
                // Captured once so that the start and end of the query window derive from the same
                // instant.
                var now = DateTime.Now;
                var discardInventoryService = ObjectsContainer.GetObject<IDiscardInventoryServices>();
                var response = discardInventoryService.QueryDiscardInventories(new QueryDiscardInventoriesRequestModel
                {
                    startTime = StocktakingPendingDocumentPolicy.GetDiscardInventoryQueryStartTime(now),
                    endTime = now
                });
                // A null response or null data list is treated as nothing pending rather than as
                // an error.
                if (response != null &&
                    response.data != null &&
                    response.data.Any(StocktakingPendingDocumentPolicy.IsPendingDiscardInventory))
                {
                    result.Add(StocktakingPendingDocumentType.DiscardInventory);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(PeltaLin.LocalizeExtensions.Localize("盘点前检查报损未完成单据失败"), ex);
            }
        }

        private void CheckStockFlow(StocktakingPendingDocumentCheckResult result)
        {
            bool hasStockFlowPendingDocument = false;
            try
            {
                // Orders of all these sync types are gathered, but the filter below can only
                // remove those whose type is not 160.
                var types = new[] { 12, 13, 160, 16 };
                var allOrders = PosTouch.DAL.SyncService.GetAllSyncList(types, true);
                // A failure while filtering is logged inside TryFilterOperatedOrder and the list
                // is then counted unfiltered, so already confirmed orders can still raise the
                // flag.
                TryFilterOperatedOrder(allOrders);
                hasStockFlowPendingDocument = allOrders != null && allOrders.Count > 0;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(PeltaLin.LocalizeExtensions.Localize("盘点前检查本地调拨货流未完成单据失败"), ex);
            }

            // Runs even when the block above threw; the flag is then still false and only the two
            // notification lists decide.
            try
            {
                var repo = ObjectsContainer.GetObject<IProductArrivalRepository>();
                var returnNotify = repo.GetStockFlowOutReturnNotifys();
                var notify = repo.GetStockFlowOutNotifys();
                hasStockFlowPendingDocument = hasStockFlowPendingDocument ||
                                              (returnNotify != null && returnNotify.Count > 0) ||
                                              (notify != null && notify.Count > 0);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(PeltaLin.LocalizeExtensions.Localize("盘点前检查调拨出库通知失败"), ex);
            }

            // Both the synced orders and the notifications feed the single StockFlow flag.
            if (hasStockFlowPendingDocument)
            {
                result.Add(StocktakingPendingDocumentType.StockFlow);
            }
        }

        private void TryFilterOperatedOrder(List<SyncContent> allOrders)
        {
            try
            {
                FilterOperatedOrder(allOrders);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(PeltaLin.LocalizeExtensions.Localize("盘点前过滤已确认调拨货流失败"), ex);
            }
        }

        private void FilterOperatedOrder(List<SyncContent> allOrders)
        {
            // Removes from allOrders, in place, every order whose stock flow the service reports
            // as confirmed; an empty or null list needs no service call.
            if (allOrders == null || allOrders.Count == 0)
            {
                return;
            }

            var operateResult = new Dictionary<long, long>();
            // If several orders share a StockFlowId, the last one's UId overwrites the others in
            // the map, so only that order can be removed for it.
            var uploadedOrders = allOrders.Where(o => o.SyncTypeNumber != 160L && o.StockFlowId > 0);
            foreach (var order in uploadedOrders)
            {
                operateResult[order.StockFlowId] = order.UId;
            }

            const int batchSize = 200;
            var stockFlowIds = operateResult.Keys.ToList();
            var stockFlowService = ObjectsContainer.GetObject<IStockFlowServices>();
            // Queries the service in batches of at most 200 ids; 450 ids, for example, go out as
            // 200, 200 and 50.
            while (stockFlowIds.Count > 0)
            {
                var batchIds = stockFlowIds.GetRange(0, Math.Min(batchSize, stockFlowIds.Count));
                var stockFlows = stockFlowService.QueryStockFlowByUids(batchIds);
                if (stockFlows != null && stockFlows.Count > 0)
                {
                    var removeList = new List<long>();
                    foreach (var stockFlow in stockFlows)
                    {
                        if (stockFlow.confirmed != 0 && operateResult.ContainsKey(stockFlow.id))
                        {
                            removeList.Add(operateResult[stockFlow.id]);
                        }
                    }
                    if (removeList.Count > 0)
                    {
                        allOrders.RemoveAll(o => removeList.Contains(o.UId));
                    }
                }
                // The ids just sent are dropped even when the service returns nothing, so the list
                // shrinks on every pass and the loop ends.
                stockFlowIds.RemoveRange(0, batchIds.Count);
            }
        }
    }
}
