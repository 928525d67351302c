/*
 * Pays through a networked card terminal. The constructor reads the terminal IP, port and payment
 * mode from settings and the currency from the device config. Premise refuses to pay until all of
 * these are present, and CreateRequest copies them into each device request.
 */
using System;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Objects;
using PeltaLin.POSExternalDeviceServiceFramework.PayDevices;
using PeltaLin.POSExternalDeviceServiceFramework.PayDevices.UnionPayDevices;
using PeltaLin.Infrastructure;

namespace PeltaLin.PaymentModule.Implementations
{
    /// <summary>
    /// 杭州联迪A8S设备刷卡支付。
    /// </summary>
    class LANDIAxPOSA8SPosPayment : LocalDevicePay
    {
        /// <summary>
        /// Upper-cased payment mode from the device config. It stays null when no device object
        /// exists, which makes Premise fail.
        /// </summary>
        string _paymentMode;
        //银联
        LANDIAxPOSA8SDevice _currentPayDevice;
        POSDeviceConfig _config;
        private string _currency;

        public LANDIAxPOSA8SPosPayment(PayDeviceType deviceType, POSDeviceConfig posDeviceConfig)
            : base(deviceType, posDeviceConfig.payMethodCode, posDeviceConfig.clientShowName, posDeviceConfig.payMethod )
        {
            // payDevice comes from the base class. If it is not this terminal type the field is
            // null, InitDevice does nothing, and Premise reports an unknown device.
            this._currentPayDevice = payDevice as LANDIAxPOSA8SDevice;
            this._config = posDeviceConfig;
            // A missing config or pay config leaves the currency null, which Premise rejects.
            this._currency = this._config?.GetPayConfig()?.currency;
            this.InitDevice(posDeviceConfig);
        }

        public override bool Premise(out string msg)
        {
            if (this._currentPayDevice == null)
            {
                msg = "未知设备！".Localize();
                return false;
            }
            if (string.IsNullOrWhiteSpace(this._currentPayDevice.DeviceIP))
            {
                msg = "未设置设备ip，请检查！".Localize();
                return false;
            }
            if (string.IsNullOrEmpty(this._currency))
            {
                msg = "未设置设备所使用的货币，请检查！".Localize();
                return false;
            }
            if (string.IsNullOrEmpty(this._paymentMode))
            {
                msg = "未设置设备的支付模式，请检查！".Localize();
                return false;
            }
            return base.Premise(out msg);
        }

        /// <summary>
        /// 从仓储读取相应设置对设备进行必要初始化。
        /// </summary>
        private void InitDevice(POSDeviceConfig posDeviceConfig)
        {
            if (this._currentPayDevice != null)
            {
                var repository = ObjectsContainer.GetObject<ISystemSettingRepository>();
                //读取pos端IP地址
                this._currentPayDevice.DeviceIP = repository.GetValue(SystemSettingKey.POSA8SLocalIp, "") ?? string.Empty;
                int port = 0;
                // A missing or non-numeric port sets Port to null rather than 0.
                if( int.TryParse( repository.GetValue(SystemSettingKey.POSA8SLocalPort, "") ?? string.Empty,out port))
                {
                    this._currentPayDevice.Port = port;
                }
                else
                {
                    this._currentPayDevice.Port = null;
                }

                //读取设备的支付模式
                _paymentMode = posDeviceConfig?.GetPayMode()?.ToUpper() ?? string.Empty;
            }
        }

        protected override PayDeviceRequest CreateRequest(TransactionType transactionType)
        {
            var request = base.CreateRequest(transactionType);
            // Sends the configured payment code and currency with every transaction type.
            request.PayCode = paymentCode.ToString();
            request.Currency = this._currency;
            // Each known mode string maps to a fixed terminal code. Any other mode leaves
            // PaymentMode as the base request set it.
            if (this._paymentMode == "POS_SCAN_CLIENT")
            {
                request.PaymentMode = "100300001";
            }
            else if (this._paymentMode == "CLIENT_SCAN_POS")
            {
                request.PaymentMode = "100300002";
            }
            else if (this._paymentMode == "CARD")
            {
                request.PaymentMode = "100100001";
            }
            else if (this._paymentMode == "OCTOPUS")
            {
                request.PaymentMode = "900200004";
            }
            return request;
        }

    }
}
