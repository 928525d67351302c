/*
 * Reads and writes per-user configuration values and the user's option through the remote API.
 * QueryTopLevelUserConfigs maps response items into UserConfig objects. Save stores one value
 * under a UserConfigKeys number. SaveUserOption sends the selected ticket printer template. Each
 * method catches exceptions, logs them, and returns an empty list or false instead of throwing.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections;
using System.Collections.Generic;

namespace PeltaLin.Domain.Services.Implementations
{
    public class UserConfigServices : IUserConfigServices, IBaseServices
    {



        /// <summary>
        /// Returns an empty list, never null, when the call fails, throws or returns no data. Each
        /// response item becomes one UserConfig with id, user id, type number and value copied
        /// over.
        /// </summary>
        public IEnumerable<UserConfig> QueryTopLevelUserConfigs(Int32[] configTypeNumbers)
        {
            var returnValue = new List<UserConfig>();

            var message = "";
            try
            {
                var apiResult = this.DoJavaApiRequest<UserConfigQueryRequestModel, ApiResult<List<UserConfigQueryResponseData>>>(
                    "/peltalin-api2/pos/v1/userconfig/queryTopLevelUserConfigs",
                       new UserConfigQueryRequestModel
                       {
                           configTypeNumbers = configTypeNumbers
                       });

                if (apiResult.Status == ResponseStatus.Success)
                {
                    // A successful status with null Data still yields an empty list.
                    if (apiResult.Data != null)
                    {
                        foreach (var i in apiResult.Data)
                        {
                            returnValue.Add(new UserConfig
                            {
                                ConfigTypeNumber = i.configTypeNumber,
                                ConfigValue = i.configValue,
                                UserId = i.userId,
                                Id = i.id
                            });
                        }
                    }
                }
                else
                {
                    message = apiResult.GetMessage();
                    // An error is logged only when the server supplied a message.
                    if (!string.IsNullOrEmpty(message))
                    {
                        LoggerFactory.GetLogger().ErrorAsync("QueryTopLevelUserConfigs，Error:" + message);
                    }
                }
            }
            catch (Exception ex)
            {
                message = $"更新UserConfig失败：{ex.Message}";
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }
            return returnValue;
        }



        /// <summary>
        /// The enum is sent as its integer value. For example, a key whose value is 3 goes out as
        /// configTypeNumber 3.
        /// </summary>
        public bool Save(UserConfigKeys configTypeNumber, string configValue, out string msg)
        {
            msg = "";
            try
            {
                var apiResult =
                    this.DoJavaApiRequest<UserConfigRequestModel, ApiResult>(
                    "/peltalin-api2/pos/v1/userconfig/save",
                       new UserConfigRequestModel
                       {
                           configTypeNumber = (int)configTypeNumber,
                           configValue = configValue

                       });
                // The message is read whatever the status. Any non-empty message is logged as an
                // error and returned through msg, even when the status is success.
                msg = apiResult.GetMessage();

                if (!string.IsNullOrEmpty(msg))
                {
                    LoggerFactory.GetLogger().ErrorAsync(msg);
                }

                return (apiResult.Status == ResponseStatus.Success);
            }
            catch (Exception ex)
            {
                // After an exception, msg carries the exception text and the method falls through
                // to return false.
                msg = $"更新UserConfig失败：{ex.Message}";
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }
            return false;
        }


        /// <summary>
        /// 保存用户选项
        /// </summary>
        /// <param name="userOption"></param>
        public bool SaveUserOption(UserOption userOption)
        {
            // A null option is rejected without sending a request.
            if(userOption == null)
            {
                return false;
            }
            try
            {
                // Only SelectedTicketPrinterTemplate is copied from the option into the request
                // detail.
                UserOptionDetail uo = new UserOptionDetail() {selectedTicketPrinterTemplate=userOption.SelectedTicketPrinterTemplate }; ;
                var usreOptionRequestModel = new UserOptionRequestModel() {  userOption= uo};

                var apiResult = this.DoJavaApiRequest<UserOptionRequestModel, ApiResult>(
                                 "/peltalin-api2/pos/v1/userOption/updateUserOption", usreOptionRequestModel);
               
                return apiResult.Status == ResponseStatus.Success;
            }
            catch(Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }
            return false;
        }
    }
}
