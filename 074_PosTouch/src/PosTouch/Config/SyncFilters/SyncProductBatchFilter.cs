/*
 * Handles pushed product-batch sync records. The filter converts each record to a SyncProductBatch
 * and logs it as JSON. For an enabled batch with a production date, it then refreshes that batch's
 * shelf-life window. The window comes from the JSON best-before rules on the product's category,
 * whose hour offsets are applied to the production date. The result is upserted through a
 * repository from InstanceFactory, or the batch's row is deleted when no window is computed, and
 * errors in either method are logged instead of thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using cn.dalrerio.peltalin.sync;
using PeltaLin.Domain.Objects;
using PeltaLin.Core;
using PeltaLin.Domain.Repositories;
using PeltaLin.Core.Json;

namespace PosTouch.Config.SyncFilters
{
    public class SyncProductBatchFilter:ISyncFilter
    {

        public IEnumerable<string> FilterSyncEntitieNames
        {
            get
            {
                // Only the short type name is listed, so matching is by class name without
                // namespace.
                return new[] { typeof(cn.dalrerio.peltalin.sync.entity.SyncProductBatch).Name };
            }
        }

        /// <summary>
        /// 筛选某个状态
        /// </summary>
        public PeltaLin.Domain.Objects.SyncState FilterInState
        {
            get { return SyncState.Unsynced; }
        }

        public SyncEntry SyncEntry { get; set; }

        

        /// <summary>
        /// 筛选
        /// </summary>
        public bool Filter(SyncDefinitionItem data)
        {
            try
            {
                // A null record or any exception yields false, while a record that converts to
                // null still returns true after logging.
                if (data == null)
                {
                    return false;
                }
                var item = PeltaLin.Domain.Objects.SyncToSyncEntity.ToSyncEntity<cn.dalrerio.peltalin.sync.entity.SyncProductBatch>(data);

                if (item == null)
                    PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().Info("接到SyncProductBatch推送，数据内容为空");
                else
                {
                    PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().InfoFormat("接到SyncProductBatch推送，数据信息:{0}",
                        PeltaLin.Core.Json.JsonHelper.ToJson(item)
                        );

                    

                    // A missing stock value is passed as 0, which makes the helper skip the upsert
                    // and delete the batch's row; disabled batches and batches without a
                    // production date leave existing rows untouched.
                    if (item.enabled == 1 && item.productionDate.HasValue)
                    {
                        //不管是有效期 还是 效期管理 都 进行一次保质期的更新
                        AddOrUpdateProductBestBeforeForBatch(item.uid, item.productUid, item.currentStock.GetValueOrDefault(), item.productionDate);
                    } 
                }
                return true;
            }
            catch (Exception ex)
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }
            return false;
        }


        //添加或者更新批次的到质期
        private bool AddOrUpdateProductBestBeforeForBatch(long uid, long productUid, decimal currentStock, DateTime? productionDate)
        {
            bool lRel = false;
            try
            {
                // Returns false here without deleting, so any existing row for the batch stays as
                // it is.
                if (productUid == 0 || productionDate.HasValue == false)
                    return lRel;

                var catRepository = InstanceFactory.Current.GetInstance<ICateRepository>();
                var cate = catRepository.GetCateByProductUId(productUid);

                var productBestBeforeForBatchRepository = InstanceFactory.Current.GetInstance<IProductBestBeforeForBatchRepository>();

                // cate is null when no category is found for the product; the null-conditional
                // checks then fail and the delete path below runs.
                if (currentStock > 0 && cate?.enableBestBefore == 1 && !string.IsNullOrEmpty(cate?.bestBeforeSetting))
                {
                    var setting = PeltaLin.Core.Json.JsonHelper.ToObject<List<BestBeforeSetting>>(cate.bestBeforeSetting);
                    if (setting?.Count() > 1)//至少两个数据
                    {
                        //最后一个数据  负数  
                        var theEndData = setting.Last();
                        //第一个数据 正数
                        int min = theEndData.min;
                        // The upper offset is read only when exactly three rules exist; with two
                        // rules, max is 0 and beforeDateTime equals the production date. For
                        // example, a production time of 08:00 with a first max of 24 and a last
                        // min of -12 gives a before time of 08:00 the next day and an after time
                        // of 20:00 the day before.
                        var theFirstData = setting.Count() == 3 ? setting.First() : null;
                        int max = theFirstData == null ? 0 : theFirstData.max;

                        ProductBestBeforeForBatch pBestBeforeForBatch = new ProductBestBeforeForBatch()
                        {
                            productBatchUid = uid,
                            productUid = productUid,
                            beforeDateTime = productionDate.Value.AddHours(max),
                            afterDateTime = productionDate.Value.AddHours(min),
                        };

                        lRel = productBestBeforeForBatchRepository.AddOrUpdateProductBestBeforeForBatch(new List<ProductBestBeforeForBatch>() { pBestBeforeForBatch });
                    }
                }

                // Any path that did not store a window (no stock, rules off, fewer than two
                // entries, or the store returned false) removes this batch's shelf-life row; the
                // product's other batches keep theirs.
                if(lRel==false)
                     lRel = productBestBeforeForBatchRepository.DeleteProductBestBeforeForBatchForBatchUid(uid);
            }
            catch (Exception ex)
            {
                // Any exception returns false, since lRel is only assigned when a repository call
                // completes.
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }
            return lRel;
        }


    }
}
