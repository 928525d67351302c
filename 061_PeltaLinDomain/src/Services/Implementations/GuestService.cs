/*
 * Answers guest-related questions for the client: whether the guest feature is on, and which
 * payment method codes support customer lookup by payment code. It also reports guest check-in and
 * check-out data. The payment codes are held in static fields shared by every instance. They are
 * fetched from the server at most once per whole day, saved to a system setting on success, and
 * read back from that setting when the server reports a failure status.
 * RefreshPaymentMethodCodesOfSupportQueryCustomer clears the timestamp so the next read goes back
 * to the server. The report method turns every failure into false plus a message instead of
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.Domain.Services.Implementations
{
    /// <summary>
    /// 宾客相关业务
    /// </summary>
    public class GuestService : IGuestService, IBaseServices
    {
        

        /// <summary>
        /// 宾客功能是否可用
        /// </summary>
        /// <returns>false时不可用，默认不可用</returns>
        public bool IsGuestFuncEnabled()
        {
            // Both repositories are resolved from the container on each call, so nothing is cached
            // between checks.
            IUserConfigRepository userConfigRepo = ObjectsContainer.GetObject<IUserConfigRepository>();
            IGuestRepository guestRepo = ObjectsContainer.GetObject<IGuestRepository>();

            // The travel rule counts as enabled only when it exists and its Enabled value is
            // exactly 1; a missing rule counts as disabled.
            var travelRule = guestRepo.GetTravelToCustomerRule();
            bool isOpenRuleAfterSale = (travelRule != null && travelRule.Enabled == 1);

            // Either source is enough. When the config value is not "1" and the rule is absent or
            // disabled, the result is false.
            if (userConfigRepo.EqualsValue(UserConfigKeys.PaySetCustomer, "1") || isOpenRuleAfterSale)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Shared cache for all instances. It starts empty, so callers get an empty array until a
        /// fetch or fallback fills it.
        /// </summary>
        private static int[] PaymentMethodCodesOfSupportQueryCustomerByPaymentCode = new int[0];
        /// <summary>
        /// Null means the codes have never been loaded or a refresh was forced; otherwise it holds
        /// the time of the last load attempt that got a response.
        /// </summary>
        private static DateTime? LastQueryTime = null;
        private static object _syncObj = new object(); 
        /// <summary>
        /// 手动更新支付方式
        /// </summary>
        public void RefreshPaymentMethodCodesOfSupportQueryCustomer()
        {
            // With the timestamp cleared, the next call skips the age test and goes to the server
            // regardless of how recent the last load was.
            LastQueryTime = null;

            GetPaymentMethodCodesOfSupportQueryCustomerByPaymentCode();
        }

        /// <summary>
        /// 返回支持读卡接口的支付方式Code
        /// </summary>
        /// <returns>支付方式Code数组</returns>
        public int[] GetPaymentMethodCodesOfSupportQueryCustomerByPaymentCode()
        {
            //1、如果上次请求更新时间为null，则请求服务端获取，返回成功，则更新本地缓存，返回失败，则取本地缓存
            //如果更新不是null，则计算距离上次更新间隔是否超过1天，如果超过则重新更新，如果没超过，则取本地缓存
            if (!LastQueryTime.HasValue || (LastQueryTime.HasValue && (DateTime.Now - LastQueryTime.Value).Days >= 1))
            {
                // The age test uses whole days: 23 hours 59 minutes since the last load gives Days
                // = 0, so the cache is kept.
                lock (_syncObj)
                {
                    ApiResult<IEnumerable<string>> response = this.DoRequest<BaseApiModel, ApiResult<IEnumerable<string>>>("https://storeapi.example", "pos/V1/Customer/GetAllowAuthMutiCode", new BaseApiModel());
                    // On a null response nothing changes, neither the cache nor the timestamp, so
                    // the next call tries the server again.
                    if (response != null)
                    {
                        if (response.Status == ResponseStatus.Success)
                        {
                            // Only entries that parse as integers are kept. For example,
                            // ["1","x","7"] becomes [1,7]. A null Result yields an empty array.
                            List<int> lstVal = new List<int>();
                            if (response.Result != null)
                            {
                                foreach (string item in response.Result)
                                {
                                    int val = 0;
                                    if (int.TryParse(item, out val))
                                    {
                                        lstVal.Add(val);
                                    }
                                }
                            }
                            PaymentMethodCodesOfSupportQueryCustomerByPaymentCode = lstVal?.ToArray() ?? new int[0];
                            ISystemSettingRepository settingRepo = ObjectsContainer.GetObject<ISystemSettingRepository>();
                            // Saved as a comma-joined string, so [1,7] is stored as "1,7". The
                            // failure branch below reads this same key back.
                            settingRepo.Set(SystemSettingKey.KEY_10_30, string.Join(",", PaymentMethodCodesOfSupportQueryCustomerByPaymentCode.Select(o => o.ToString())));
                        }
                        else
                        {
                            try
                            {
                                //服务端返回支持读卡接口的支付方式发生错误，则读取本地缓存
                                ISystemSettingRepository settingRepo = ObjectsContainer.GetObject<ISystemSettingRepository>();
                                // A missing setting is treated as an empty string, and blank
                                // pieces are dropped, so an empty value gives an empty array.
                                IEnumerable<string> arr = (settingRepo.Get(SystemSettingKey.KEY_10_30)?.Value ?? string.Empty).Split(',').Where(o => !string.IsNullOrWhiteSpace(o));
                                List<int> lstVal = new List<int>();
                                foreach (string item in arr)
                                {
                                    int val = 0;
                                    if (int.TryParse(item, out val))
                                    {
                                        lstVal.Add(val);
                                    }
                                }
                                PaymentMethodCodesOfSupportQueryCustomerByPaymentCode = lstVal.ToArray();
                            }
                            catch (Exception)
                            {
                                // Any exception while reading the fallback leaves the cache empty
                                // instead of propagating.
                                PaymentMethodCodesOfSupportQueryCustomerByPaymentCode = new int[0];
                            }
                        }
                        // Set after both success and failure status, so a server failure also
                        // waits a full day before the next attempt.
                        LastQueryTime = DateTime.Now;
                    }
                }
                return PaymentMethodCodesOfSupportQueryCustomerByPaymentCode;
            }
            // Returns the shared array itself, so callers see the same instance the cache holds.
            return PaymentMethodCodesOfSupportQueryCustomerByPaymentCode;
        }

        /// <summary>
        /// 上报出入住信息服务
        /// </summary>
        /// <param name="request">requestn模型，比较多，具体参考pospal-api中接口说明</param>
        /// <param name="msg">错误消息</param>
        /// <returns></returns>
        public bool ReportGuestEffectData(ReportGuestEffectDataRequest request, out string msg)
        {
            // Starts empty, so a successful report always comes back with an empty message.
            msg = "";
            if (request == null)
            {
                // A null request returns false with an empty message and sends nothing.
                return false;
            }

            bool isSuccess = false;
            try
            {

                var response = this.DoOrderApiRequest<ReportGuestEffectDataRequest, ApiResult>(
                    "/travelerChangeEffectReport/pushData",
                    request
                );

                // A null response leaves isSuccess false with an empty message.
                if (response != null)
                {
                    if (response.Status == ResponseStatus.Success)
                    {
                        isSuccess = true;
                    }
                    else
                    {
                        isSuccess = false;
                        msg = response.Message;
                        // The server's message goes both to the caller through msg and to the
                        // error log.
                        LoggerFactory.GetLogger().ErrorAsync("ReportGuestEffectData出错：" + response.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the request are caught; their message is returned in msg and
                // logged.
                isSuccess = false;
                msg = ex.Message;
                LoggerFactory.GetLogger().ErrorAsync(ex.Message);
            }
            return isSuccess;
        }
    }
}
