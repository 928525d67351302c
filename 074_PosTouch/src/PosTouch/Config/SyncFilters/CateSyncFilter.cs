/*
 * Handles pushed SyncCate data-change items by rebuilding per-batch best-before windows for the
 * product they name. Filter logs the received entity. It then passes the product uid, the enable
 * flag and the setting JSON to AddOrUpdateProductBestBeforeForBatch. That helper reads the
 * product's batches and computes a window for each batch from its production date. It writes the
 * windows through the batch best-before repository and refreshes the category selector. When
 * nothing gets written, it deletes the product's stored windows instead.
 */
using cn.dalrerio.peltalin.sync;
using cn.dalrerio.peltalin.sync.entity;
using Newtonsoft.Json;
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PosTouch.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PosTouch.Config.SyncFilters
{
    class CateSyncFilter : ISyncFilter
    {
        public IEnumerable<string> FilterSyncEntitieNames
        {
            get
            {
                return new string[] { "SyncCate" };
            }
        }
        public SyncState FilterInState => SyncState.DataChange;
        public bool Filter(cn.dalrerio.peltalin.sync.SyncDefinitionItem data)
        {
            if (data == null)
                return false;
            // A non-null item is reported as handled (true) even when the entity is empty or the
            // update fails, because the helper's boolean result is never read here.
            var sc = data.ToSyncEntity<SyncCate>();
            if (sc == null)
            {
                LoggerFactory.GetLogger().Info("接到SyncCate推送，数据内容为空");
            }
            else
            {
                LoggerFactory.GetLogger().InfoFormat("接到SyncCate推送，数据信息:{0}", JsonHelper.ToJson(sc));

                // A null productUid becomes 0, and the helper returns false for 0 before resolving
                // any repository.
                AddOrUpdateProductBestBeforeForBatch(sc.productUid??0,sc.enableBestBefore, sc.bestBeforeSetting);
            }

            return true;
        }

        private bool AddOrUpdateProductBestBeforeForBatch(long productUid, int enableBestBefore,string bestBeforeSetting)
        {
            bool successd = false;
            try
            {
                if (productUid == 0)
                    return successd;
                var productBestBeforeForBatchRepository = InstanceFactory.Current.GetInstance<IProductBestBeforeForBatchRepository>();
                if (enableBestBefore == 1 && !string.IsNullOrEmpty(bestBeforeSetting))
                {
                    var productBestBeforeForBatchs = JsonHelper.ToObject<List<BestBeforeSetting>>(bestBeforeSetting);
                    // The setting list needs at least two entries; with one entry or none, no
                    // windows are written and the product's windows are deleted further down.
                    if (productBestBeforeForBatchs != null && productBestBeforeForBatchs.Count() > 1)
                    {
                        var productBatchs = InstanceFactory.Current.GetInstance<IProductBatchRepository>()
                                                               .GetByProductUid(productUid);
                        if (productBatchs != null && productBatchs.Any())
                        {
                            // The start offset is the last entry's min. The end offset is the
                            // first entry's max only when there are exactly three entries, and 0
                            // otherwise. For example, take three entries with first max 72 and
                            // last min 24, and a production date of day 1 at 10:00. Then
                            // afterDateTime is day 2 at 10:00 and beforeDateTime is day 4 at
                            // 10:00. With two entries, beforeDateTime equals the production date.
                            var minNum = productBestBeforeForBatchs.Last().min;
                            var maxNum = productBestBeforeForBatchs.Count() == 3 ? productBestBeforeForBatchs.First().max : 0;
                            List<ProductBestBeforeForBatch> productBestBeforeForBatchList = new List<ProductBestBeforeForBatch>();
                            foreach (var item in productBatchs)
                            {
                                // Batches without a production date get no window and are left out
                                // of the list sent to the repository.
                                if (item.productionDate != null)
                                {
                                    ProductBestBeforeForBatch productBestBeforeForBatch = new ProductBestBeforeForBatch()
                                    {
                                        productBatchUid = item.uid,
                                        productUid = item.productUid,
                                        beforeDateTime = item.productionDate.Value.AddHours(maxNum),
                                        afterDateTime = item.productionDate.Value.AddHours(minNum)
                                    };
                                    productBestBeforeForBatchList.Add(productBestBeforeForBatch);
                                }
                            }
                            successd = productBestBeforeForBatchRepository.AddOrUpdateProductBestBeforeForBatch(productBestBeforeForBatchList);
                        }
                        // The selector reloads whenever the setting list has more than one entry,
                        // even if the product has no batches and nothing was written.
                        CategoryProductSelectorViewModel.Current.Load();//刷新左侧保质期标记
                    }
                }
                // A disabled setting, an empty or short setting, no batches, or a write that
                // reports false all end here, so the product's existing windows are removed rather
                // than left stale.
                if (!successd)
                {
                    successd = productBestBeforeForBatchRepository.DeleteProductBestBeforeForBatchForProductUid(productUid);
                }
            }
            catch(Exception ex)
            {
                // An exception skips the delete step, and the method returns whatever successd
                // held when the exception was thrown.
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }
            return successd;
        }
    }
}
