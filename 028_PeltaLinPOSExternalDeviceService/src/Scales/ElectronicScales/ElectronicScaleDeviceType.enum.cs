/*
 * Enumerates electronic scale models. Each model from 1 to 21 carries a first EnumDescription with
 * the literal group 1. It also carries one or more descriptions whose second argument is a brand
 * value from ElectronicScaleDeviceBrand, so it appears under that brand. Some models appear
 * several times, under different names or brands: AclasOS2 is listed twice under Aclas, and QiHua
 * under both EvreNia and QiHua. NoConfigure (-1) and UnKown (0) sit between the branded models and
 * the later entries and carry no description. Every value is set by hand, so order in the file
 * does not decide numbering.
 */
using PeltaLin.Infrastructure.Attributes;
using System;

namespace PeltaLin.POSExternalDeviceServiceFramework.Scales.ElectronicScales
{
    /// <summary>
    /// 电子秤设备类型
    /// </summary>
    [Serializable()]
    public enum ElectronicScaleDeviceType
    {
        /// <summary>
        /// 大华 型号 ACS-15 ACS-30
        /// </summary>
        [EnumDescription("大华 型号 ACS-15 ACS-30", 1)]
        [EnumDescription("ACS系列", (int)ElectronicScaleDeviceBrand.DaHua)]
        DaHuaElectronicScaleDevice = 1,
         /// <summary>
        /// 顶尖 型号 PS1
        /// </summary>
        [EnumDescription("顶尖 型号 PS1", 1)]
        [EnumDescription("PS1X系列", (int)ElectronicScaleDeviceBrand.Aclas)]
        AclasPS1ElectronicScaleDevice = 2,
        /// <summary>
        /// 太航 通讯秤 
        /// </summary>
        [EnumDescription("太航 通讯秤", 1)]
        [EnumDescription("太航通讯秤", (int)ElectronicScaleDeviceBrand.TaiHang)]
        TaiHangElectronicScaleDevice = 3,
        /// <summary>
        /// 顶尖 型号 OS2 OS2x 
        /// </summary>
        [EnumDescription("顶尖 型号 OS2 OS2x", 1)]
        [EnumDescription("OS2系列", (int)ElectronicScaleDeviceBrand.Aclas)]
        [EnumDescription("PBX", (int)ElectronicScaleDeviceBrand.Aclas)]
        AclasOS2ElectronicScaleDevice = 4,
        /// <summary>
        /// 托利多 通讯秤 
        /// </summary>
        [EnumDescription("托利多 通讯秤", 1)]
        [EnumDescription("iSmart", (int)ElectronicScaleDeviceBrand.MTScale)]
        [EnumDescription("FreshWay", (int)ElectronicScaleDeviceBrand.MTScale)]
        MTElectronicScaleDevice = 5,
        /// <summary>
        /// 台衡 型号 电子台秤TCS18
        /// </summary>
        [EnumDescription("台衡 型号 电子台秤TCS18", 1)]
        [EnumDescription("TCS18", (int)ElectronicScaleDeviceBrand.TaiHeng)]
        TaiHangTCS18ElectronicScaleDevice = 6,
        /// <summary>
        /// 建宇 通讯秤
        /// </summary>
        [EnumDescription("建宇 通讯秤", 1)]
        [EnumDescription("TCS-1530", (int)ElectronicScaleDeviceBrand.JianYu)]
        JianYuElectronicScaleDevice = 7,
        /// <summary>
        /// 中科英泰 型号 ACS-343
        /// </summary>
        [EnumDescription("中科英泰 型号 ACS-343", 1)]
        [EnumDescription("S343", (int)ElectronicScaleDeviceBrand.ZhongKeYingTai)]
        ZhongKeYingTaiACSS343 = 8,
        /// <summary>
        /// 容大 型号 AURORA S1
        /// </summary>
        [EnumDescription("容大 型号 AURORA S1", 1)]
        [EnumDescription("AURORA S1", (int)ElectronicScaleDeviceBrand.RongTa)]
        RongTaElectronicScaleDevice = 9,
        /// <summary>
        /// 台衡 型号 L系列 P系列
        /// </summary>
        [EnumDescription("台衡 型号 L系列 P系列", 1)]
        [EnumDescription("L系列", (int)ElectronicScaleDeviceBrand.TaiHeng)]
        [EnumDescription("P系列", (int)ElectronicScaleDeviceBrand.TaiHeng)]
        TScaleL_YSeriesElectronicScaleDevice = 10,
        /// <summary>
        /// 太航 型号 ACS-L-POS
        /// </summary>
        [EnumDescription("太航 型号 ACS-L-POS", 1)]
        [EnumDescription("ACS-L-POS", (int)ElectronicScaleDeviceBrand.TaiHang)]
        TaiHangACSLPOSElectronicScaleDevice = 11,
        /// <summary>
        /// 壹佳一 型号 pc一体秤C-P1
        /// </summary>
        [EnumDescription("壹佳一 型号 pc一体秤C-P1", 1)]
        [EnumDescription("C-P1", (int)ElectronicScaleDeviceBrand.OnePlusOne)]
        [EnumDescription("C-S1", (int)ElectronicScaleDeviceBrand.OnePlusOne)]
        [EnumDescription("C-K1", (int)ElectronicScaleDeviceBrand.OnePlusOne)]
        [EnumDescription("C-L8", (int)ElectronicScaleDeviceBrand.OnePlusOne)]
        OnePlusOneElectronicScaleDevice = 12,
        /// <summary>
        /// 大华地磅秤 型号 NVK-T01W 
        /// </summary>
        [EnumDescription("大华地磅秤 型号 NVK-T01W", 1)]
        [EnumDescription("NVK-T01W地磅秤", (int)ElectronicScaleDeviceBrand.DaHua)]
        DaHuaPoundElectronicScaleDevice = 13,
        /// <summary>
        /// 智崎 SMART系列
        /// </summary>
        [EnumDescription("SMART系列", 1)]
        [EnumDescription("SMART系列", (int)ElectronicScaleDeviceBrand.ZoneRich)]
        ZoneRichElectronicScaleDevice = 14,
        /// <summary>
        /// 有安 商米称重
        /// </summary>
        [EnumDescription("有安PC秤", 1)]
        [EnumDescription("商米称重", (int)ElectronicScaleDeviceBrand.UANTeck)]
        UANTeckElectronicScaleDevice = 15,
        /// <summary>
        /// 寺冈 RM-5800
        /// </summary>
        [EnumDescription("寺冈 通讯秤", 1)]
        [EnumDescription("RM-5800", (int)ElectronicScaleDeviceBrand.SiGang)]
        DIGIElectronicScaleDevice = 16,
        /// <summary>
        /// 大华地磅秤 型号 TCS-100AB 
        /// </summary>
        [EnumDescription("大华地磅秤 型号 TCS-100AB", 1)]
        [EnumDescription("TCS系列地磅秤", (int)ElectronicScaleDeviceBrand.DaHua)]
        DaHuaPoundTCSElectronicScaleDevice = 17,
        /// <summary>
        /// 海信 HT616R/HT618E 一体秤
        /// </summary>
        [EnumDescription("海信一体秤", 1)]
        [EnumDescription("HT616R/HT618E", (int)ElectronicScaleDeviceBrand.HaiXin)]
        HaiXinElectronicScaleDevice = 18,
        /// <summary>
        /// 映拓 一体秤
        /// </summary>
        [EnumDescription("映拓一体秤", 1)]
        [EnumDescription("映拓秤协议", (int)ElectronicScaleDeviceBrand.JuLong)]
        JuLongElectronicScaleDevice = 19,
        /// <summary>
        /// 七华 一体秤
        /// </summary>
        [EnumDescription("七华一体秤", 1)]
        [EnumDescription("YB系列", (int)ElectronicScaleDeviceBrand.EvreNia)]
        [EnumDescription("QH系列", (int)ElectronicScaleDeviceBrand.QiHua)]
        QiHuaElectronicScaleDevice = 20,
        /// <summary>
        /// 奥豪斯  R2000
        /// </summary>
        [EnumDescription("奥豪斯 通讯秤R2000", 1)]
        [EnumDescription("R2000", (int)ElectronicScaleDeviceBrand.AoHaoSi)]
        AoHaoSiElectronicScaleDevice = 21,
            /// <summary>
        /// 未配置（不创建设备）
        /// </summary>
        NoConfigure = -1,
        /// <summary>
        /// 未知型号
        /// </summary>
        UnKown = 0,
        /// <summary>
        /// From here on each entry has only the group-1 description, so none of them is listed
        /// under a brand.
        /// </summary>
        [EnumDescription("通用协议", 1)]
        DefaultCommon = 22,
        [EnumDescription("WXC", 1)]
        WXC = 23,
        /// <summary>
        /// DomesticScale continues the hand-assigned sequence at 24; values stay contiguous from 22
        /// to 50.
        /// </summary>
        [EnumDescription("国产秤", 1)]
        DomesticScale = 24,
        [EnumDescription("XinWayB", 1)]
        XinWayB = 25,
        [EnumDescription("耀华", 1)]
        YaoHua = 26,
        [EnumDescription("FujiA", 1)]
        FujiA = 27,
        [EnumDescription("K344", 1)]
        K344 = 28,
        [EnumDescription("MT30P", 1)]
        MT30P = 29,
        [EnumDescription("英科", 1)]
        YinKe = 30,
        [EnumDescription("YiLi", 1)]
        YiLi = 31,
        [EnumDescription("AB", 1)]
        AB = 32,
        /// <summary>
        /// The member name uses Serial where the description ends in 串口; XK3190_BSerial and
        /// SJBDZ_SMScaleSerial follow the same pattern.
        /// </summary>
        [EnumDescription("CP串口", 1)]
        CP_Serial = 33,
        [EnumDescription("YDH", 1)]
        YDH = 34,
        [EnumDescription("HJA8_8", 1)]
        HJA8_8 = 35,
        /// <summary>
        /// TCP舜坛 puts Chinese characters in the member name itself, so any code storing the name as
        /// text, for example through Enum.ToString, depends on that exact spelling.
        /// </summary>
        [EnumDescription("TCP舜坛", 1)]
        TCP舜坛 = 36,
        /// <summary>
        /// The member name XKXM2080_ASomeFunction differs from its description XKXM2080_A, so
        /// reading the name and reading the description give different strings.
        /// </summary>
        [EnumDescription("XKXM2080_A", 1)]
        XKXM2080_ASomeFunction = 37,
        [EnumDescription("SJBDZ_SMScale串口", 1)]
        SJBDZ_SMScaleSerial = 38,
        [EnumDescription("SJBDZ_ESAJCALL", 1)]
        SJBDZ_ESAJCALL = 39,
        /// <summary>
        /// The member name adds a Scale suffix that its description YiHengXiangYao lacks.
        /// </summary>
        [EnumDescription("YiHengXiangYao", 1)]
        YiHengXiangYaoScale = 40,
        [EnumDescription("YC1800ACS", 1)]
        YC1800ACS = 41,
        [EnumDescription("ELACALLSCAPERSERIAL4", 1)]
        ELACALLSCAPERSERIAL4 = 42,
        [EnumDescription("XK3190_B串口", 1)]
        XK3190_BSerial = 43,
        /// <summary>
        /// Like 精准电子秤 below, this member uses its description text unchanged as its identifier.
        /// </summary>
        [EnumDescription("物茗台SDK", 1)]
        物茗台SDK = 44,
        [EnumDescription("精准电子秤", 1)]
        精准电子秤 = 45,
        [EnumDescription("MT_XJ", 1)]
        MT_XJ = 46,
        [EnumDescription("MT_XK300", 1)]
        MT_XK300 = 47,
        /// <summary>
        /// MTINLINESCALE and the two MT entries above have only the group-1 description, so none of
        /// them is listed under the MTScale brand.
        /// </summary>
        [EnumDescription("MTINLINESCALE", 1)]
        MTINLINESCALE = 48,
        [EnumDescription("HHXJ_WEDGE_MAT", 1)]
        HHXJ_WEDGE_MAT = 49,
        /// <summary>
        /// HHXJ_DD holds the highest value, 50. A new model needs an unused number, and if it
        /// should appear under a brand it needs an extra description with that brand's value.
        /// </summary>
        [EnumDescription("HHXJ_DD", 1)]
        HHXJ_DD = 50,
    }
}
