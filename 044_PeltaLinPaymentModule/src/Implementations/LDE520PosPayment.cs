/*
 * Binds the inherited local-device payment flow to the LD_E520POS device with payment code -1141
 * and a localized name, adding nothing beyond this constructor.
 */
using PeltaLin.POSExternalDeviceServiceFramework.PayDevices;
using PeltaLin.Domain.Services;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Helpers;
using PeltaLin.POSExternalDeviceServiceFramework;

namespace PeltaLin.PaymentModule.Implementations
{
    public class LDE520PosPayment : LocalDevicePay
    {
        public LDE520PosPayment() : base(PayDeviceType.LD_E520POS, -1141, LocalizeExtensions.Localize("三方支付", "PeltaLin.PaymentModule"), "三方支付")
        {
        }
    }
}
