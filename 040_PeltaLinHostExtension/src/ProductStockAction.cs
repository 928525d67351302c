/*
 * Fetches current stock for the requested products, records the stock an order occupies, and
 * passes the enriched request on to clients. The request needs a non-empty ProductUids and an
 * OrderSn. Only when the caller supplied no ProductStocks does it query ProductServices, first for
 * stock and then for occupation data. Returned occupation detail rows are stored through
 * ProductStockOccupationService, and a storing failure ends the action with that service's
 * message. The model, with whatever fields were filled, goes to the callback and is returned as
 * notify data.
 */
using Newtonsoft.Json;
using PeltaLin.HostExtension;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.Objects;
using PeltaLin.HostExtension.Services;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Generic;
using System.Linq;


namespace PeltaLin.HostExtension
{
    public partial class ProductStockAction : IAction
    {
        /// <summary>
        /// 执行业务逻辑
        /// </summary>
        /// <param name="userId">当前登录员工Uid</param>
        /// <param name="actionItem">ActionItem请求数据对象</param>
        /// <param name="callBack">回调函数</param>
        /// <param name="isClient">是否是客户端调用的</param>
        /// <returns></returns>
        public ActionResponse Execute(int userId, ActionItem actionItem, Action<object> callBack = null, bool isClient = false)
        {
            if (actionItem == null)
                return ActionResponse.Fail("请求参数无效！");
            ProductStockRequestModel model = actionItem.GetActionData<ProductStockRequestModel>();
            if (model == null)
                return ActionResponse.Fail("请求参数\"ActionData\"无效！");
            if (model.ProductUids == null || model.ProductUids.Count() == 0)
                return ActionResponse.Fail("请求参数\"ProductUids\"无效！");
            if (string.IsNullOrEmpty(model.OrderSn))
                return ActionResponse.Fail("请求参数\"OrderSn\"无效！");

            try
            {
                // Stock already supplied by the caller is kept as is, and both remote queries and
                // the occupation write are skipped.
                if (model.ProductStocks == null || model.ProductStocks.Count == 0)
                {
                    Services.ProductServices products = new Services.ProductServices();
                    var result = products.QueryStockByProductUids(model.ProductUids);
                    // A null or empty stock list leaves ProductStocks as it was instead of
                    // overwriting it.
                    if (result != null && result.Count > 0)
                    {
                        model.ProductStocks = result;
                    }
                    QueryStockOccupationResponseModel queryStockOccupationResult = null;
                    // The returned flag is not read here; the steps below depend only on whether
                    // the out value is non-null.
                    bool isSuccess = products.QueryStockOccupation(model.OrderSn, model.ProductUids, out queryStockOccupationResult);
                    if (queryStockOccupationResult != null)
                    {
                        if (queryStockOccupationResult.productStockList != null && queryStockOccupationResult.productStockList.Count() > 0)
                        {
                            model.ProductStockList = queryStockOccupationResult.productStockList;
                        }
                        if (queryStockOccupationResult.productStockOccupationDetailList != null && queryStockOccupationResult.productStockOccupationDetailList.Count() > 0)
                        {
                            model.ProductStockOccupationDetailList = queryStockOccupationResult.productStockOccupationDetailList;
                            ProductStockOccupationService productStockOccupationService = new ProductStockOccupationService();
                            string addMsg = "";
                            // Runs only when detail rows exist, and passes ProductStockList, which
                            // is still null if the caller sent none and the query returned no
                            // summary rows.
                            if (!productStockOccupationService.AddRange(model.OrderSn, model.UserId, model.ProductStockList, model.ProductStockOccupationDetailList, out addMsg))
                                return ActionResponse.Fail(addMsg);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and reported to the caller as a failed action.
                LoggerFactory.GetLogger().Error("获取最新库存失败！", ex);
                return ActionResponse.Fail("获取最新库存失败！");
            }
            if (callBack != null)
                callBack(model);
            return ActionResponse.Create(0, notifyClient: true, notifyData: model);
        }
    }
}
