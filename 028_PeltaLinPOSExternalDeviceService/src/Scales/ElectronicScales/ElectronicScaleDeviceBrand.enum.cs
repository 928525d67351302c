/*
 * Lists electronic scale brands, each with a display name in EnumDescription and values from 1 to
 * 20. Model descriptions in ElectronicScaleDeviceType cast these values as their second argument,
 * which places each model under a brand.
 */
using PeltaLin.Infrastructure.Attributes;

namespace PeltaLin.POSExternalDeviceServiceFramework.Scales.ElectronicScales
{
    public enum ElectronicScaleDeviceBrand
    {
        /// <summary>
        /// Other is 1, the same number each device type uses as the literal second argument of its
        /// first description.
        /// </summary>
        [EnumDescription("无")]
        Other = 1,

        /// <summary>
        /// EvreNia is also referenced by QiHuaElectronicScaleDevice's YB series entry.
        /// </summary>
        [EnumDescription("welsatra")]
        EvreNia = 2,

        [EnumDescription("大华")]
        DaHua = 3,

        [EnumDescription("顶尖")]
        Aclas = 4,

        [EnumDescription("托利多")]
        MTScale = 5,

        [EnumDescription("中科英泰")]
        ZhongKeYingTai = 6,

        [EnumDescription("智崎/中崎")]
        ZoneRich = 7,

        [EnumDescription("太航")]
        TaiHang = 8,

        [EnumDescription("台衡")]
        TaiHeng = 9,

        [EnumDescription("容大")]
        RongTa = 10,

        [EnumDescription("壹佳一")]
        OnePlusOne = 11,

        [EnumDescription("海信")]
        HaiXin = 12,

        [EnumDescription("巨隆")]
        JuLong = 13,

        [EnumDescription("有安")]
        UANTeck = 14,

        [EnumDescription("建宇")]
        JianYu = 15,

        [EnumDescription("寺冈")]
        SiGang = 16,

        [EnumDescription("七华")]
        QiHua = 17,

        [EnumDescription("奥豪斯")]
        AoHaoSi = 18,

        /// <summary>
        /// 山上 is a Chinese identifier used as is; no device type description casts this brand.
        /// </summary>
        [EnumDescription("山上")]
        山上 = 19,

        /// <summary>
        /// The device type named DefaultCommon (22) uses the literal 1, not this brand value of 20.
        /// </summary>
        [EnumDescription("通用")]
        DefaultCommon = 20,
    }
}
