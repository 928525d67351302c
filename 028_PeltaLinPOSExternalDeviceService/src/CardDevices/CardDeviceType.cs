using System;

namespace PeltaLin.POSExternalDeviceServiceFramework.CardDevices
{
    /// <summary>
    /// 设备类型。
    /// </summary>
    [Serializable]
    public enum CardDeviceType
    {
        /// <summary>
        /// 模拟键盘
        /// </summary>
        ModWinsCard = 1,

        /// <summary>
        /// MCI-H20会员卡读卡器
        /// </summary>
        MHAHCard_RF = 2,

        /// <summary>
        /// 明泰RF读卡器
        /// </summary>
        MTCard_RF = 3,

        /// <summary>URDN  
        /// 
        /// </summary>
        MHAHCard_URDN = 4,

        /// <summary>
        /// Stored settings hold these numbers, so existing values must keep their numbers.
        /// </summary>
        MHAHCard_RD_DP = 5,

        MHAHCard_SRD_Q3 = 6,

        /// <summary>
        /// Listed separately from ModWinsCard, which is also described as simulating a keyboard.
        /// </summary>
        SimulateKeyboard = 7,
        MTCard_IC = 8,




        /// <summary>
        /// 威士顿32
        /// </summary>
        [Obsolete]
        MWRF_32CardDevice = 92,

        /// <summary>
        /// 明泰RF读卡器
        /// </summary>
        [Obsolete]
        MTRF_URF_R300CardDevice = 93,

        /// <summary>
        /// 威士顿IC
        /// </summary>
        [Obsolete]
        MWIC_32CardDevice = 94,

        /// <summary>
        /// 威士顿KRD EB读卡器 
        /// </summary>
        [Obsolete]
        MWCard_KRD_EB = 95,

        /// <summary>
        /// 威士顿SRD U100/プログラマブルカードリーダ
        /// </summary>
        [Obsolete]
        MWCard_SRD_U100 = 96,

        /// <summary>
        /// 威士顿32 -明泰IC
        /// </summary>
        [Obsolete]
        MWIC_32CardMTDevice = 98,

        // Members the card number command (061 ReadNumberCommand) and the write card module (042)
        // name: the reader models of the device setting (CardDeviceSetting.DeviceType).
        None = 0,
        MWIC32 = 27101,
        MWIC64 = 27102,
        MWICSmalllau = 27103,
        MWIC32MT = 27104,
        MWRF64 = 27105,
        MWRF32 = 27106,
        DCT6_IC = 27107,
        _14443A_SmallLau = 27108,
        _14443A_Normal = 27109,
        SmallLauCard = 27110,
        MTSmallLauCard = 27111,
        RFSmallLauCard = 27112,
        RFNormalCard = 27113,
        ZiXiQRCode = 27114,
        SM = 27115,
    }

}
