/*
 * Fetches mini program codes from the store API: one returns an image path for the current
 * cashier, the other a base64 code. Both calls go through DoStoreApiRequest with an 8000 timeout,
 * a null callback and int.MaxValue, and return null when the response or its result is missing.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure.Data.Log;
using System;

namespace PeltaLin.Domain.Services.Implementations
{
    public class CRM_MiniAppServices : ICRM_MiniAppServices, IBaseServices
    {
        /// <summary>
        /// 获取推送给会员的小程序码
        /// </summary>
        /// <returns></returns>
        public string GetCRM_MiniAppImagePathLinkToCustomer()
        {
            MiniAppImagePathModel requestData = new MiniAppImagePathModel();
            // The cashier uid is read straight from SecurityContext.Cashier.
            requestData.cashierUid = SecurityContext.Cashier.UId;
            Delegate callback = null;
            var response = this.DoStoreApiRequest<MiniAppImagePathModel, MiniAppImagePathResult>("pos/v1_02/crmapi/GetCRMMiniAppImagePathLinkToCustomer", requestData, 8000, ref callback, int.MaxValue);
            return response?.result?.imagePath;
        }

        /// <summary>
        /// 获取小程序码
        /// </summary>
        /// <returns></returns>
        public string GetKFMiniCode()
        {
            BaseApiModel requestData = new BaseApiModel();
            Delegate callback = null;
            var response = this.DoStoreApiRequest<BaseApiModel, MiniCodeResult>("Pos/v1/store/GetKFMiniCode", requestData, 8000, ref callback, int.MaxValue);
            return response?.result?.base64code;
        }
    }
}
