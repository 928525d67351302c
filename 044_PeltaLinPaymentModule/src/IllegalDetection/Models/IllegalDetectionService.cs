/*
 * Talks to a remote service about a client-side check for disallowed programs. It uploads a check
 * result, fetches the tip shown to the user, and posts the user's confirmation with an optional
 * phone number. Each call posts to the ActiveNewUpgradeHost base through DoRequest, and a status
 * other than Success is logged with the server message. No exception leaves these methods: all of
 * them log through the asynchronous logger instead. Upload returns nothing, so callers cannot tell
 * whether it failed, while the other two report success as a bool.
 */
using System;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;

namespace PeltaLin.PaymentModule.IllegalDetection.Models
{
    class IllegalDetectionService : IBaseServices
    {
        internal void Upload(ClientCheckCheatingProgramRequestModel data)
        {
            try
            {
                // Only the response status matters here, and a failed upload is logged without
                // being retried.
                var result = this.DoRequest<ClientCheckCheatingProgramRequestModel, ApiResult>(RemoteServicePaths.ActiveNewUpgradeHost, "clientCheckEnv/upload", data);
                if (result.Status != ResponseStatus.Success)
                {
                    var msg = result.GetMessage();
                    InstanceFactory.Current.GetInstance<ILogger>().ErrorAsync("上传检测结果失败！" + msg);
                }
            }
            catch (Exception e)
            {
                InstanceFactory.Current.GetInstance<ILogger>().ErrorAsync("上传检测结果失败！", e);
            }
        }
        internal bool CheckTips(out ClientCheatingProgramTips tips)
        {
            try
            {
                // The request model is sent with no fields set, so the server decides the tip from
                // the request alone.
                var result = this.DoRequest<ClientCheatingProgramTipsRequestModel, ApiResult<ClientCheatingProgramTips>>(RemoteServicePaths.ActiveNewUpgradeHost, "/clientCheckEnv/isUpgrade", new ClientCheatingProgramTipsRequestModel());
                if (result.Status != ResponseStatus.Success)
                {
                    tips = null;
                    var msg = result.GetMessage();
                    InstanceFactory.Current.GetInstance<ILogger>().ErrorAsync("获取提示失败！" + msg);
                    // Tips is set to null on every failure path so the out parameter is always
                    // assigned.
                    return false;
                }
                else
                {
                    tips = result.Result;
                    return true;
                }
            }
            catch (Exception e)
            {
                tips = null;
                InstanceFactory.Current.GetInstance<ILogger>().ErrorAsync("获取提示失败！", e);
                return false;
            }
        }
        /// <summary>
        /// Builds the request from the current cashier and device, and sends the result of the
        /// user's tip acknowledgement.
        /// </summary>
        internal bool Confirm(string tel)
        {
            try
            {
                // isPhone is derived from tel, so an empty or null tel is sent as "no phone given"
                // with the phone field left as it is.
                var requstModel = new ClientCheatingProgramUploadBackTelRequstModel
                {
                    cashierUid = Cashier.Current.UId,
                    deviceUid = PosClientContext.DeviceId,
                    isPhone = !String.IsNullOrEmpty(tel),
                    phone = tel
                };
                var result = this.DoRequest<ClientCheatingProgramUploadBackTelRequstModel, ApiResult>(RemoteServicePaths.ActiveNewUpgradeHost, "/clientCheckEnv/uploadPhone", requstModel);
                if (result.Status != ResponseStatus.Success)
                {
                    var msg = result.GetMessage();
                    InstanceFactory.Current.GetInstance<ILogger>().ErrorAsync("上传提示确认结果失败！" + msg);
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                InstanceFactory.Current.GetInstance<ILogger>().ErrorAsync("上传提示确认结果失败！", e);
                return false;
            }
        }
    }
}
