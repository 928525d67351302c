/*
 * Calls the RFID binding and ERP production-plan endpoints through DoJavaApiRequest, each with a
 * timeout argument of 30000, and turns the reply into a bool, a list or an EPC sequence plus a
 * message. The bool methods share one pattern. They return true only for a non-null reply with a
 * success status. A failed status returns false and logs the reply's message. An exception returns
 * false with the exception text. The query methods differ in what they return on failure, as noted
 * on each.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.Domain.Services.Implementations
{
    public class RFIDProductBindingServices : IRFIDProductBindingServices
    {
        public bool ClearBindings(RFIDProductClearBindingRequestModel model, out string msg)
        {
            bool isSuccess = false;
            msg = "";
            try
            {
                var apiContent = this.DoJavaApiRequest<BaseApiModel, ApiResult>("peltalin-api2/pos/v1/rfidProductBinding/clearBindings", model, 30000);
                // A null reply skips both branches and returns false with msg still empty, so the
                // message alone cannot tell it apart from other failures.
                if (apiContent != null)
                {
                    if (apiContent.Status == ResponseStatus.Success)
                    {
                        isSuccess = true;
                    }
                    else
                    {
                        isSuccess = false;
                        // msg takes the raw Message here, while the UHF methods below use
                        // GetMessage().
                        msg = apiContent.Message;
                        LoggerFactory.GetLogger().ErrorAsync("获取ClearBindings出错：" + apiContent.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                isSuccess = false;
                msg = ex.Message;
                LoggerFactory.GetLogger().ErrorAsync("ClearBindings出错：" + ex.Message);
            }
            return isSuccess;
        }

        /// <summary>
        /// Same pattern as ClearBindings, against the save endpoint for the plain RFID binding
        /// model.
        /// </summary>
        public bool Save(RFIDProductBindingRequestModel model, out string msg)
        {
            bool isSuccess = false;
            msg = "";
            try
            {
                var apiContent = this.DoJavaApiRequest<BaseApiModel, ApiResult>("peltalin-api2/pos/v1/rfidProductBinding/save", model, 30000);
                if (apiContent != null)
                {
                    if (apiContent.Status == ResponseStatus.Success)
                    {
                        isSuccess = true;
                    }
                    else
                    {
                        isSuccess = false;
                        msg = apiContent.Message;
                        LoggerFactory.GetLogger().ErrorAsync("获取Save出错：" + apiContent.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                isSuccess = false;
                msg = ex.Message;
                LoggerFactory.GetLogger().ErrorAsync("Save出错：" + ex.Message);
            }
            return isSuccess;
        }
        /// <summary>
        /// Overload for UHF bindings. It differs from the other Save by stamping the current
        /// cashier and by reading the failure text through GetMessage().
        /// </summary>
        public bool Save(RFIDUhfProductBindingRequestModel model, out string msg)
        {
            bool isSuccess = false;
            msg = "";
            try
            {
                // Written into the caller's model before sending, so the model keeps this cashier
                // UId after the call whatever the outcome.
                model.cashierUid = Cashier.Current.UId;

                var apiContent = this.DoJavaApiRequest<BaseApiModel, ApiResult>(
                    "peltalin-api2/pos/v1/uhfRfidProductBinding/binding", model, 30000);
                if (apiContent != null)
                {
                    if (apiContent.Status == ResponseStatus.Success)
                    {
                        isSuccess = true;
                    }
                    else
                    {
                        isSuccess = false;
                        // The message handed back comes from GetMessage() while the log line uses
                        // Message, so the two texts can differ.
                        msg = apiContent.GetMessage();
                        LoggerFactory.GetLogger().ErrorAsync("RFIDUhfProductBindingsSave出错：" + apiContent.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                isSuccess = false;
                msg = ex.Message;
                LoggerFactory.GetLogger().ErrorAsync("RFIDUhfProductBindingsSave出错：" + ex.Message);
            }
            return isSuccess;
        }
        /// <summary>
        /// Sends the binding status change as given; unlike the UHF Save, it does not stamp the
        /// cashier.
        /// </summary>
        public bool ChangeUhfRFIDBindingStatus(RFIDUhfProductChangeRequestModel model, out string msg)
        {
            bool isSuccess = false;
            msg = "";
            try
            {
                var apiContent = this.DoJavaApiRequest<BaseApiModel, ApiResult>(
                    "peltalin-api2/pos/v1/uhfRfidProductBinding/changeBindingStatus", model, 30000);
                if (apiContent != null)
                {
                    if (apiContent.Status == ResponseStatus.Success)
                    {
                        isSuccess = true;
                    }
                    else
                    {
                        isSuccess = false;
                        msg = apiContent.GetMessage();
                        LoggerFactory.GetLogger().ErrorAsync("ChangeUhfRFIDBindingStatus出错：" + apiContent.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                isSuccess = false;
                msg = ex.Message;
                LoggerFactory.GetLogger().ErrorAsync("ChangeUhfRFIDBindingStatus出错：" + ex.Message);
            }
            return isSuccess;
        }
        /// <summary>
        /// Returns the reply's Result unchecked on success. It returns null on a null reply, a
        /// failed status or an exception, and msg is set only for the last two.
        /// </summary>
        public List<UhfRFIDProductBinding> QueryUhfRFIDProductBindingByEpcs(List<string> rfidCardEpcs, out string msg)
        {
            List<UhfRFIDProductBinding> bingProducts = null;
            msg = "";
            try
            {
                var apiContent = this.DoJavaApiRequest<BaseApiModel, ApiResult<List<UhfRFIDProductBinding>>>(
                    "peltalin-api2/pos/v1/uhfRfidProductBinding/queryBindingByEpcs"
                    , new QueryUhfProductBindingRequestModel() { rfidCardEpcs = rfidCardEpcs }, 30000);
                if (apiContent != null)
                {
                    if (apiContent.Status == ResponseStatus.Success)
                    {
                        bingProducts = apiContent.Result;

                    }
                    else
                    {
                        msg = apiContent.GetMessage();
                        LoggerFactory.GetLogger().ErrorAsync("QueryUhfRFIDProductBindingByEpcs出错：" + apiContent.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                bingProducts = null;
                msg = ex.Message;
                LoggerFactory.GetLogger().ErrorAsync("QueryUhfRFIDProductBindingByEpcs出错：" + ex.Message);
            }
            return bingProducts;
        }
        /// <summary>
        /// Never returns null: a missing reply, a missing Result or an exception all give the
        /// caller an empty list.
        /// </summary>
        public List<ProductPlanList> QueryERPProductPlanListPages(QueryProductPlanListERPRequestModel queryModel, out string errorMsg)
        {
            errorMsg = "";
            List<ProductPlanList> result = new List<ProductPlanList>();
            try
            {
                var apiContent = this.DoJavaApiRequest<QueryProductPlanListERPRequestModel, ApiResult<ProductPlanListERPResponeModel>>("/cloud-erp/productPlan/productPlanListForPC", queryModel, 30000);
                // The list is taken before the status check, so a failed reply that still carries
                // a list returns those rows along with errorMsg.
                result = apiContent?.Result?.list ?? new List<ProductPlanList>();
                if (apiContent != null && apiContent.Status != ResponseStatus.Success)
                {
                    errorMsg = apiContent.GetMessage();
                    LoggerFactory.GetLogger().ErrorAsync("查询ERP生产计划单出错:" + errorMsg);
                }
            }
            catch (Exception ex)
            {
                // An exception leaves errorMsg empty and returns the empty list created above, so
                // the error shows up only in the log.
                LoggerFactory.GetLogger().ErrorAsync("查询ERP生产计划单出错：（Ex）", ex);
            }
            return result;
        }
        /// <summary>
        /// Asks the ERP endpoint to generate RFID card EPCs and returns just the EPC strings, or
        /// null.
        /// </summary>
        public IEnumerable<string> GeneratorRFIDCardEpc(GeneratorRFIDCardEpcRequestModel queryModel, out string errorMsg)
        {
            errorMsg = "";
            try
            {
                var apiContent = this.DoJavaApiRequest<GeneratorRFIDCardEpcRequestModel, ApiResult<List<ProductPlanRFIDCardEpc>>>("/cloud-erp/productPlan/generatorRFIDCardEpc", queryModel, 30000);
                List<ProductPlanRFIDCardEpc> rfidCardEpc = apiContent?.Result;
                // This check also covers a null reply, which is why reading Status below is safe;
                // both cases get the localized network message and null.
                if (rfidCardEpc == null)
                {
                    errorMsg = LocalizeExtensions.Localize("接口调用异常，请检查网络");
                    return null;
                }
                // A failed status with a non-null Result still falls through and returns the EPCs,
                // with errorMsg set.
                if (apiContent.Status != ResponseStatus.Success)
                {
                    errorMsg = apiContent.GetMessage();
                    LoggerFactory.GetLogger().ErrorAsync("ERP生产计划单调用接口生成RFID出错:" + errorMsg);
                }
                // Select is lazy, so the EPCs are projected only when the caller enumerates the
                // result, in the list's order.
                return rfidCardEpc.Select(T => T.rfidCardEpc);
            }
            catch (Exception ex)
            {
                // An exception returns null with errorMsg still empty, unlike the null-Result case
                // above.
                LoggerFactory.GetLogger().ErrorAsync("ERP生产计划单调用接口生成RFID出错：（Ex）", ex);
            }
            return null;
        }
        /// <summary>
        /// Follows the shared bool pattern against the ERP plan update endpoint, with its own
        /// request model type.
        /// </summary>
        public bool UpdateRFIDStatusForERP(PlanUpdateRFIDStatusRequestModel model, out string msg)
        {
            bool isSuccess = false;
            msg = "";
            try
            {
                var apiContent = this.DoJavaApiRequest<PlanUpdateRFIDStatusRequestModel, ApiResult>("/cloud-erp/productPlan/updatePlanInfoForPC", model, 30000);
                if (apiContent != null)
                {
                    if (apiContent.Status == ResponseStatus.Success)
                    {
                        isSuccess = true;
                    }
                    else
                    {
                        isSuccess = false;
                        msg = apiContent.GetMessage();
                        LoggerFactory.GetLogger().ErrorAsync("UpdateRFIDStatusForERP：" + apiContent.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                isSuccess = false;
                msg = ex.Message;
                LoggerFactory.GetLogger().ErrorAsync("UpdateRFIDStatusForERP(EX)：" + ex.Message);
            }
            return isSuccess;
        }

    }
}
