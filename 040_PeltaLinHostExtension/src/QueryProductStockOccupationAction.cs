/*
 * Returns current stock for the requested products plus their occupation tied to an order sn.
 * After validation, it gets ProductServices from ObjectsContainer and queries stock by product
 * uids. QueryStockOccupation then fills an out model. When that model is present, its stock list
 * and occupation detail list are copied onto the response, and every detail is marked with State
 * 1. The response goes back under the QueryStockOccupation action code.
 */
using System;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.HostExtension.Communication;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.Infrastructure;
using PeltaLin.HostExtension.Objects;
using PeltaLin.Core;
using QueryStockOccupationResponseModel = PeltaLin.Domain.Objects.QueryStockOccupationResponseModel;

namespace PeltaLin.HostExtension
{
    public partial class QueryProductStockOccupationAction : IAction
    {
        public ActionResponse Execute(AsyncUserToken token, int userId, ActionItem actionItem)
        {
            if (actionItem == null)
            {
                return ActionResponse.Fail("请求参数无效！");
            }

            ProductStockRequestModel actionData = actionItem.GetActionData<ProductStockRequestModel>();

            if (actionData == null)
            {
                return ActionResponse.Fail("请求参数\"ActionData\"无效！");
            }
            else if (actionData.ProductUids == null || actionData.ProductUids.Count() == 0)
            {
                return ActionResponse.Fail("请求参数\"ProductUids\"无效！");
            }
            else if (string.IsNullOrEmpty(actionData.OrderSn))
            {
                return ActionResponse.Fail("请求参数\"OrderSn\"无效！");
            }

            ProductServices productService = ObjectsContainer.GetObject<ProductServices>();
            var productStockList = productService.QueryStockByProductUids(userId, actionData.ProductUids);
            // 设置响应模型
            ProductStockResponseModel responseModel = new ProductStockResponseModel();
            responseModel.ProductStocks = productStockList;

            QueryStockOccupationResponseModel lockedProductStockData;
            // Only the out model is read afterward. If it is null, ProductStockList and
            // ProductStockOccupationDetailList stay unset and only ProductStocks is filled.
            var result = productService.QueryStockOccupation(userId, actionData.OrderSn, actionData.ProductUids, out lockedProductStockData);

            if (lockedProductStockData != null)
            {
                responseModel.ProductStockList = lockedProductStockData.productStockList;
                responseModel.ProductStockOccupationDetailList = lockedProductStockData.productStockOccupationDetailList;
                // 标志状态    默认为：1
                if (responseModel.ProductStockOccupationDetailList != null && responseModel.ProductStockOccupationDetailList.Count() > 0)
                {
                    // Overwrites whatever State each detail came back with, so every returned
                    // detail reads 1.
                    foreach (var item in responseModel.ProductStockOccupationDetailList)
                    {
                        item.State = 1;
                    }
                }
            }

            return ActionResponse.Success<ProductStockResponseModel>(ActionCodes.QueryStockOccupation,
                responseModel);
        }
    }
}
