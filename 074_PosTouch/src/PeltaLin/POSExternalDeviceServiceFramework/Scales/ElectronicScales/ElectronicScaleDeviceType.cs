/*
 * Serializable electronic scale device kinds with explicit values 1, 2, 4, 5 and 8 through 14.
 * Because of the gaps, a cast such as (ElectronicScaleDeviceType)3 gives an unnamed value that
 * Enum.IsDefined rejects. The default value 0 also names no member.
 */
using System;

namespace PeltaLin.POSExternalDeviceServiceFramework.Scales.ElectronicScales
{
    [Serializable]
    public enum ElectronicScaleDeviceType
    {
        /// <summary>大华电子秤</summary>
        DaHuaElectronicScaleDevice = 1,
        /// <summary>宇光</summary>
        AclasPS1ElectronicScaleDevice = 2,
        /// <summary>宇光OS2系列</summary>
        AclasOS2ElectronicScaleDevice = 4,
        /// <summary>梅特勒</summary>
        MTElectronicScaleDevice = 5,
        /// <summary>中科迎泰/柯赛</summary>
        ZhongKeYingTaiACSS343 = 8,
        /// <summary>容达</summary>
        RongTaElectronicScaleDevice = 9,
        /// <summary>itotal/taiwan scale</summary>
        TScaleL_YSeriesElectronicScaleDevice = 10,
        /// <summary>台航/OCS-L线</summary>
        TaiHangACSLPOSElectronicScaleDevice = 11,
        /// <summary>（深圳一加一科技有限公司）</summary>
        OnePlusOneElectronicScaleDevice = 12,
        /// <summary>大华磅</summary>
        DaHuaPoundElectronicScaleDevice = 13,
        /// <summary>泽侨</summary>
        ZoneRichElectronicScaleDevice = 14
    }
}
