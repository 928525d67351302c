/*
 * Connects the point-of-sale client to a touch payment device for Alipay "touch" payments: it
 * reads the stored touch-pay configuration and the device whitelist setting, decides whether touch
 * payment applies to a given payment, and drives the device wrapper to obtain a payment barcode or
 * a member identity. Touch payment (fast or ordinary) and member-card payment share one device
 * session and one static paying flag, so a session is started once and later stopped by
 * StopTouchPayAsync. StopTouchPayAsync picks its stop call from the flags the start methods left
 * behind. Device binding goes through a server API call instead of the device.
 */
using System;
using System.Threading.Tasks;
using PeltaLin.Core;
using PeltaLin.Core.Json;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.POSExternalDeviceServiceFramework.PayDevices;

namespace PeltaLin.Domain.Services.Implementations
{
    public class AlipayTouchPaymentService : IAlipayTouchPaymentService, IBaseServices, IAlipayCustomerPaymentService
    {
        /// <summary>
        /// The device wrapper is built once per instance; Init is still called again before every
        /// device operation below.
        /// </summary>
        public AlipayTouchPaymentService()
        {
            _abcpService = CreateABCPService();
        }

        public void Init()
        {
            _abcpService.Init();
        }

        /// <summary>
        /// Returns null when the stored value is empty or fails to parse as JSON; a parse failure
        /// is logged without waiting for the log write. Callers treat null as "touch pay off".
        /// </summary>
        public AlipayTouchPaymentConfig GetConfig()
        {
            var userConfigRepository = ObjectsContainer.GetObject<IUserConfigRepository>();
            var value = userConfigRepository.GetValue(UserConfigKeys.AlipayTouchPaymentConfig);
            if (!string.IsNullOrEmpty(value))
            {
                try
                {
                    return JsonHelper.ToObject<AlipayTouchPaymentConfig>(value);
                }
                catch (Exception e)
                {
                    LoggerFactory.GetLogger().ErrorAsync("读取碰一碰支付配置失败！", e);
                }
            }

            return null;
        }

        /// <summary>
        /// Any non-blank value for the whitelist setting counts as whitelisted; the content of the
        /// value is not inspected.
        /// </summary>
        public bool CheckAlipayTouchDeviceInWhitelist()
        {
            var repository = ObjectsContainer.GetObject<ISystemSettingRepository>();
            var str = repository.GetValue(SystemSettingKey.AlipayTouchDeviceInWhitelist, string.Empty);
            if (string.IsNullOrWhiteSpace(str))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Both conditions must hold: the device is whitelisted and the stored config has openPay
        /// equal to 1.
        /// </summary>
        public bool IsTouchPayEnabled()
        {
            if (!CheckAlipayTouchDeviceInWhitelist())
            {
                return false;
            }

            var config = GetConfig();
            if (config != null && config.openPay == 1)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Two limit modes exist. With channelLimitType 0 every payment is allowed except code 13
        /// and payments whose third-party channel is Wxpay. With channelLimitType 1 only codes in
        /// channelLimitList are allowed, e.g. list [3, 7] with code 7 gives true and code 5 gives
        /// false. Any other limit type, openPay not 1, or a missing config gives false. The device
        /// whitelist is not checked here.
        /// </summary>
        public bool IsTouchPaymentSupported(IPayment payment)
        {
            if (payment == null)
            {
                return false;
            }
            var paymentCode = payment.GetPaymentCode();
            var config = GetConfig();
            if (config == null)
            {
                return false;
            }

            if (config.openPay == 1)
            {
                if (config.channelLimitType == 0)
                {
                    return paymentCode != 13 && (payment.PaymentConfig?.ThirdPayChannel != PayChannel.Wxpay);
                }
                else if (config.channelLimitType == 1)
                {
                    // A missing list is treated as empty, so every code is then rejected.
                    var paymentCodes = config.channelLimitList ?? new System.Collections.Generic.List<int>();
                    if (paymentCodes.Contains(paymentCode))
                    {
                        return true;
                    }
                }
            }

            return false;

        }

        /// <summary>
        /// These write the static flag, so the paying state is shared by every instance of this
        /// service.
        /// </summary>
        public void SetPaying()
        {
            isPaying = true;
        }

        public void SetPaid()
        {
            isPaying = false;
        }

        /// <summary>
        /// Member-card payment is used only when the caller asks for it and the config has
        /// useCustomerPay set to 1. The static useNFCCardPay flag set here later tells
        /// StopTouchPayAsync which stop call to make. The plain path clears _useCustomerPay as
        /// well, so an earlier fast member-card session no longer steers the stop call.
        /// </summary>
        public bool GetScanCodeByTouch(decimal payAmount, bool useCustomerPay, out AlipayTouchPaymentResult alipayTouchPaymentResult, out string message)
        {
            bool status;
            if (useCustomerPay && EnableUseNFCCardPay())
            {
                useNFCCardPay = true;
                status = GetScanCodeAndAlipayUIdByTouch(out string templateId, out string alipayUId, out string barcode, out message);
                alipayTouchPaymentResult = new AlipayTouchPaymentResult { TemplateId = templateId, AlipayUId = alipayUId, Barcode = barcode };
            }
            else
            {
                useNFCCardPay = false;
                _useCustomerPay = false;
                status = GetScanCodeByTouch(payAmount, out string barcode, out message);
                alipayTouchPaymentResult = new AlipayTouchPaymentResult { Barcode = barcode };
            }
            return status;
        }

        /// <summary>
        /// Starts an ordinary touch payment with a fresh GUID as the request id. The paying flag is
        /// set only when the device actually returned a barcode, so a failed or empty read leaves a
        /// new attempt possible.
        /// </summary>
        bool GetScanCodeByTouch(decimal payAmount, out string barCode, out string message)
        {
            barCode = string.Empty;
            message = string.Empty;

            _abcpService.Init();

            _isPaying = true;

            var ret = _abcpService.StartNFCPay(payAmount, Guid.NewGuid().ToString(), ref barCode, ref message);

            if (!string.IsNullOrEmpty(barCode))
            {
                SetPaying();
            }

            _isPaying = false;

            return ret;
        }

        /// <summary>
        /// Reads the member settings from the repository and passes them to the device as a
        /// customer-pay request. Without settings the device is not called, the method returns
        /// false, and message is set to a localized error text.
        /// </summary>
        bool GetScanCodeAndAlipayUIdByTouch(out string templateId, out string alipayUId, out string barCode, out string message)
        {
            barCode = string.Empty;
            message = string.Empty;
            alipayUId = string.Empty;

            _abcpService.Init();

            _isPaying = true;

            var repository = InstanceFactory.Current.GetInstance<IAlipayBPaasNfcMemberSettingRepository>();
            var setting = repository.Get();
            var ret = false;
            if (setting != null)
            {
                var request = new ABCPService.CustomerPayReqeust
                {
                    appId = setting.appId,
                    providerId = setting.merId,
                    templateId = setting.templateId,
                    userId = setting.userId
                };
                ret = _abcpService.StartNFCCustomerPay(request, ref alipayUId, ref barCode, ref message);

                if (!string.IsNullOrEmpty(barCode))
                {
                    SetPaying();
                }
                templateId = setting.templateId;
            }
            else
            {
                templateId = string.Empty;
                barCode = string.Empty;
                alipayUId = string.Empty;
                message = "未能获取到支付宝“碰一下会员登录/注册功能”配置".Localize();
            }
            _isPaying = false;

            return ret;
        }

        /// <summary>
        /// A zero or negative amount stops any running touch session and counts as success with an
        /// empty message. Otherwise the main-screen scan-cashier setting must be "1" under an
        /// industry id of "1" or "0" before the fast path runs.
        /// </summary>
        public bool GetScanCodeInQuickCashier(decimal payAmount, out string message)
        {
            if (payAmount <= 0)
            {
                message = string.Empty;
                StopTouchPayAsync();
                return true;
            }

            var industryIdString = "0";
            // && binds tighter than ||, so this is three separate industry/sub-industry pairs; any
            // one of them selects industry id "1".
            if (PosClientContext.IndustryVersion == IndustryVersion.FoodAndDrink &&
                    PosClientContext.SecondIndustryVersion == SecondIndustryVersion.Market ||
                    (PosClientContext.IndustryVersion == IndustryVersion.Fresh &&
                     PosClientContext.SecondIndustryVersion == SecondIndustryVersion.FreshMarket) ||
                    (PosClientContext.IndustryVersion == IndustryVersion.Fresh &&
                     PosClientContext.SecondIndustryVersion == SecondIndustryVersion.CommunityFresh))
            {
                industryIdString = "1";
            }

            var systemSetting = InstanceFactory.Current.GetInstance<ISystemSettingRepository>();
            if (!systemSetting.EqualsValue(SystemSettingKey.OpenQuickCashierMain, "1", industryIdString))
            {
                message = "主界面扫码收银未开启！".Localize();
                return false;
            }

            return GetScanCodeForFastPay(payAmount, out message);
        }

        /// <summary>
        /// Returns false without touching the device when touch pay is off. It also returns false
        /// when the amount is not positive, after clearing the paying flag and stopping the
        /// session. When a barcode is already pending (isPaying), it likewise returns false without
        /// starting a second device session.
        /// </summary>
        public bool GetScanCodeForFastPay(decimal payAmount, out string message)
        {
            message = string.Empty;
            if (!IsTouchPayEnabled())
            {
                return false;
            }

            if (payAmount <= 0)
            {
                isPaying = false;
                StopTouchPayAsync();
                return false;
            }

            if (isPaying)
            {
                return false;
            }

            _abcpService.Init();
            var ret = false;
            string barCode;
            if (EnableUseNFCCardPay())
            {
                // Recorded before the request so StopTouchPayAsync stops the member-card session
                // even if the start call fails.
                _useCustomerPay = true;
                var repository = InstanceFactory.Current.GetInstance<IAlipayBPaasNfcMemberSettingRepository>();
                var setting = repository.Get();
                if (setting != null)
                {
                    var request = new ABCPService.CustomerPayReqeust
                    {
                        appId = setting.appId,
                        providerId = setting.merId,
                        templateId = setting.templateId,
                        userId = setting.userId
                    };
                    ret = _abcpService.StartFastNFCCustomerPay(payAmount, request, out barCode, out message);
                }
                else
                {
                    message = "未能获取到支付宝“碰一下会员登录/注册功能”配置".Localize();
                    return false;
                }
            }
            else
            {
                _useCustomerPay = false;
                ret = _abcpService.StartFastNFCPay(payAmount, Guid.NewGuid().ToString(), out barCode, out message);
            }

            // Only a returned barcode marks the session as paying; ret alone does not.
            if (!string.IsNullOrEmpty(barCode))
            {
                SetPaying();
            }

            return ret;
        }

        /// <summary>
        /// The stop runs on a background task and the method returns at once, so callers cannot
        /// learn its result; the message filled by the device is discarded. _useCustomerPay is
        /// checked first, then useNFCCardPay, which is cleared here; otherwise the ordinary touch
        /// session is stopped.
        /// </summary>
        public void StopTouchPayAsync()
        {
            var message = string.Empty;
            Task.Factory.StartNew(() =>
            {
                if (_useCustomerPay)
                {
                    _abcpService.StopNFCCustomerPay(ref message);
                }
                else if (useNFCCardPay)
                {
                    useNFCCardPay = false;
                    _abcpService.StopNFCCustomerPay(ref message);
                }
                else
                {
                    _abcpService.StopNFCPay(ref message);
                }

            });

        }

        private ABCPService CreateABCPService()
        {
            var appSecurityKey = "YOUR_APP_SECURITY_KEY";

            var abcpService = new ABCPService(_applicationId, "1.0.0.1", appSecurityKey);

            return abcpService;
        }

        /// <summary>
        /// Passes 30000 as the timeout value.
        /// </summary>
        public bool? BindingDevice(string sn, out string message)
        {
            return BindingDevice(sn, out message, 30000);
        }

        /// <summary>
        /// Returns a three-state result: true when the server reports success; null when ErrorCode
        /// is -1 with a web exception status, which is reported as a network timeout; false
        /// otherwise, with the server message. The serial number is trimmed first, and a blank one
        /// is rejected without a request.
        /// </summary>
        public bool? BindingDevice(string sn, out string message, int timeout)
        {
            sn = sn?.Trim();
            message = string.Empty;
            if (string.IsNullOrWhiteSpace(sn))
            {
                message = "序列号不能为空！";
                return false;
            }

            var request = new BindingAlipayTouchDeviceRequest
            {
                alipayTouchDeviceSn = sn
            };

            var response = this.DoJavaApiRequest<BindingAlipayTouchDeviceRequest, ApiResult>("peltalin-api2/pos/v1/alipayTouchDevice/binding", request, timeout);

            if (response.Status == ResponseStatus.Success)
            {
                return true;
            }

            if (response?.ErrorCode == -1 && response?.WebExceptionStatus != null)
            {
                message = "网络超时！";
                return null;
            }

            message = response.GetMessage();

            return false;
        }

        /// <summary>
        /// Wrapped in try/catch because the repository lookups inside GetConfig can still throw
        /// even though JSON parse errors are handled there; any failure reads as "disabled".
        /// </summary>
        public bool EnableUseNFCCustomer()
        {
            try
            {
                return GetConfig()?.openCustomerLoginOrRegister == 1;
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取支付宝碰一下会员配置失败！", e);
                return false;
            }
        }

        public bool EnableUseNFCCardPay()
        {
            try
            {
                return GetConfig()?.useCustomerPay == 1;
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取支付宝碰一下会员配置失败！", e);
                return false;
            }
        }

        /// <summary>
        /// The feature switch is checked before the whitelist so each failure gets its own message.
        /// On every path the out values are assigned, with templateId copied from the stored
        /// settings only when they exist.
        /// </summary>
        public bool GetNFCCustomer(out string alipayUId, out string templateId, out string cardCode, out string msg)
        {
            if (!EnableUseNFCCustomer())
            {
                msg = "未开启支付宝碰一下会员登录和注册功能！".Localize();
                cardCode = string.Empty;
                alipayUId = string.Empty;
                templateId = string.Empty;
                return false;
            }

            if (!CheckAlipayTouchDeviceInWhitelist())
            {
                msg = "设备未开通！".Localize();
                cardCode = string.Empty;
                alipayUId = string.Empty;
                templateId = string.Empty;
                return false;
            }

            cardCode = string.Empty;
            alipayUId = string.Empty;
            msg = string.Empty;

            _abcpService.Init();

            // Set around the blocking device call; the device call returns only when it finishes.
            _customerLoading = true;
            var repository = InstanceFactory.Current.GetInstance<IAlipayBPaasNfcMemberSettingRepository>();
            var setting = repository.Get();
            var ret = false;
            if (setting != null)
            {
                ret = _abcpService.StartNFCCustomer(setting.userId, setting.appId, setting.merId, setting.templateId, out alipayUId, out cardCode, out msg);
                templateId = setting.templateId;
            }
            else
            {
                templateId = string.Empty;
                msg = "未能获取到支付宝“碰一下会员登录/注册功能”配置".Localize();
            }
            _customerLoading = false;

            return ret;
        }

        public void StopNFCCustomer()
        {
            var msg = string.Empty;
            _abcpService.StopNFCCustomer(ref msg);
        }

        /// <summary>
        /// Same as the overload below without uploading the device log.
        /// </summary>
        public bool GetDeviceSN(out string sn, out string message)
        {
            return GetDeviceSN(false, out sn, out message);
        }

        public bool GetDeviceSN(bool uploadLog, out string sn, out string message)
        {
            sn = string.Empty;
            message = string.Empty;
            return _abcpService.GetDeviceSN(uploadLog, out sn, out message);
        }

        /// <summary>
        /// Shared by all device operations of this instance; each start or stop call goes through
        /// this one wrapper.
        /// </summary>
        PeltaLin.POSExternalDeviceServiceFramework.PayDevices.ABCPService _abcpService;
        bool _isPaying;
        bool _customerLoading;
        private string _applicationId = "YOUR_ALIPAY_APP_ID";
        private bool _useCustomerPay = false;
        /// <summary>
        /// Static: one paying state for the whole process, set by SetPaying and cleared by SetPaid
        /// or by a non-positive fast-pay amount.
        /// </summary>
        static bool isPaying = false;
        /// <summary>
        /// Static: set when GetScanCodeByTouch takes the member-card path and cleared by
        /// StopTouchPayAsync after choosing the member-card stop call.
        /// </summary>
        static bool useNFCCardPay = false;
    }
}
