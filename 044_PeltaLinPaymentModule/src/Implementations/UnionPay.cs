/*
 * Selects a card-payment device for bank card payments. Selection happens once, in the
 * constructor, which looks up registered pay devices in a fixed order and keeps the first enabled
 * one. HasDevice reports whether any device was found, and Premise raises no objection.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;

namespace PeltaLin.PaymentModule.Implementations
{
    public class UnionPay : LocalDevicePay, IPaymentCallable
    {
        public const string DeviceType = "UnionPay";
        /// <summary>
        /// Payment code 3 is passed to the base together with the localized display name and the
        /// fixed string id.
        /// </summary>
        public UnionPay() : base(3, LocalizeExtensions.Localize("Key_银联","PeltaLin.PaymentModule","银联卡"),"银联卡")
        {
            InitDevice();
        }

        private void InitDevice()
        {
            // The lookup order is Remote2 first, then UnionPay, then UnionPayYL3110, and the first
            // enabled device wins. The first two set PayStatus to Paying; the third leaves it
            // unchanged.
            POSExternalDeviceServiceFramework.PayDevices.IPayDevice device = ObjectsContainer.GetObject<POSExternalDeviceServiceFramework.PayDevices.IPayDevice>("PayDevice" + POSExternalDeviceServiceFramework.PayDevices.PayDeviceType.Remote2.ToString(), false);//先取POS端执行的设备
            
            if (device.Enable)//优先使用POS端的银联刷卡器
            {
                payDevice = device;
                PayStatus = PayStatus.Paying;
            }
            else
            {
                device = ObjectsContainer.GetObject<POSExternalDeviceServiceFramework.PayDevices.IPayDevice>("PayDevice" + POSExternalDeviceServiceFramework.PayDevices.PayDeviceType.UnionPay.ToString(), false);//如果本机配置了使用本机设备
               
                if (device.Enable)
                {
                    payDevice = device;
                    PayStatus = PayStatus.Paying;
                }
                else
                {
                    device = ObjectsContainer.GetObject<POSExternalDeviceServiceFramework.PayDevices.IPayDevice>("PayDevice" + POSExternalDeviceServiceFramework.PayDevices.PayDeviceType.UnionPayYL3110.ToString(), false);//如果本机配置了使用yl3110设备
                    if (device.Enable)
                    {
                        payDevice = device;
                    }
                    else
                    {
                        // No enabled device was found, so HasDevice returns false.
                        payDevice = null;
                    }
                }
            }

        }


        public bool HasDevice()
        {
            return payDevice != null;
        }

        /// <summary>
        /// Always true with an empty message.
        /// </summary>
        public override bool Premise(out string msg)
        {
            msg = string.Empty;
            return true;
        }
    }
}
