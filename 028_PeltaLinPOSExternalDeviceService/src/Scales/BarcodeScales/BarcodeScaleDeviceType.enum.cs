/*
 * Lists barcode scale models and declares the operations a barcode scale driver exposes. Most
 * models carry an EnumDescription whose first argument is the display text and whose second is a
 * manufacturer number, so models can be grouped by brand. The model's own value is separate from
 * that manufacturer number.
 */
using PeltaLin.Infrastructure.Attributes;

namespace PeltaLin.POSExternalDeviceServiceFramework.Scales.BarcodeScales
{
    public enum BarcodeScaleDeviceType
    {
        /// <summary>
        /// The second argument here is the literal 1, which equals Aclas in the manufacturer enum,
        /// while the later entries cast a manufacturer member.
        /// </summary>
        [EnumDescription("LS/LH/LP系列", 1)]
        LS_LH_LP系列 = 1001,

        /// <summary>
        /// Every MTScale model uses manufacturer value 2 in its description, while the models' own
        /// values run from 3001 to 3016.
        /// </summary>
        [EnumDescription("BCOM_T2", (int)BarcodeScaleDeviceManufacturers.MTScale)]
        MTScale_BCOM_T2 = 3001,
        [EnumDescription("bplus_T2", (int)BarcodeScaleDeviceManufacturers.MTScale)]
        MTScale_bplus_T2 = 3002,
        [EnumDescription("bplus_H2", (int)BarcodeScaleDeviceManufacturers.MTScale)]
        MTScale_bplus_H2 = 3003,
        [EnumDescription("BPRO_C2", (int)BarcodeScaleDeviceManufacturers.MTScale)]
        MTScale_BPRO_C2 = 3004,
        [EnumDescription("BPRO_T2", (int)BarcodeScaleDeviceManufacturers.MTScale)]
        MTScale_BPRO_T2 = 3005,
        [EnumDescription("BPRO_U2/R2", (int)BarcodeScaleDeviceManufacturers.MTScale)]
        MTScale_BPRO_U2_R2 = 3006,
        [EnumDescription("BPRO_U3_25", (int)BarcodeScaleDeviceManufacturers.MTScale)]
        MTScale_BPRO_U3_25 = 3007,
        [EnumDescription("BPRO_U3_50", (int)BarcodeScaleDeviceManufacturers.MTScale)]
        MTScale_BPRO_U3_50 = 3008,
        [EnumDescription("BPRO_U3_100", (int)BarcodeScaleDeviceManufacturers.MTScale)]
        MTScale_BPRO_U3_100 = 3009,
        [EnumDescription("RLOO_56", (int)BarcodeScaleDeviceManufacturers.MTScale)]
        MTScale_RLOO_56 = 3010,
        [EnumDescription("RLOO_154", (int)BarcodeScaleDeviceManufacturers.MTScale)]
        MTScale_RLOO_154 = 3011,

        [EnumDescription("Bmobile", (int)BarcodeScaleDeviceManufacturers.MTScale)]
        MTScale_Bmobile = 3012,
        [EnumDescription("Btwin", (int)BarcodeScaleDeviceManufacturers.MTScale)]
        MTScale_Btwin = 3013,
        [EnumDescription("bTwin_h2", (int)BarcodeScaleDeviceManufacturers.MTScale)]
        MTScale_bTwin_h2 = 3014,
        [EnumDescription("I15", (int)BarcodeScaleDeviceManufacturers.MTScale)]
        MTScale_I15 = 3015,
        [EnumDescription("Bdriver", (int)BarcodeScaleDeviceManufacturers.MTScale)]
        MTScale_Bdriver = 3016,

        [EnumDescription("容大标签秤", (int)BarcodeScaleDeviceManufacturers.RongTa)]
        RongTaBarcodeScale = 4001,

        [EnumDescription("大华条码秤", (int)BarcodeScaleDeviceManufacturers.DaHua)]
        DaHuaBarcodeScale = 5001,

        [EnumDescription("L1", (int)BarcodeScaleDeviceManufacturers.OnePlusOne)]
        OnePlusOneL1 = 6001,

        [EnumDescription("LB150A", (int)BarcodeScaleDeviceManufacturers.MUABLS)]
        LB150A = 7001,

        /// <summary>
        /// FBd is the TaiHang entry; its description, not its member name, carries the display
        /// text.
        /// </summary>
        [EnumDescription("太航条码秤", (int)BarcodeScaleDeviceManufacturers.TaiHang)]
        FBd = 8001,

        [EnumDescription("SM80/SM100/SM110", (int)BarcodeScaleDeviceManufacturers.SiGang)]
        SiGsm110 = 9001,
        [EnumDescription("SM110N", (int)BarcodeScaleDeviceManufacturers.SiGang)]
        SiGsm110n = 9002,
        [EnumDescription("SM120", (int)BarcodeScaleDeviceManufacturers.SiGang)]
        SiGsm120 = 9003, 

        // Members the scale tool (071) names.
        UNKNOWN = 36000,
        /// <summary>
        /// These two members have no EnumDescription attribute, unlike the models above them.
        /// </summary>
        CqsMaidalA02S_01 = 36001,
        CqsMaidalA02S_02 = 36002,
    }


    /// <summary>
    /// Driver contract for a barcode scale: sending PLU product records to a configured device,
    /// clearing PLUs at an IP address and port, and sending hotkey layouts.
    /// </summary>
    public interface IBarcodeScaleDevice
    {
        /// <summary>
        /// Returns success as a bool and explains failure through msg.
        /// </summary>
        bool DownloadPLU(ScaleDeviceSetting device, System.Collections.Generic.IEnumerable<ProductForBarcodeScaleDto> products, out string msg, bool clearOld = false);

        /// <summary>
        /// Unlike the download calls, this takes a raw IP and port instead of a device setting, and
        /// returns no message.
        /// </summary>
        bool ClearPLU(string ip, int port);

        /// <summary>
        /// Takes the device setting and a separate hotkey setting alongside the hotkey items, and
        /// reports failure through msg.
        /// </summary>
        bool DownloadHotkey(ScaleDeviceSetting device, ScaleDeviceHotkeySetting hotKeySetting, System.Collections.Generic.IEnumerable<HotkeyItem> hotkeys, out string msg);

    }
}
