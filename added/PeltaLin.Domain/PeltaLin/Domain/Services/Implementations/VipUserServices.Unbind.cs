/*
 * Sends the logged-in account's credentials and a VIP type to the user API's unbind endpoint. It
 * returns true on success; on an API failure or an exception it puts the message in error, logs it
 * and returns false.
 */
using System;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.Domain.Services.Implementations
{
    /// <summary>
    /// Releasing a VIP type's terminal binding when the cashier logs out (CashierManagerModule), the
    /// counterpart of BindVipTypeTerminalDevice on the same user API.
    /// </summary>
    public partial class VipUserServices
    {
        public bool UnbindVipTypeTerminalDevice(int vipType, ref string error)
        {
            try
            {
                // The unbind call reuses the bind request model, so both endpoints get the same
                // account, password and vipType fields, with vipType sent as a string.
                var request = new BindVipTypeTerminalDeviceRequestModel
                {
                    account = SecurityContext.Account.Account,
                    password = SecurityContext.Account.Password,
                    vipType = vipType.ToString()
                };
                var apiResult = this.DoJavaApiRequest<BindVipTypeTerminalDeviceRequestModel, ApiResult<object>>(
                    "peltalin-api2/pos/v1/user/unbindVipTypeTerminalDevice", request);
                if (apiResult.Status == ResponseStatus.Success)
                {
                    return true;
                }
                // A non-success status falls through to the shared return false below, after error
                // has been set from the API's message.
                error = apiResult.GetMessage();
                LoggerFactory.GetLogger().ErrorAsync(error);
            }
            catch (Exception ex)
            {
                error = ex.Message;
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }
            return false;
        }
    }
}
