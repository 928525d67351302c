/*
 * Keeps stock occupation records in step between the local repository and the cloud Java API.
 * AddCosts writes records locally and then uploads them; a successful upload marks them with state
 * 1, and AutoUploadStockOccupation resends whatever the repository still lists as needing upload.
 * All the QueryStockOccupation overloads call the same queryStockOccupation endpoint. They differ
 * in whether they honour the inventory-lock switch, validate input, save the result locally, or
 * just hand it back. QueryStockByProductUids fetches stock per product and logs instead of
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.Domain.Services.Implementations
{
    /// <summary>
    /// 库存占用服务类
    /// </summary>
    public class ProductStockOccupationService : IProductStockOccupationService, IBaseServices
    {
        /// <summary>
        /// 添加占用记录信息
        /// save、reject、茶台下单
        /// </summary>
        /// <param name="stockOccupationDetails"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public bool AddCosts(IEnumerable<ProductStockOccupationDetail> stockOccupationDetails, out string msg)
        {
            msg = string.Empty;
            // Null or empty input succeeds without touching the repository or the server.
            if (stockOccupationDetails == null || stockOccupationDetails.Count() == 0) return true;
            IProductStockOccupationRepository repo = ObjectsContainer.GetObject<IProductStockOccupationRepository>();
            // The local write comes first. If it fails, false is returned with the repository's
            // message and nothing is uploaded.
            if (repo.AddRange(stockOccupationDetails, out msg))
            {
                //执行同步上传
                return UploadStockOccupation(stockOccupationDetails, out msg);
            }
            return false;
        }

        /// <summary>
        /// 自动上报库存占用信息
        /// </summary>
        public void AutoUploadStockOccupation()
        {
            //拿到本地的占用信息，上传服务端
            IProductStockOccupationRepository repo = ObjectsContainer.GetObject<IProductStockOccupationRepository>();
            //拿到需上传的单据productStockOccupationDetail（时间倒叙）
            IEnumerable<ProductStockOccupationDetail> detaiList = repo.GetDetailsWithNeedUpload();
            // A null or empty list does nothing. Count() enumerates the repository result once
            // before the upload enumerates it again.
            if (detaiList != null && detaiList.Count() > 0)
            {
                string msg;
                // The upload message is discarded; a failed upload leaves the records as they
                // were, so they are picked up again on the next run.
                if (UploadStockOccupation(detaiList, out msg))
                {
                    byte state = 1;
                    // Sets the same state 1 that UploadStockOccupation already sets on success.
                    repo.SetUploadState(detaiList, state, out msg);
                }
            }
        }

        /// <summary>
        /// 上传占用信息给服务端
        /// </summary>
        /// <param name="stockOccupationDetails">占用信息</param>
        /// <param name="msg">消息</param>
        /// <returns></returns>
        public bool UploadStockOccupation(IEnumerable<ProductStockOccupationDetail> stockOccupationDetails, out string msg)
        {
            msg = string.Empty;
            AddStockOccupationRequestModel model = new AddStockOccupationRequestModel()
            {
                productStockOccupationDetailList = stockOccupationDetails,
            };
            // The whole list goes in one request wrapped in the request model.
            ApiResult result = this.DoJavaApiRequest<AddStockOccupationRequestModel, ApiResult>(
                "/peltalin-api2/pos/v1/productStock/addStockOccupation", model);
            if (result.Status == ResponseStatus.Success)
            {
                //成功之后置状态为已上传
                IProductStockOccupationRepository repo = ObjectsContainer.GetObject<IProductStockOccupationRepository>();
                // Marks the uploaded records as state 1. The method returns true even if this
                // repository update fails, with its message left in msg.
                repo.SetUploadState(stockOccupationDetails, 1, out msg);
                return true;
            }
            // On a failure status the records keep their previous state and the server's message
            // is returned.
            msg = result.GetMessage();
            return false;
        }

        /// <summary>
        /// 查询本地库存占用
        /// 只有云端的占用记录（即真实占用可以调用这个接口）主要是存产品的占用状态
        /// 客显屏调取云端的占用信息也不需要上传服务端，只要存在本地即可
        /// </summary>
        /// <param name="orderSN">订单编码</param>
        /// <param name="productUIds">需要查询的产品UID列表</param>
        /// <returns></returns>
        public bool QueryStockOccupation(string orderSN, List<long> productUIds, out IEnumerable<ProductStockOccupationDetail> productStockOccupationDetailList, out string msg)
        {
            msg = string.Empty;
            productStockOccupationDetailList = null;
            // The switch is tested before the input. When locking is off, the result is true with
            // a null detail list, even for an empty uid list.
            if (!PosClientContext.IsUseInventoryLock) return true;
            // With locking on, an empty uid list fails with an empty message and no request is
            // made.
            if (productUIds == null || productUIds.Count() == 0) return false;
            QueryStockOccupationRequestModel model = new QueryStockOccupationRequestModel()
            {
                orderSn = orderSN,
                productUidList = productUIds
            };
            ApiResult<QueryStockOccupationResponseModel> result = this.DoJavaApiRequest<QueryStockOccupationRequestModel, ApiResult<QueryStockOccupationResponseModel>>(
                "/peltalin-api2/pos/v1/productStock/queryStockOccupation", model);
            if (result.Status != ResponseStatus.Success)
            {
                msg = result.GetMessage();
                return false;
            }
            //result.Data：productStock, productStockOccupationDetail
            if (result.Data != null && result.Data.productStockList != null && result.Data.productStockOccupationDetailList != null)
            {
                // Outputs and local saving happen only when Data and both of its lists are
                // non-null. Otherwise the method still returns true with a null detail list.
                productStockOccupationDetailList = result.Data.productStockOccupationDetailList;
                //根据productUid汇总productStockOccupationDetailList
                //把产品产品库存记录更新到本地（主要是存产品的占用状态）
                IProductStockOccupationRepository repo = ObjectsContainer.GetObject<IProductStockOccupationRepository>();
                // The cloud stock and detail lists for this order are saved to the local
                // repository; a save failure returns false with the repository's message.
                if (!repo.AddRange(orderSN, result.Data.productStockList, result.Data.productStockOccupationDetailList, out msg, true))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 查询库存占用
        /// 只有云端的占用记录（即真实占用可以调用这个接口）主要是存产品的占用状态
        /// 客显屏调取云端的占用信息也不需要上传服务端，只要存在本地即可
        /// </summary>
        /// <param name="productUIds">需要查询的产品UID列表</param>
        /// <returns></returns>
        public bool QueryStockOccupation(List<long> productUIds, out IEnumerable<ProductStockOccupationDetail> productStockOccupationDetailList, out IEnumerable<ProductStockOccupation> productStockList, out string msg)
        {
            msg = string.Empty;
            productStockOccupationDetailList = null;
            productStockList = null;
            // Same switch and empty-input rules as the order-based overload, but no order number
            // is sent and nothing is saved locally.
            if (!PosClientContext.IsUseInventoryLock) return true;
            if (productUIds == null || productUIds.Count() == 0) return false;
            QueryStockOccupationRequestModel model = new QueryStockOccupationRequestModel()
            {
                productUidList = productUIds
            };
            ApiResult<QueryStockOccupationResponseModel> result = this.DoJavaApiRequest<QueryStockOccupationRequestModel, ApiResult<QueryStockOccupationResponseModel>>(
                "/peltalin-api2/pos/v1/productStock/queryStockOccupation", model);
            if (result.Status != ResponseStatus.Success)
            {
                msg = result.GetMessage();
                return false;
            }
            //result.Data：productStock, productStockOccupationDetail
            //此方法专门用于客显屏带订单查询所有明细
            if (result.Data != null && result.Data.productStockList != null && result.Data.productStockOccupationDetailList != null)
            {
                productStockOccupationDetailList = result.Data.productStockOccupationDetailList;
                // Both outputs are set together; if any list is missing both stay null while the
                // method returns true.
                productStockList = result.Data.productStockList;
            }
            return true;
        }
        /// <summary>
        /// 查询库存占用
        /// 只有云端的占用记录（即真实占用可以调用这个接口）主要是存产品的占用状态
        /// 客显屏调取云端的占用信息也不需要上传服务端，只要存在本地即可
        /// </summary>
        /// <param name="orderSN"></param>
        /// <param name="productUIds"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public bool QueryStockOccupation(string orderSN, IEnumerable<long> productUIds, out QueryStockOccupationResponseModel result)
        {
            // Local only; it carries the server message into the log and is never returned.
            string msg = string.Empty;
            result = null;
            QueryStockOccupationRequestModel model = new QueryStockOccupationRequestModel()
            {
                orderSn = orderSN,
                productUidList = productUIds
            };
            try
            {
                ApiResult<QueryStockOccupationResponseModel> response = this.DoJavaApiRequest<QueryStockOccupationRequestModel, ApiResult<QueryStockOccupationResponseModel>>(
                "/peltalin-api2/pos/v1/productStock/queryStockOccupation", model);
                // Data is taken before the status check, so a caller can receive the server's data
                // even when false is returned.
                result = response.Data;
                if (response.Status != ResponseStatus.Success)
                {
                    msg = response.GetMessage();
                    if (!string.IsNullOrEmpty(msg))
                    {
                        // Only a non-empty message is logged; a failure with no message returns
                        // false silently.
                        LoggerFactory.GetLogger().Error(msg);
                    }
                    return false;
                }
                // If a successful response carries null Data, this dereference throws; the catch
                // logs it and the method returns false.
                if (result.productStockOccupationDetailList != null)
                {
                    // The change is made on the objects inside result, so the caller receives
                    // details already marked as state 1.
                    foreach (var item in result.productStockOccupationDetailList)
                    {
                        //云端返回的状态都是已上传，用于保存本地库，不上传服务端，所以这里手动给个1，之后的云端没同步到本地的记录，上传服务端
                        item.State = 1;
                    }
                }
            }
            catch (Exception ex)
            {
                // The logged message is empty unless a failure status set it before the exception.
                LoggerFactory.GetLogger().Error(msg, ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 查询库存占用
        /// 只有云端的占用记录（即真实占用可以调用这个接口）主要是存产品的占用状态
        /// 客显屏调取云端的占用信息也不需要上传服务端，只要存在本地即可
        /// </summary>
        /// <param name="orderSN"></param>
        /// <param name="productUIds"></param>
        /// <param name="productStockList"></param>
        /// <param name="productStockOccupationDetailList"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public bool QueryStockOccupation(string orderSN, IEnumerable<long> productUIds, out IEnumerable<ProductStockOccupation> productStockList, out IEnumerable<ProductStockOccupationDetail> productStockOccupationDetailList, out string msg)
        {
            msg = string.Empty;
            productStockList = null;
            productStockOccupationDetailList = null;
            QueryStockOccupationRequestModel model = new QueryStockOccupationRequestModel()
            {
                orderSn = orderSN,
                productUidList = productUIds
            };
            try
            {
                ApiResult<QueryStockOccupationResponseModel> response = this.DoJavaApiRequest<QueryStockOccupationRequestModel, ApiResult<QueryStockOccupationResponseModel>>(
                "/peltalin-api2/pos/v1/productStock/queryStockOccupation", model);
                // Data is captured before the status check, but the outputs are assigned only
                // after success.
                QueryStockOccupationResponseModel result = response.Data;

                if (response.Status != ResponseStatus.Success)
                {
                    msg = response.GetMessage();
                    if (!string.IsNullOrEmpty(msg))
                    {
                        LoggerFactory.GetLogger().Error(msg);
                    }
                    return false;
                }
                // A successful response with null Data returns true with both outputs null.
                if (result != null)
                {
                    productStockList = result.productStockList;
                    productStockOccupationDetailList = result.productStockOccupationDetailList;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().Error(msg, ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 查询云端占用库存记录
        /// 只有云端的占用记录（即真实占用可以调用这个接口）
        /// </summary>
        /// <param name="orderSN"></param>
        /// <param name="productUIds"></param>
        /// <returns></returns>
        public bool QueryStockOccupation(string orderSN, IEnumerable<long> productUIds)
        {
            // Returns true when locking is off, before any input is checked. With locking on, a
            // missing order number or an empty uid list returns false.
            if (!PosClientContext.IsUseInventoryLock) return true;
            if (string.IsNullOrEmpty(orderSN) || productUIds == null || productUIds.Count() == 0) return false;
            string msg = "";
            // The new instance is replaced by the out argument of the call below.
            QueryStockOccupationResponseModel result = new QueryStockOccupationResponseModel();
            //查询云端产品库存占用记录
            bool retflag = QueryStockOccupation(orderSN, productUIds, out result);
            // Saving needs a successful query and a non-null stock list; the detail list may still
            // be null when passed to AddRange.
            if (retflag && result != null && result.productStockList != null)
            {
                //订阅的产品已产生占用 - 更新产品库存记录（主要是更新产品占用状态）
                IProductStockOccupationRepository repo = ObjectsContainer.GetObject<IProductStockOccupationRepository>();
                return repo.AddRange(orderSN, result.productStockList, result.productStockOccupationDetailList, out msg, true);
            }
            // Also reached when the query succeeded but returned no stock list, so that case
            // reports false.
            return false;
        }

        /// <summary>
        /// 按产品UID查询库存
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <param name="productUids">产品UID列表</param>
        /// <returns></returns>
        public List<ProductStock> QueryStockByProductUids(int userId, List<long> productUids)
        {
            string msg = string.Empty;
            // Replaced by response.Result below, so a null Result is returned as null instead of
            // this empty list.
            List<ProductStock> lstProductStock = new List<ProductStock>();
            QueryStockByProductUidsRequestModel model = new QueryStockByProductUidsRequestModel()
            {
                productUids = productUids
            };
            try
            {
                ApiResult<List<ProductStock>> response = this.DoJavaApiRequest<QueryStockByProductUidsRequestModel, ApiResult<List<ProductStock>>>("peltalin-api2/pos/v1/product/queryStockByProductUids", model);
                lstProductStock = response.Result;
                // Any non-empty message is logged whatever the status.
                msg = response.GetMessage();
                if (!string.IsNullOrEmpty(msg))
                {
                    LoggerFactory.GetLogger().Error(msg);
                }
            }
            catch (Exception ex)
            {
                // If the request throws, the initial empty list is returned.
                LoggerFactory.GetLogger().Error(msg, ex);
            }
            return lstProductStock;
        }
    }
}
