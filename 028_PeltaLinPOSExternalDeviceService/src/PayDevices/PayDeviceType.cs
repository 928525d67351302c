namespace PeltaLin.POSExternalDeviceServiceFramework.PayDevices
{
    /// <summary>
    /// 银行签购设备类型。
    /// </summary>
    public enum PayDeviceType
    {
        /// <summary>
        /// 国民支付常规集成。
        /// </summary>
        GMC = 0,

        /// <summary>
        /// 国民支付常规集成-无纸化模式。
        /// </summary>
        GMC_K = 4,

        /// <summary>
        /// 国民支付指纹集成。
        /// </summary>
        GMC_TK = 1,


        /// <summary>
        /// Numbers do not follow declaration order; stored settings rely on each value, so keep
        /// them.
        /// </summary>
        JLK = 2,

        JLK_JF = 3,

        #region ICBC
        /// <summary>
        /// Placed under the ICBC region but named GMC.
        /// </summary>
        GMC_ABCSoftPos = 5,
        CBCPOS = 8, 

        #endregion

        #region MIS集成

        /// <summary>
        /// 国民支付MIS集成。
        /// </summary>
        GMC_MISPOS = 9,
        #endregion


        /// <summary>
        /// 拉卡拉
        /// </summary>
        LKLPay =6,

        /// <summary>
        /// 通联支付
        /// </summary>
        AllinPay = 7,
        JLPay = 10,
        JLPayYL = 11,

        //东软
        LD_E520POS = 12,

        //东软优惠券（返回结果集）
        LD_E520Coupon = 13,
        IOOPOSDevice = 14,
        YingRongDevice = 15,

        // Device types the payment module's methods name (PaymentServices, LocalDevicePay ...).
        OK_CASHIER = 16,
        JiaLiScanCodePay = 17,
        JiaLiUnionCodePay = 18,
        ITEk838PayDevice = 19,
        LandiAxposA8S = 20,
        LandiSiSiDaSwipeCardPay = 21,
        LiZeKeJiCampusCardPay = 22,
        LianDiA8POS = 23,
        Remote2 = 24,
        ScanCode = 25,
        UnionPay = 26,
        UnionPayIndustryIntegralClub = 27,
        UnionPayIndustryMemberCard = 28,
        UnionPayYL3110 = 29,
        UnionpayPOSTotalFrecardPOS_Card = 30,
        YiLianPay = 31,

        // Names the bank terminal router (033 UnionPay/CallGmc) uses: the same devices under its
        // names, and the devices only it routes.
        GMCTK = GMC_TK,
        ABCSoftPos = GMC_ABCSoftPos,
        MisPos = GMC_MISPOS,
        LD_E520 = LD_E520POS,
        LklPay = LKLPay,
        CCBPos = 27101,
        YFCCBPos = 27102,
        JLPayFore = 27103,
        LD_A8 = 27104,


    }
}
