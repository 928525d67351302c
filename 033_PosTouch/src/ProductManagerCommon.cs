/*
 * Product helpers that need the server: downloading the full stock list in pages, querying stock
 * held by related stores for transfers, and unpacking a case product to top up retail stock. The
 * two queries post JSON through WebHelper and report failures through an out message and the
 * logger. The unpack step runs inside WaitingWorkerThread.Lock and hands its result back through
 * an out parameter.
 */
using PosTouch.DAL;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PosTouch
{
    class ProductManagerCommon
    {
        /// <summary>
        /// 从服务端获取最新的库存
        /// </summary>
        /// <returns></returns>
        internal static List<ProductStocks> GetStock(Owner user, out string msg)
        {
            msg = "";
            List<ProductStocks> lstPstock = new List<ProductStocks>();

            string GET_STOCK_URL = APIHelper.GetApiUrl("peltalin-api/api/auth/pad/products/get/stock/");

            // Paging is keyed by id: each request asks for up to 1000 rows after the last id
            // received, and the loop stops once a page holds fewer than 1000 rows, is empty, or
            // fails.
            long initStockId = 0;
            // Starting at 1000 forces the first request. With 2500 rows the pages hold 1000, 1000
            // and 500, and the loop ends after three requests; with exactly 2000 a third request
            // returns nothing and sets the size to 0.
            int stockSize = 1000; //批量更新的库存数量
            while (stockSize >= 1000)
            {
                string body = string.Format("\"account\":\"{0}\",\"password\":\"{1}\",\"limitStartId\":{2},\"limitSize\":1000",
                    StoreManager.JsonEscape(user.Account), StoreManager.JsonEscape(user.Password), initStockId);

                string requestBodyJsonStr = WebHelper.RequestUrl(GET_STOCK_URL, "{" + body + "}");
                SdkStockResult result = JsonHelper.ToObject<SdkStockResult>(requestBodyJsonStr);
                if (result.Status == Status.success)
                {
                    if (result.productStocks != null && result.productStocks.Count > 0)
                    {
                        stockSize = result.productStocks.Count;
                        // The id of the last row in this page becomes limitStartId for the next
                        // request.
                        initStockId = result.productStocks[stockSize - 1].id;
                        lstPstock.AddRange(result.productStocks);
                    }
                    else
                    {
                        stockSize = 0;
                    }
                }
                else
                {
                    // On an API error the rows gathered so far are still returned together with
                    // the message.
                    msg = result.Message;
                    LoggerFactory.GetLogger().ErrorAsync("获取最新库存数据的API出错：" + result.Message);
                    break;
                }
            }
            return lstPstock;
        }

        /// <summary>
        /// 从总部获取调货库存
        /// </summary>
        /// <returns></returns>
        internal static List<StockInBrotherStore> GetStockInBrotherStore(QueryStockInBrotherStoreRequestModel model, out string msg)
        {
            List<StockInBrotherStore> result = null;
            // The message starts as a generic error and is cleared only on success.
            msg = "更新商品信息出错，请重新尝试！";
            var api = APIHelper.GetApiUrl("peltalin-api2/pos/v1/product/queryStockInBrotherStore");

            // When the multi-site transfer setting equals "0", the request switches to the
            // transfer-store endpoint and carries the user ids of the stores returned by
            // QueryTransferStore(0).
            if (ObjectsContainer
                .GetObject<IUserConfigRepository>()
                .EqualsValue(UserConfigKeys.ProductBizScenario_IsTransferQueryStockFromMultiSite, "0", "0"))
            {
                var queries = ObjectsContainer.GetObject<IBrotherUserServices>().QueryTransferStore(0);
                List<int> userIds = new List<int>();
                if (queries.Any())
                {
                    foreach (var x in queries)
                    {
                        userIds.Add(x.UserId);
                    }
                }
                model.queryProductStockUserIdSet = userIds;
                api = APIHelper.GetApiUrl("peltalin-api2/pos/v1/product/querySrockInTransferStore");
            }

            var request = model.ToJson();

            var str = WebHelper.RequestUrl(api, request);

            var jsonResult = str.ToObject<StockInBrotherStoreResponseModel>();

            if (jsonResult.Status == Status.success)
            {
                result = jsonResult.data;
                msg = "";
            }
            else
            {
                // The server's messages replace the generic text only when there are more than
                // one; a single message leaves the generic text in place.
                if (jsonResult.Messages != null && jsonResult.Messages.Length > 1)
                {
                    msg = String.Join("\r\n", jsonResult.Messages);
                }

                LoggerFactory.GetLogger().ErrorAsync("更新商品信息API出错：" + msg);
            }
            return result;
        }

        /// <summary>
        /// 拆包到零售商品，补库存（必须在线的情况下使用）
        /// </summary>
        /// <param name="product"></param>
        /// <param name="qty"></param>
        /// <param name="productStock"></param>
        public static void CaseProductUnPackByNeedStock(Product product, decimal qty, out ProductStock productStock, string operateType = "SELL")
        {
            // Copied to the out parameter in the finally block, so productStock is null when the
            // product is not a case item or when the unpack result has no entry for it.
            ProductStock pStock = null;
            try
            {
                var productUId = product.uId;
                var dicCaseProduct = CaseProductItemForRetailManagerEx.DictCaseProductItem;

                if (!dicCaseProduct.ContainsKey(productUId))
                {
                    return;
                }

                var item = dicCaseProduct[productUId];
                //子线程执行该过程，此处必须锁定
                WaitingWorkerThread.Lock("拆包补库存", "系统正在自动拆包补库存，请稍后...", () =>
                {
                    var dicNewStock = CaseProductItemForRetailManager.UnPackByNeedStock(item.uid, productUId, qty, operateType, false);

                    if (dicNewStock != null && dicNewStock.ContainsKey(productUId))
                    {
                        pStock = dicNewStock[productUId];
                    }
                    return true;
                });
            }
            finally
            {
                productStock = pStock;
            }
        }

    }
}
