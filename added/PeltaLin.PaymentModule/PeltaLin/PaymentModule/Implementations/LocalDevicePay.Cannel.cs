using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.POSExternalDeviceServiceFramework.PayDevices;

namespace PeltaLin.PaymentModule.Implementations
{
    /// <summary>
    /// Voiding an earlier device trade from its stored result (the ticket-charge screens undo a
    /// repayment or a balance charge paid by card this way). Held in no part: written from those
    /// callers. Unlike DoRefund, the request carries the original trade's references, and the order
    /// is the one the stored result names (no payment page is open).
    /// </summary>
    public partial class LocalDevicePay
    {
        public virtual bool Cannel(PayDeviceResult originalResult, ref string msg)
        {
            if (payDevice == null || payDevice.Enable != true)
            {
                msg = this.Localize("Key_当前设备或者支付接口不可用", "当前支付设备或者接口不可用，请检查！");
                return false;
            }

            var systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
            var request = new PayDeviceRequest
            {
                PosId = systemSettingRepository?.GetValue(SystemSettingKey.社区能效中心PAD设备ID, "") ?? "",
                OperId = systemSettingRepository?.GetValue(SystemSettingKey.社区能效中心员工, "") ?? "",
                Amount = this.PayAmount,
                Entry = PayDeviceEntryType.Manual,
                OldDate = originalResult?.TradingDate ?? "",
                OldRefNo = originalResult?.TradingRefNumber ?? "",
                OldTraceNo = originalResult?.CertificateNumber ?? "",
                BatchNumber = originalResult?.BatchNumber,
                AuthorizationNumber = originalResult?.AuthorizationNumber,
                PaymentMode = originalResult?.PaymentMode,
                QRCCode = "",
                TicketUId = originalResult?.OrderUId ?? "",
                TransactionType = TransactionType.Cancel,
                PayCode = ""
            };

            PayDeviceResult payResult;
            var flag = payDevice.CallDevice(request, out payResult);
            msg = payResult?.Message;
            PayStatus = flag ? PayStatus.Refunded : PayStatus.Error;
            return flag;
        }
    }
}
