/*
 * Declares the scale-change event and its argument, which holds one scale callback result and
 * exposes its fields as read-only shortcuts. Each shortcut reads through the null-conditional
 * operator, so a missing result gives a neutral value instead of throwing.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Scales.ElectronicScales;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.Domain.Events
{
    /// <summary>
    /// 电子称事件，主要解决电子称在使用过程中，重量传输时弹多次错误提示问题，电子秤切换时清楚未自动清楚数据
    /// </summary>
    public class ElectrionicScaleModuleChangeEvent : BaseEvent<ElectrionicScaleModuleChangeArgs>
    {
    }

    public class ElectrionicScaleModuleChangeArgs
    {
        /// <summary>
        /// 电子秤硬件返回结果集合
        /// </summary>
        public ElectronicScaleCallBackResult ElectronicScaleResult { set; get; }

        /// <summary>
        /// 重量
        /// </summary>
        public decimal Weight
        {
            get
            {
                // With no result the weight reads as 0, so a listener needs IsSuccess to tell an
                // unset result from a real zero reading.
                return ElectronicScaleResult?.Weight ?? 0;
            }
        }

        /// <summary>
        /// 净重
        /// </summary>
        public decimal NetWeight
        {
            get
            {
                return ElectronicScaleResult?.NetWeight ?? 0;
            }
        }

        /// <summary>
        /// 是否是净重
        /// </summary>
        public bool IsNetWeight
        {
            get
            {
                return ElectronicScaleResult?.IsNetWeight ?? false;
            }
        }

        /// <summary>
        /// 是否稳定
        /// </summary>
        public bool IsStable
        {
            get
            {
                return ElectronicScaleResult?.IsStable ?? false;
            }
        }

        public bool IsSuccess
        {
            get
            {
                return ElectronicScaleResult?.IsSuccess ?? false;
            }
        }

        public string Message
        {
            get
            {
                // Message falls back to an empty string, both when the result is missing and when
                // its own Message is null.
                return ElectronicScaleResult?.Message ?? "";
            }
        }
    }
}
