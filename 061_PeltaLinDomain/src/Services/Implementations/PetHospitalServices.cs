/*
 * Client for the pet hospital remote API. Each method sends a request object to a fixed path on
 * the active pet hospital host through this.DoRequest. Any message in the reply is logged as an
 * error, whatever the status. A payload or success flag is returned only when Status is Success.
 * Three methods that also report a message catch exceptions, log them and return false or null;
 * the others let exceptions from DoRequest reach the caller.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Objects.Pet.PetHospital;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Services.Implementations
{
    public class PetHospitalServices : IPetHospitalServices
    {
        /// <summary>   查询宠物诊疗单据  </summary>
        public PetDiagnosisResult QueryPetDiagnosis(PetHospitalOrderQuery petHospitalOrderQuery = null)
        {
            PetDiagnosisResult ret = null;
            var apiResult = this.DoRequest<PetHospitalOrderQuery, ApiResult<PetDiagnosisResult>>(RemoteServicePaths.ActivedPetHospitalApiHost,
                "pethospital/pay/page", petHospitalOrderQuery);
            if (apiResult != null)
            {
                var msg = apiResult.GetMessage();
                if (!string.IsNullOrEmpty(msg))
                {
                    LoggerFactory.GetLogger().ErrorAsync(msg);
                }
                // These two detail queries read Data from the reply, while the register and
                // cashier queries read Result.
                if (apiResult.Status == ResponseStatus.Success) ret = apiResult.Data;
            }
            return ret;
        }
        public List<PetDiagnosisOrderItem> QueryPetHospitalOrderDetail(PetHospitalOrderDetailQuery petHospitalOrderDetailQuery)
        {
            List<PetDiagnosisOrderItem> ret = null;
            var apiResult = this.DoRequest<PetHospitalOrderDetailQuery, ApiResult<List<PetDiagnosisOrderItem>>>(RemoteServicePaths.ActivedPetHospitalApiHost,
                "pethospital/pay/detail", petHospitalOrderDetailQuery);
            if (apiResult != null)
            {
                var msg = apiResult.GetMessage();
                if (!string.IsNullOrEmpty(msg))
                {
                    LoggerFactory.GetLogger().ErrorAsync(msg);
                }
                if (apiResult.Status == ResponseStatus.Success) ret = apiResult.Data;
            }
            return ret;
        }

        /// <summary>
        /// msg holds the reply's message, which may be set even on success. If the request throws,
        /// msg stays empty, the exception is logged and the method returns false.
        /// </summary>
        public bool ConfirmPetDiagnosis(long orderUid, out string msg)
        {
            msg = "";
            bool success = false;
            try
            {
                ConfirmPetDiagnosisRequest confirmPetDiagnosisRequest = new ConfirmPetDiagnosisRequest();
                confirmPetDiagnosisRequest.uid = orderUid;
                var apiResult = this.DoRequest<ConfirmPetDiagnosisRequest, ApiResult>(RemoteServicePaths.ActivedPetHospitalApiHost,
                    "pethospital/pay/callBack", confirmPetDiagnosisRequest);
                if (apiResult != null)
                {
                    msg = apiResult.GetMessage();
                    if (!string.IsNullOrEmpty(msg))
                    {
                        LoggerFactory.GetLogger().ErrorAsync(msg);
                    }
                    if (apiResult.Status == ResponseStatus.Success) success = true;
                }
            }
            catch(Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync("通知服务端诊疗单收银失败:" + e.ToString());
            }
            
            return success;
        }

        /// <summary>
        /// There is no try/catch here, so a request failure goes to the caller; a failed status or
        /// null reply returns null.
        /// </summary>
        public List<PetRegisterType> PetRegisterQuery()
        {
            var apiResult = this.DoRequest<BaseApiModel, ApiResult<List<PetRegisterType>>>(RemoteServicePaths.ActivedPetHospitalApiHost,
                "pethospital/register/pc/register/query", new BaseApiModel());
            if (apiResult != null)
            {
                var msg = apiResult.GetMessage();
                if (!string.IsNullOrEmpty(msg))
                {
                    LoggerFactory.GetLogger().ErrorAsync(msg);
                }
                if (apiResult.Status == ResponseStatus.Success) return apiResult.Result;
            }
            return null;
        }

        public List<PetCashier> PetCashierQuery()
        {
            var apiResult = this.DoRequest<BaseApiModel, ApiResult<List<PetCashier>>>(RemoteServicePaths.ActivedPetHospitalApiHost,
                "pethospital/register/pc/cashier/query", new BaseApiModel());
            if (apiResult != null)
            {
                var msg = apiResult.GetMessage();
                if (!string.IsNullOrEmpty(msg))
                {
                    LoggerFactory.GetLogger().ErrorAsync(msg);
                }
                if (apiResult.Status == ResponseStatus.Success) return apiResult.Result;
            }
            return null;
        }

        /// <summary>
        /// Returns the reply's list on success. An exception or non-success status gives null, and
        /// msg carries the reply's message when one arrived.
        /// </summary>
        public List<PetRegisterRecord> PetRegisterRecordNumber(long customerUid, out string msg)
        {
            msg = "";
            try
            {
                PetRegisterRecordNumberRequest petRegisterRecordNumberRequest = new PetRegisterRecordNumberRequest();
                petRegisterRecordNumberRequest.customerUid = customerUid;
                var apiResult = this.DoRequest<PetRegisterRecordNumberRequest, ApiResult<List<PetRegisterRecord>>>(RemoteServicePaths.ActivedPetHospitalApiHost,
                    "pethospital/register/pc/record", petRegisterRecordNumberRequest);
                if (apiResult != null)
                {
                    msg = apiResult.GetMessage();
                    if (!string.IsNullOrEmpty(msg))
                    {
                        LoggerFactory.GetLogger().ErrorAsync(msg);
                    }
                    if (apiResult.Status == ResponseStatus.Success) return apiResult.Result;
                }
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取宠物挂号数量失败:" + e.ToString());
            }
            return null;
        }

        /// <summary>
        /// Success depends only on Status; msg may still carry a message that has also been logged
        /// as an error.
        /// </summary>
        public bool PetRegiste(PetRegisterRequest petRegisterRequest, out string msg)
        {
            msg = "";
            bool success = false;
            try
            {

                var apiResult = this.DoRequest<PetRegisterRequest, ApiResult>(RemoteServicePaths.ActivedPetHospitalApiHost,
                    "pethospital/register/pc/treatment", petRegisterRequest);
                if (apiResult != null)
                {
                    msg = apiResult.GetMessage();
                    if (!string.IsNullOrEmpty(msg))
                    {
                        LoggerFactory.GetLogger().ErrorAsync(msg);
                    }
                    if (apiResult.Status == ResponseStatus.Success) success = true;
                }
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync("宠物医院挂号失败:" + e.ToString());
            }
            return success;
        }
    }
}
