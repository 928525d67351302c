/*
 * Splits a case product into its loose item product on demand. It asks the server for enough loose
 * stock, writes the returned stock figures into the local product store, and returns them keyed by
 * product uid. When the server reports a failure, unPackErrorAftermath uses the error code to
 * choose a local follow-up: adjust stock by hand, remove or disable a product, or drop the cached
 * case relation. A -1 failure on a first attempt also queues an offline unpack record, unless one
 * already exists for that item.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PosTouch.DAL;
using System.Collections.Generic;
using System.Linq;

namespace PosTouch
{
    internal partial class CaseProductItemForRetailManager
    {
        /// <summary>
        /// 自动拆包
        /// </summary>
        /// <param name="caseItemProductUid">单品UID</param>
        /// <param name="qty">需要的数量</param>
        /// <param name="operateType">操作类型</param>
        /// <param name="retry">重试</param>
        /// <returns>按商品UID的库存结果</returns>
        public static Dictionary<long, ProductStock> UnPackByNeedStock(long ruleId, long caseItemProductUid, decimal qty,string operateType,bool retry=false)
        {
            //请求拆包
            var unpack = new UnPackCaseProductRequestModel(SecurityContext.Account)
            {
                syncVersion = "USE_SYSTEM_NOTIFYCATION_SYNC"
            };
            // A fresh unpack uid is created on every call, and the offline record below reuses it
            // so the queued entry matches this request.
            unpack.unPackUid = UIdGenerator.CreateNew();
            unpack.caseItemProductUid = caseItemProductUid;
            unpack.atLeastNeedCaseItemProductStock = qty;
            unpack.operateType = operateType;
            unpack.ignoreStockBelowZeroOption = 1;

            var url = APIHelper.GetApiUrl("peltalin-api2/pos/v1/product/unPackByNeedStock");
            var param = JsonHelper.ToJson(unpack);
            var result = WebHelper.RequestUrl(url, param);

            var jR = JsonHelper.ToObject<UnPackCaseProductResponeModel>(result);

            // ErrorCode 5013 and 0 are handled the same way as success, so their data list is
            // applied to local stock.
            if (jR.Status == Status.success || jR.ErrorCode == 5013 || jR.ErrorCode == 0)
            {
                var resutlList = jR.data;
                // ToDictionary throws if data is null or if two entries share a productUid.
                var dictResult = resutlList.ToDictionary(T => T.productUid, T => T);
                // The dictionary is returned only when the local stock write succeeds; otherwise
                // control falls through to the final return null.
                var isok = ProductService.ModifyStockByProductId(resutlList);
                if (isok)
                    return dictResult;
            }
            else
            {
                // Only a -1 failure with retry false queues an offline unpack, and only when no
                // pending record exists for this item uid, so repeated failures do not stack
                // records.
                if (jR.ErrorCode == -1&&!retry && !UnPackCaseProductForOfflineManager.ExistsUnpackByCaseItemProductUId(caseItemProductUid))
                {
                    UnPackCaseProductForOfflineManager.Insert(new UnPackCaseProductForOffline
                    {
                        AtLeastNeedCaseItemProductStock = decimal.Zero,
                        CaseItemProductUid = unpack.caseItemProductUid,
                        CreateTime = System.DateTime.Now,
                        UnPackUid = unpack.unPackUid,
                        CaseProductItemRuleUId = ruleId,
                        OperateType=operateType
                    });
                }

                LoggerFactory.GetLogger().ErrorAsync("自动拆包失败：" + jR.GetMsg());
                // Every error code ends here, so the caller gets the compensating result rather
                // than the server data.
                return unPackErrorAftermath(jR, caseItemProductUid, qty);
            }

            // Reached only when the success branch's local stock write fails.
            return null;
        }

        /// <summary>
        /// 拆包报错之后补偿操作
        /// </summary>
        /// <param name="jr"></param>
        /// <param name="caseItemProductUid"></param>
        /// <param name="qty"></param>
        private static Dictionary<long, ProductStock> unPackErrorAftermath(UnPackCaseProductResponeModel jr, long caseItemProductUid, decimal qty)
        {
            // Starts empty, so the caller gets an empty dictionary rather than null when no cached
            // relation exists for the item uid or the code is 5011, 5012, 5015 or 5016.
            var dictResult = new Dictionary<long, ProductStock>();
            {
                if (CaseProductItemForRetailManagerEx.DictCaseProductItem.ContainsKey(caseItemProductUid))
                {
                    var rule = CaseProductItemForRetailManagerEx.DictCaseProductItem[caseItemProductUid];
                    if (jr.ErrorCode == -1)
                    {
                        var caseProductUid = rule.caseProductUid;
                        //手动减少商品包库存，然后增加散装商品库存
                        decimal caseProductStock = ProductService.GetProductStock(caseProductUid) - 1;
                        // Example: case stock 5, item stock 2 and rule quantity 12 give case stock
                        // 4 and item stock 14, the effect of opening one case locally.
                        decimal caseItemProductStock = ProductService.GetProductStock(caseItemProductUid) + rule.caseItemProductQuantity;
                        ProductService.ModifyStockByProductId(new Dictionary<long, decimal>
                            {
                                {caseProductUid,caseProductStock },
                                {caseItemProductUid,caseItemProductStock}
                            });
                        // Only the item product is reported back; the new case stock is written
                        // locally but not returned.
                        dictResult.Add(caseItemProductUid, new ProductStock
                        {
                            stock = caseItemProductStock,
                            productUid = caseItemProductUid,
                            buyPrice = null
                        });
                    }
                    else if (jr.ErrorCode == 5011)//5011表示拆包产品被删除
                    {
                        ProductService.DeleteProductByUId(rule.caseProductUid);
                    }
                    else if (jr.ErrorCode == 5012)//5012表示散装产品被删除
                    {
                        ProductService.DeleteProductByUId(rule.caseItemProductUid);
                    }
                    else if (jr.ErrorCode == 5015)//5015表示拆包产品状态被改变
                    {
                        ProductService.ModifyEnableByProductUId(rule.caseProductUid, 0);
                    }
                    else if (jr.ErrorCode == 5016)//5016表示散包产品状态被改变
                    {
                        ProductService.ModifyEnableByProductUId(rule.caseItemProductUid, 0);
                    }
                    else if (jr.ErrorCode == 5014)//拆包关系被删除，需要删除本地拆包关系，并且把返回结果写入本地库
                    {
                        CaseProductItemForRetailManagerEx.DeleteCaseProductItem(rule.uid);
                        // Clearing the cache makes the next DictCaseProductItem read reload
                        // relations, so the deleted relation is not found again.
                        CaseProductItemForRetailManagerEx.ClearCache();
                        var serverResult = jr.data;
                        // When the server sends no data, both the result and the stock write are
                        // skipped, leaving the empty dictionary.
                        if (serverResult?.Count > 0)
                        {
                            dictResult = serverResult.ToDictionary(T => T.productUid, T => T);
                            ProductService.ModifyStockByProductId(serverResult);
                        }
                    }
                    else
                    {
                        // Any unlisted error code yields null, the same value the caller returns
                        // when the success path fails.
                        dictResult = null;
                    }
                }
            }

            return dictResult;
        }
    }
}
