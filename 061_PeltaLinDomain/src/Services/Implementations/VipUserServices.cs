/*
 * Checks the parent user's VIP entitlements and manages which terminal device is bound to a VIP
 * service type. Validation runs through ValidateVipTypeTerminalDevice. It looks up a binding in
 * the local repository when offline, or in the server's list when online. If none exists it tries
 * to bind the current device, and otherwise it judges the binding's expiry date. Bindings returned
 * by the server are written to the local repository so the offline lookup can find them later. Two
 * public checks wrap this validation for specific service types and put a localized service title
 * in front of any failure message.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.Domain.Services.Implementations
{
    public partial class VipUserServices : IVipUserServices, IBaseServices
    {
        /// <summary>
        /// True only when the server reports haveConfig 1 and expired 0. For example, haveConfig 1
        /// with expired 1 gives false. Any server message is logged as an error whatever the
        /// status, and an exception gives false.
        /// </summary>
        public bool CheckParentUserType1800VipUser()
        {
            var returnValue = false;
            try
            {
                var apiResult =
                    this.DoJavaApiRequest<BaseApiModel, ApiResult<QueryParent1800VipUserRep>>(
                    "peltalin-api2/pos/v1/user/queryParentUserType1800VipUser",
                    new BaseApiModel ());
                if (apiResult.Status == ResponseStatus.Success)
                {
                    var data = apiResult.Result;
                    if (data.haveConfig ==1 && data.expired ==0) returnValue = true;
                }
                var msg = apiResult.GetMessage();
                if (!string.IsNullOrEmpty(msg))
                {
                    LoggerFactory.GetLogger().ErrorAsync(msg);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }           
            return returnValue;
        }

        /// <summary>
        /// Same rule as the 1800 check, against a different endpoint and reusing the same response
        /// type.
        /// </summary>
        public bool CheckParentUserType6200VipUser()
        {
            var returnValue = false;
            try
            {
                var apiResult =
                    this.DoJavaApiRequest<BaseApiModel, ApiResult<QueryParent1800VipUserRep>>(
                    "peltalin-api2/pos/v1/user/queryParentUserType6200VipUser",
                    new BaseApiModel());
                if (apiResult.Status == ResponseStatus.Success)
                {
                    var data = apiResult.Result;
                    if (data.haveConfig == 1 && data.expired == 0) returnValue = true;
                }
                var msg = apiResult.GetMessage();
                if (!string.IsNullOrEmpty(msg))
                {
                    LoggerFactory.GetLogger().ErrorAsync(msg);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }
            return returnValue;
        }


        #region vipUserType Of 终端设备绑定限制功能
        
        /// <summary>
        /// On success the returned binding is also added to the local repository so later offline
        /// lookups find it. Otherwise the result is null. msg carries the server message whatever
        /// the status.
        /// </summary>
        public UserVipTypeTerminalDeviceBinding BindVipTypeTerminalDevice(BindVipTypeTerminalDeviceRequestModel owner,out string msg) {
            msg = "";
            UserVipTypeTerminalDeviceBinding result = null;
            try
            {
                var apiResult =
                    this.DoJavaApiRequest<BindVipTypeTerminalDeviceRequestModel, ApiResult<UserVipTypeTerminalDeviceBinding>>(
                    "peltalin-api2/pos/v1/user/bindVipTypeTerminalDevice",
                    owner);

                if (apiResult.Status == ResponseStatus.Success)
                {
                    var data = apiResult.Result;
                    IUserVipTypeTerminalDeviceBindingRepository repository =
               ObjectsContainer.GetObject<IUserVipTypeTerminalDeviceBindingRepository>();
                    repository.AddUserVipTypeTerminalDeviceBinding(data);
                    result = data;
                }
                msg = apiResult.GetMessage();
                if (!string.IsNullOrEmpty(msg))
                {
                    LoggerFactory.GetLogger().ErrorAsync(msg);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }
            return result;
        }


        /// <summary>
        /// Sends the current account credentials. When the server returns a non-empty list, that
        /// list replaces the local bindings. An empty or failed result leaves the local store as it
        /// was. Returns null after an exception or a failed status.
        /// </summary>
        public List<UserVipTypeTerminalDeviceBinding> QueryVipTypeTerminalDeviceBinding()
        {
            List<UserVipTypeTerminalDeviceBinding> result = null;
            try
            {
                QueryVipTypeTerminalDeviceRequestModel queryVipTypeTerminalDeviceRequestModel =
                      new QueryVipTypeTerminalDeviceRequestModel()
                      {
                          account=SecurityContext.Account.Account,
                          password= SecurityContext.Account.Password
                      };

                var apiResult =
                    this.DoJavaApiRequest<QueryVipTypeTerminalDeviceRequestModel, ApiResult<List<UserVipTypeTerminalDeviceBinding>>>(
                    "peltalin-api2/pos/v1/user/queryVipTypeTerminalDeviceBinding",
                    queryVipTypeTerminalDeviceRequestModel);

                if (apiResult.Status == ResponseStatus.Success)
                {
                    result = apiResult.Result;
                    if (result != null && result.Count > 0)
                    {
                        IUserVipTypeTerminalDeviceBindingRepository repository =
                   ObjectsContainer.GetObject<IUserVipTypeTerminalDeviceBindingRepository>();
                        bool isResult = repository.ReplaceUserVipTypeTerminalDeviceBinding(result);
                    }
                }
                var msg = apiResult.GetMessage();
                if (!string.IsNullOrEmpty(msg))
                {
                    LoggerFactory.GetLogger().ErrorAsync(msg);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// Returns a stored binding only when its id is positive. A record with id 0 or less is
        /// treated as missing.
        /// </summary>
        public UserVipTypeTerminalDeviceBinding GetLocalVipTypeTerminalDeviceBinding(string clientDeviceNO,int vipType)
        {
            UserVipTypeTerminalDeviceBinding result = null;
            try
            {
                IUserVipTypeTerminalDeviceBindingRepository repository =
                  ObjectsContainer.GetObject<IUserVipTypeTerminalDeviceBindingRepository>();
                 
                var data = repository.GetUserVipTypeTerminalDeviceBinding(clientDeviceNO,vipType);
                if(data!=null && data.id>0)
                {
                    result = data;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// isNetWork chooses the source. When false, the local repository is used. When true, a
        /// fresh server query is used, which also refreshes the local store before the list is
        /// filtered.
        /// </summary>
        public UserVipTypeTerminalDeviceBinding GetVipTypeTerminalDeviceBinding(string clientDeviceNO,bool isNetWork,
           int vipType)
        {
            UserVipTypeTerminalDeviceBinding result = null;
            try
            {
                if (!isNetWork)
                {
                    var data = this.GetLocalVipTypeTerminalDeviceBinding(clientDeviceNO, vipType);
                    if (data != null && data.id > 0)
                    {
                        result = data;
                    }
                }
                else
                {
                    var lst = this.QueryVipTypeTerminalDeviceBinding();
                    if(lst!=null && lst.Count>0)
                    {
                        // Takes the first entry matching both device number and VIP type. Bindings
                        // for other devices or types are ignored.
                        var data =lst.FirstOrDefault(t=>t.clientDeviceNO== clientDeviceNO && t.vipType== vipType);
                        if (data != null && data.id > 0)
                        {
                            result = data;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }
            return result;
        }

        public bool CheckAIFreshIsVipTypeTerminalDevice(bool isConnectNetwork, out string showMsg)
        {
            showMsg = string.Empty;
            string validateMsg = string.Empty;
            // When validation passes, showMsg stays empty, even if validation produced a
            // near-expiry notice. Only failure messages get the localized title in front.
            bool returnValue = ValidateVipTypeTerminalDevice(isConnectNetwork, (int)VipType.ArtificialIntelligenceService, out validateMsg);
            if (!returnValue)
            {
                string title = "生鲜AI半自助服务".Localize();
                showMsg = title + validateMsg;
            }
            return returnValue;
        }

        public bool CheckFaceAIIsVipTypeTerminalDevice(bool isConnectNetwork, out string showMsg)
        {
            showMsg = string.Empty;
            string validateMsg = string.Empty;

            bool returnValue = ValidateVipTypeTerminalDevice(isConnectNetwork, (int)VipType.FACEAIService, out validateMsg);
            if (!returnValue)
            {
                string title = "人脸识别服务".Localize();
                showMsg = title + validateMsg;
            }
            return returnValue;
        }

        private bool ValidateVipTypeTerminalDevice(bool isConnectNetwork, int vipType, out string showMsg)
        {
            showMsg = string.Empty;
            bool returnValue = false;

            // The service is resolved from the container rather than using this instance, so the
            // lookup and bind calls go through whatever IVipUserServices implementation is
            // registered.
            var vipUserServices =
           ObjectsContainer.GetObject<IVipUserServices>();

            var data = vipUserServices.GetVipTypeTerminalDeviceBinding(PosClientContext.DeviceId, isConnectNetwork, vipType);
            // No usable binding exists, so this device is bound on the spot. If binding fails, the
            // server's message is shown only when online and non-blank. Otherwise the fixed
            // first-use text asks the user to connect.
            if (data == null || data.id == 0)
            {
                string msg = string.Empty;

                BindVipTypeTerminalDeviceRequestModel binVipTypeModel =
                   new BindVipTypeTerminalDeviceRequestModel()
                   {
                       account= SecurityContext.Account.Account,
                       password= SecurityContext.Account.Password,
                       vipType= vipType.ToString()
                   };

                var boundData =  vipUserServices.BindVipTypeTerminalDevice(binVipTypeModel, out msg);
                if (boundData != null && boundData.id > 0)
                {
                    returnValue = true;
                }
                else
                {
                    if (isConnectNetwork && !string.IsNullOrWhiteSpace(msg))
                        showMsg = msg;
                    else
                        showMsg = "首次使用请先联网。";
                }

            }
            else
            {

                // An expiry of DateTime.MinValue passes with no date check.
                if (data.expiredDateTime == DateTime.MinValue)
                {
                    returnValue = true;
                }
                else if (DateTime.Now > data.expiredDateTime)
                {
                    if (!returnValue)
                    {
                        showMsg = string.Format("已过期，请联系对应业务经理续费。");
                    }
                }
                else
                {
                    // Days truncates toward zero. An expiry 14 days and 23 hours away gives 14, so
                    // the notice is set and the device still passes. An expiry 15 days away passes
                    // silently. Under a day left gives 0.
                    int d = (data.expiredDateTime.Subtract(DateTime.Now)).Days;
                    if (d <= 14)
                    {
                        if (!returnValue)
                        {
                            showMsg = string.Format("有效期剩余：{0}天，请联系对应业务经理续费。", d);
                            returnValue = true;
                        }
                    }
                    else
                    {
                        returnValue = true;
                    }
                }
            }

            return returnValue;
        }
        #endregion
    }
}
