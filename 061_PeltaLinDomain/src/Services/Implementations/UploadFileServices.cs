/*
 * Requests an upload authorization code from a store API endpoint, passes back the response data
 * and message through out parameters, logs any message or exception, and returns whether the call
 * reported success.
 */
using System;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.Domain.Services.Implementations
{
    public  class UploadFileServices:IUploadFileServices, IBaseServices
    {
        /// <summary>
        /// 获取获取又拍云restapi
        /// </summary>
        public bool GetUPYUNRestApiAuthCode(RenvarixAuthRequestModel model, out RenvarixAuthSuccessResponseModel responseModel, out string msg)
        {
            // Both out parameters are assigned before the try block so they hold defined values
            // even when the request throws.
            responseModel = new RenvarixAuthSuccessResponseModel();
            msg = string.Empty;
            try
            {
                Delegate handler = null;
                var result = this.DoStoreApiRequest<RenvarixAuthRequestModel, ApiResult<RenvarixAuthSuccessResponseModel>>("pos/v1_02/UpyunUpload/AiRestApiAuthCode", model, 6000, ref handler);
                responseModel = result.Data;
                // Any non-empty message is logged as an error, even when the status is Success.
                msg = result.GetMessage();
                if (!string.IsNullOrEmpty(msg))
                {
                    LoggerFactory.GetLogger().ErrorAsync(msg);
                }
                // The result is true only when the status equals Success; returned data is passed
                // back either way.
                return result.Status == ResponseStatus.Success;
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync("GetUPYUNRestApiAuthCode失败" + e.ToString());
            }
            // This is reached only after an exception has been caught and logged.
            return false;
        }
    }
}
