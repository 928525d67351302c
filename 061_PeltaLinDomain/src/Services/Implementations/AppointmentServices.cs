/*
 * Sends the store's appointment operations to the remote Java API. Each method builds a request
 * model, sends it through DoJavaApiRequest with a 30000 timeout, and turns the ApiResult status
 * into a bool, list or model. No state is kept between calls; several request models are built
 * with the signed-in account from SecurityContext. Some methods catch and log exceptions and
 * return false, null or their defaults. QueryAppointment, QueryAppointmentV2, EditAppomient and
 * both delete methods do not catch anything, so exceptions from the request reach the caller. The
 * stock method works through two services resolved from ObjectsContainer instead of calling the
 * API directly.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data;
using PeltaLin.WinClient.Product;

namespace PeltaLin.Domain.Services.Implementations
{
    /// <summary>
    /// 到店预约相关接口
    /// </summary>
    public partial class AppointmentServices : IAppointmentServices, IBaseServices
    {
        /// <summary>
        /// 其它门店提货
        /// </summary>
        /// <param name="data"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public bool AcrossStorePickup(AcrossStorePickupInfo data, out string msg)
        {
            // If the request throws, msg stays empty and the result stays false.
            msg = string.Empty;
            bool result = false;
            try
            {
                // The caller's pickup info travels as the pickupInfo field of the request body.
                AcrossStorePickupRequestModel requestData = new AcrossStorePickupRequestModel() { pickupInfo = data };
                ApiResult retData = this.DoJavaApiRequest<AcrossStorePickupRequestModel, ApiResult>("peltalin-api2/pos/v1/appointment/acrossStorePickup", requestData, 30000);
                // msg is copied whatever the status, so it can hold server text even when the
                // pickup succeeded; only Status decides the returned bool.
                msg = retData.GetMessage();
                result = retData.Status == ResponseStatus.Success;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("UseCouponByAppointment" + ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// 查询预约详情
        /// </summary>
        /// <param name="appointmentUid"></param>
        /// <returns></returns>
        public AppointmentModel QueryAppointmentDetail(long appointmentUid)
        {
            // This empty model is replaced by the server result on success and by null on any
            // failure or exception, so callers must check for null rather than expect an empty
            // model.
            AppointmentModel data = new AppointmentModel();
            try
            {
                QueryAppointmentDetailRequestModel requestData = new QueryAppointmentDetailRequestModel() { appointmentUid = appointmentUid };
                ApiResult<AppointmentModel> retData = this.DoJavaApiRequest<QueryAppointmentDetailRequestModel, ApiResult<AppointmentModel>>("peltalin-api2/pos/v1/appointment/queryAppointmentDetail", requestData, 30000);
                if (retData != null && retData.Status == ResponseStatus.Success)
                {
                    data = retData.Result;
                }
                else
                {
                    // retData may be null here, hence the null-conditional; in that case the
                    // logged text ends with nothing after the colon.
                    LoggerFactory.GetLogger().Info("QueryAppointmentDetail:" + retData?.GetMessage());
                    data = null;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("QueryAppointmentDetail" + ex.ToString());
                data = null;
            }
            return data;
        }

        /// <summary>
        /// 使用券
        /// </summary>
        /// <param name="code"></param>
        /// <param name="customerUid"></param>
        /// <returns></returns>
        public bool UseCouponByAppointment(string code, long customerUid, long appointmentUid)
        {
            bool result = false;
            try
            {
                PromotionCouponCodeUseByAppointmentRequest requestData = new PromotionCouponCodeUseByAppointmentRequest { code = code, customerUid = customerUid, appointmentUid = appointmentUid};
                ApiResult retData = this.DoJavaApiRequest<PromotionCouponCodeUseByAppointmentRequest, ApiResult>("peltalin-api/api/auth/promotioncouponcode/useByAppointment/", requestData, 30000);
                // Any non-empty server message is logged at error level even when Status is
                // Success; only Status decides the returned bool.
                var msg = retData.GetMessage();
                if (!string.IsNullOrEmpty(msg))
                {
                    LoggerFactory.GetLogger().ErrorAsync(msg);
                }
                result = retData.Status == ResponseStatus.Success;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("UseCouponByAppointment" + ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// 查询取消预约
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        public IEnumerable<CancelAppointmentModel> QueryCancelAppointment(out string msg)
        {
            msg = string.Empty;
            try
            {
                QueryCancelAppointmentRequestModel requestData = new QueryCancelAppointmentRequestModel();
                // The window runs from midnight today to this moment one year on. For example, a
                // call at 15:30 sends 00:00 today as the begin and 15:30 on the same date next
                // year as the end. timeType is sent as 1, unchanged.
                requestData.condition = new Condition()
                {
                    beginDateTime = DateTime.Now.Date, //当天
                    endDateTime = DateTime.Now.AddYears(1), //一年
                    timeType = 1,
                };
                var retData = this.DoJavaApiRequest<QueryCancelAppointmentRequestModel, ApiResult<IEnumerable<CancelAppointmentModel>>>("peltalin-api2/pos/v1/appointment/queryCancelStateAppointment", requestData, 30000);
                msg = retData.GetMessage();
                // Only a success status returns the list from Data; a failure status or an
                // exception falls through to null, and msg keeps any server text received.
                if (retData.Status == ResponseStatus.Success)
                {
                    return retData.Data;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("QueryCancelAppointment" + ex.ToString());
            }
            return null;
        }

        /// <summary>
        /// Sends to the same add endpoint as EditAppomient with isNew true, but the request model
        /// is built without the account, and exceptions are caught and logged so the method returns
        /// false.
        /// </summary>
        public bool AddAppointment(AppointmentModel data, out string msg)
        {
            bool result = false;
            msg = string.Empty;
            try
            {
                AppointmentRequestModel requestData = new AppointmentRequestModel() { appointment = data };
                ApiResult retData = this.DoJavaApiRequest<AppointmentRequestModel, ApiResult>("peltalin-api2/pos/v1/appointment/addappomient", requestData, 30000);
                msg = retData.GetMessage();
                if (!string.IsNullOrEmpty(msg))
                {
                    LoggerFactory.GetLogger().ErrorAsync(msg);
                }
                result = retData.Status == ResponseStatus.Success;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("AddAppointment" + ex.ToString());
            }
            return result;
        }
        /// <summary>
        /// 查询预约信息
        /// </summary>
        /// <param name="beginDateTime"></param>
        /// <param name="endDateTime"></param>
        /// <param name="searchKey"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public List<AppointmentModel> QueryAppointment(DateTime beginDateTime, DateTime endDateTime, string searchKey, out string msg)
        {
            // msg is preset to a generic retry message and replaced by the server text only on
            // failure, so it carries meaning only when the call failed.
            msg = "查询预约信息失败，请稍后重试！";
            List<AppointmentModel> result = new List<AppointmentModel>();
            QueryAppointmentRequestModel requestData = new QueryAppointmentRequestModel(SecurityContext.Account);
            AppointmentModel condition = new AppointmentModel();
            condition.beginDateTime = beginDateTime;
            condition.endDateTime = endDateTime;
            // A null or empty key sets neither phone nor name, so only the date range filters. The
            // check matters because the pattern below also matches the empty string.
            if (!string.IsNullOrEmpty(searchKey))
            {
                string flag = "^[0-9]*$";
                Regex regex = new Regex(flag);
                // A key made only of digits, such as 13800, is sent as the customer phone.
                // Anything else, such as Tom or 138-00, becomes the customer name, and in the pet
                // industry version also the service object name with the same text.
                if (regex.IsMatch(searchKey))
                    condition.customerTel = searchKey;
                else
                {
                    condition.customerName = searchKey;
                    if (PosClientContext.IndustryVersion == IndustryVersion.Pet)
                        condition.serviceObjectName = searchKey;
                }
            }
            requestData.condition = condition;
            var retData = this.DoJavaApiRequest<QueryAppointmentRequestModel, QueryAppointmentResponseModel>("peltalin-api2/pos/v1/appointment/queryappointment", requestData, 30000);
            // On success the list is whatever the server put in Data. On failure the empty list
            // created above is returned and msg holds the server message.
            if (retData.Status == ResponseStatus.Success)
            {
                result = retData.Data;
            }
            else
            {
                msg = retData.GetMessage();
                LoggerFactory.GetLogger().ErrorAsync("查询预约信息失败：" + msg);
            }

            return result;
        }

        /// <summary>
        /// 查询预约信息
        /// </summary>
        /// <param name="appointmentModel"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public List<AppointmentModel> QueryAppointmentV2(AppointmentModel appointmentModel, out string msg)
        {
            msg = "查询预约信息失败，请稍后重试！";
            List<AppointmentModel> result = new List<AppointmentModel>();
            QueryAppointmentRequestModel requestData = new QueryAppointmentRequestModel(SecurityContext.Account);
            // The caller's model is sent as the whole condition, so every field the caller sets on
            // it filters the query; nothing is added or cleared here.
            requestData.condition = appointmentModel;
            var retData = this.DoJavaApiRequest<QueryAppointmentRequestModel, QueryAppointmentResponseModel>("peltalin-api2/pos/v1/appointment/queryAppointmentV2", requestData, 30000);
            if (retData.Status == ResponseStatus.Success)
            {
                result = retData.Data;
            }
            else
            {
                msg = retData.GetMessage();
                LoggerFactory.GetLogger().ErrorAsync("查询预约信息失败：" + msg);
            }

            return result;
        }

        /// <summary>
        /// 编辑预约
        /// </summary>
        /// <param name="appointment"></param>
        /// <param name="isNew"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public bool EditAppomient(AppointmentModel appointment, bool isNew, out string msg)
        {
            msg = "预约信息提交失败，请稍后重试！";
            AppointmentRequestModel requestData = new AppointmentRequestModel(SecurityContext.Account);
            requestData.appointment = appointment;
            // isNew picks the endpoint: true creates the appointment, false updates it, and both
            // send the same request body.
            string url = isNew ? "peltalin-api2/pos/v1/appointment/addappomient" : "peltalin-api2/pos/v1/appointment/updateAppointment";
            var retData = this.DoJavaApiRequest<AppointmentRequestModel, ApiResult>(url, requestData, 30000);
            if (retData.Status == ResponseStatus.Success)
            {
                return true;
            }
            else
            {
                msg = retData.GetMessage();
                LoggerFactory.GetLogger().ErrorAsync("预约信息提交失败：" + msg);
            }
            return false;
        }
        /// <summary>
        /// Deletion reuses the query request type with a condition that carries only the uid; every
        /// other condition field keeps its AppointmentModel default.
        /// </summary>
        public bool DeleteAppomient(long uid, out string msg)
        {
            msg = "删除预约信息失败，请稍后重试！";
            QueryAppointmentRequestModel requestData = new QueryAppointmentRequestModel(SecurityContext.Account);
            AppointmentModel condition = new AppointmentModel();
            condition.uid = uid;
            requestData.condition = condition;
            var retData = this.DoJavaApiRequest<QueryAppointmentRequestModel, ApiResult>("peltalin-api2/pos/v1/appointment/delAppointment", requestData, 30000);
            if (retData.Status == ResponseStatus.Success)
            {
                return true;
            }
            else
            {
                msg = retData.GetMessage();
                LoggerFactory.GetLogger().ErrorAsync("预约信息删除失败：" + msg);
            }
            return false;
        }

        /// <summary>
        /// The caller builds the whole request, so no account or condition is added here.
        /// </summary>
        public bool DeleteAppomientV2(DelAppointmentV2RequestModel requestModel, out string msg)
        {
            msg = "删除预约信息失败，请稍后重试！";
            var retData = this.DoJavaApiRequest<DelAppointmentV2RequestModel, ApiResult>("peltalin-api2/pos/v1/appointment/delAppointmentV2", requestModel, 30000);
            if (retData.Status == ResponseStatus.Success)
            {
                return true;
            }
            else
            {
                msg = retData.GetMessage();
                LoggerFactory.GetLogger().ErrorAsync("预约信息删除失败：" + msg);
            }
            return false;
        }
        /// <summary>
        /// 开台
        /// </summary>
        /// <param name="appointmentUid"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public bool OpenTable(long appointmentUid, out string msg)
        {
            msg = string.Empty;
            try
            {
                // OpenTable and ClearTable differ only in endpoint and log text; msg receives the
                // server message only when the status is not Success.
                AppointmentTableRequestModel requestData = new AppointmentTableRequestModel(appointmentUid);
                ApiResult retData = this.DoJavaApiRequest<AppointmentTableRequestModel, ApiResult>("peltalin-api2/pos/v1/appointment/openTable", requestData, 30000);
                if (retData.Status == ResponseStatus.Success)
                    return true;
                msg = retData.GetMessage();
                return false;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("预约开台状态同步失败", ex);
            }
            return true;
        }

        /// <summary>
        /// 清台
        /// </summary>
        /// <param name="appointmentUid"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public bool ClearTable(long appointmentUid, out string msg)
        {
            msg = string.Empty;
            try
            {
                AppointmentTableRequestModel requestData = new AppointmentTableRequestModel(appointmentUid);
                ApiResult retData = this.DoJavaApiRequest<AppointmentTableRequestModel, ApiResult>("peltalin-api2/pos/v1/appointment/clearTable", requestData, 30000);

                if (retData.Status == ResponseStatus.Success)
                    return true;
                msg = retData.GetMessage();
                return false;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("预约清台状态同步失败", ex);
            }
            return true;
        }


        /// <summary>
        ///分页查询预约单信息
        /// </summary>
        /// <returns></returns>
        public List<AppointmentModel> QueryAppointmentByPage(QueryAppointmentRequestModel queryAppointmentRequestModel, out int totalSize, out string msg)
        {
            // totalSize starts at 0 and stays 0 on failure or exception, while appointments starts
            // as an empty list.
            msg = "分页查询预约信息失败，请稍后重试！";
            totalSize = 0;
            List<AppointmentModel> appointments = new List<AppointmentModel>();
            try
            {
                var retData = this.DoJavaApiRequest<QueryAppointmentRequestModel, ApiResult<QueryAppointmentByPageResponseModel>>("peltalin-api2/pos/v1/appointment/queryAppointmentByPage", queryAppointmentRequestModel, 30000);
                if (retData.Status == ResponseStatus.Success)
                {
                    // If the response carries no Data, appointments becomes null instead of the
                    // empty list, and totalSize falls back to 0.
                    appointments = retData.Data?.result;
                    totalSize = retData.Data?.totalSize ?? 0;
                }
                else
                {
                    msg = retData.GetMessage();
                    // The format string goes through Localize before the server message is
                    // inserted.
                    LoggerFactory.GetLogger().ErrorFormatAsync("分页查询预约信息失败:{0}".Localize(), msg);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorFormatAsync("预约清台状态同步失败:{0}".Localize(), ex);
            }
            return appointments;
        }

        /// <summary>
        /// 查询预约单关联的商品库存
        /// </summary>
        public bool QueryAppointmentProductStock(List<long> productUids, out List<ProductUidWithStock> stockWhitUids)
        {
            bool bRet = false;
            stockWhitUids = new List<ProductUidWithStock>();
            try
            {
                // Both services are resolved from ObjectsContainer on every call instead of being
                // held in fields.
                var productStockOccupationService = PeltaLin.Infrastructure.ObjectsContainer.GetObject<IProductStockOccupationService>();
                var productServices = PeltaLin.Infrastructure.ObjectsContainer.GetObject<IProductServices>();

                int cashierUid = 0;
                // A UserId that does not parse as an int leaves cashierUid at 0, and that 0 is
                // passed on unchanged.
                int.TryParse(SecurityContext.Account.UserId, out cashierUid);
                var productStocks = productStockOccupationService.QueryStockByProductUids(cashierUid, productUids);
                if (productStocks != null && productStocks.Count > 0)
                {
                    var customerProductStocks = new List<ProductUidWithStock>();
                    foreach (var productStock in productStocks)
                    {
                        // Products at zero or below go into the out list, and every product,
                        // including those, goes into the update list. For stocks A=3, B=0 and
                        // C=-1, stockWhitUids gets B and C, while all three are passed to
                        // ModifyStockByProductIds.
                        if (productStock.stock <= 0)
                        {
                            stockWhitUids.Add(new ProductUidWithStock()
                            {
                                productUid = productStock.productUid,
                                stock = productStock.stock
                            });
                        }

                        customerProductStocks.Add(new ProductUidWithStock()
                        {
                            productUid = productStock.productUid,
                            stock = productStock.stock
                        });
                    }

                    var updateResult = productServices.ModifyStockByProductIds(customerProductStocks);
                    // The returned bool reflects only the stock update, so stockWhitUids can hold
                    // entries even when this returns false.
                    bRet = updateResult;
                }
                else
                {
                    // A null or empty stock result skips the update; the out list stays empty and
                    // the method returns false.
                    LoggerFactory.GetLogger().DebugAsync("QueryAppointmentProductStock:获取商品库存失败");
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("QueryAppointmentProductStock:获取商品库存出错", ex);
            }
            return bRet;
        }
    }
}
