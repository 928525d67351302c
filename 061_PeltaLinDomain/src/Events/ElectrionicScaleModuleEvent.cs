/*
 * Declares the scale event and its argument, which takes the scale maker type in its constructor
 * and then carries the weighing result, a success flag and an error message.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Scales.ElectronicScales;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.Domain.Events
{
    public class ElectrionicScaleModuleEvent : BaseEvent<ElectrionicScaleModuleArgs>
    {

    }

    public class ElectrionicScaleModuleArgs
    {

        public ElectrionicScaleModuleArgs(ScaleManageType type)
        {
            // The type is the only value set on construction; the result, flag and message start
            // as null, false and null.
            this.scaleManageType = type;
        }

        /// <summary>
        /// 电子秤厂商类型
        /// </summary>
        public ScaleManageType scaleManageType { get; set; }

        /// <summary>
        /// 电子秤返回结果
        /// </summary>
        public ElectronicScaleCallBackResult ScaleWeightResult { get; set; }



        /// <summary>
        /// 执行结果
        /// </summary>
        public bool IsSuccess { get; set; }

        /// <summary>
        /// 返回错误信息
        /// </summary>
        public string ExcuteMsg { get; set; }
    }
}
