using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Identifiers for windows that callers can reference by number.
    /// </summary>
    public enum WindowIds 
    {
        /// <summary>
        /// The explicit 0 makes this the enum's default value, so an uninitialized WindowIds field
        /// reads as SpecialAuthority.
        /// </summary>
        SpecialAuthority = 0
    }

    /// <summary>
    /// Identifiers for features that are limited by version. Each member is referenced by its
    /// numeric value.
    /// </summary>
    public enum VersionLimitCode
    {
        /// <summary>
        /// 扫描点餐
        /// </summary>
        ScanCodeOrder = 0,

        /// <summary>
        /// 扫码下单只能下单点单
        /// </summary>
        limit_client_scan_code_order = 1,

        /// <summary>
        /// 多种付款方式并存
        /// </summary>
        limit_client_multi_payment = 2
    } 

    /// <summary>
    /// Keys for every store and terminal setting. Members carry explicit numbers and the enum is
    /// [Serializable], so a key's identity is its integer. Never renumber, reorder or reuse a
    /// value; append new keys after the highest value, 644. Keys that are marked as no longer used
    /// must keep their numbers so that the gaps stay filled. Member names are also used as string
    /// ids by the string overloads, so renaming a member changes that id.
    /// </summary>
    [Serializable]
    public enum SystemSettingKey
    {
        #region 硬件设置

        /// <summary>
        /// This key holds 0, the enum default, so an unset SystemSettingKey variable silently
        /// refers to IsRF rather than to "no key".
        /// </summary>
        IsRF = 0,
        /// <summary>
        /// Hardware region keys 0 to 11 cover the customer display, drive printing and ticket
        /// printing.
        /// </summary>
        IsCusDisplay = 1,
        CusDisplaySerialPort = 2,
        CusDisplayBaudRate = 3,
        /// <summary>
        /// The drive printing keys (4 to 6 here) and the ticket print count and spec keys (7 to 9)
        /// are related settings that are spread across adjacent numbers.
        /// </summary>
        IsDrivePrint = 4,
        DriveType = 5,
        DriveTemplate = 6,
        TicketPrintNum = 7,
        DisTicketPrintNum = 8,
        TicketPrintSpec = 9,
        IsPressureTable = 10,
        /// <summary>
        /// This is the last hardware key. The software-function region continues at 12 without a
        /// gap.
        /// </summary>
        TicketPrinterIP = 11,

        #endregion 硬件设置

        #region 软件功能设置

        /// <summary>
        /// The software-function region runs from 12 to 71.
        /// </summary>
        IsChildStore = 12,
        IsMerger = 13,
        IsShowRestaurantSearch = 14,
        IsTicketPrinterForCashier = 15,
        Industry = 16,
        ArrangementRowCount = 17,
        ArrangementPageSize = 18,
        IsPromptGuider = 19,
        IsPromptGuiderForItem = 20,
        TotalAmountOffsetValue = 21,
        QuickAddNoneBarcode = 22,
        /// <summary>
        /// The value is stored as a string through GetValue and Set, so callers parse a time period
        /// from the text themselves.
        /// </summary>
        BrokenNetworkPeriodTime = 23,
        ServingTimeout = 24,
        /// <summary>
        /// ServingTimeout, ApplyServingState and ServingEarlyWarning (24 to 26) are adjacent keys
        /// for the same serving feature.
        /// </summary>
        ApplyServingState = 25,
        ServingEarlyWarning = 26,
        LabelDriveName = 27,
        IsLabelDrivePrint = 28,
        LabelFont = 29,
        LabelSize = 30,
        IsMergerLabel = 31,
        LabelPrintQtyFromStock = 32,
        IsRevolvingAmount = 33,
        TicketFamilies = 34,
        TicketSize = 35,
        IsTabletWarning = 36,
        CouponPicUrl = 37,
        RequiredAmountOfAllianceTask = 38,
        AllianceTaskPatrolTime = 39,
        HomeMenuMode = 40,
        /// <summary>
        /// SnSeq and SnRecordTime are stored as a pair of separate keys. Code that changes one of
        /// them should also keep the other current.
        /// </summary>
        SnSeq = 41,
        SnRecordTime = 42,
        CustomerBirthdayRemind = 43,
        CustomerBirthdayCheckDays = 44,
        IsExtension = 45,
        AccessHostIPInExtension = 46,
        IsPressureTableFromExtension = 47,
        /// <summary>
        /// The existing comment gives the allowed range as 0001 to 9999. The value is stored as a
        /// string, so the leading zeros are kept.
        /// </summary>
        UnionPayPosId = 48,//表达式为：0001-9999
        /// <summary>
        /// The existing comment gives the allowed range as 01 to 99, with two digits and leading
        /// zeros kept.
        /// </summary>
        UnionPayOperId = 49,//表达式为：01-99
        /// <summary>
        /// Holds the text 0 or 1 rather than a bool, so compare it as a string, for example with
        /// EqualsValue(key, "1").
        /// </summary>
        UnionPayNoReminder = 50,//0表示不启用，1表示启用
        IsPrintQrCodeOfComment = 51,
        KitchenTotalPrinterIP = 52,
        IsAllowOutOfAccount = 53,
        CustomerDisplay = 54,
        ExistStockTakingProduct = 55,
        ScanMode = 56,
        StockTakingScanMode = 57,
        StockTakingPageCount = 58,
        IsWeightProductContinue = 59,
        PriceLabelWidth = 60,
        PriceLabelHeight = 61,
        SelectedPriceLabel = 62,
        PriceLabelCustomeShopName = 63,
        GoPagerNum = 64,
        AutoLogin = 65,
        AutoLoginCashierNum = 66,
        /// <summary>
        /// AutoLoginCashierNum and AutoLoginPassword are stored as plain setting values alongside
        /// AutoLogin.
        /// </summary>
        AutoLoginPassword = 67,
        AutoWinLockedTime = 68,
        IsOpenAutoWinLocked = 69,
        IsHandOverPrint = 70,
        PrintConfirmAfterHandover = 71,

        #endregion 软件功能设置

        #region 美团通信

        /// <summary>
        /// These three keys (72 to 73 and 74) are grouped in their own region.
        /// </summary>
        MeiTuanAccountPwd = 72,
        DianPingAccountPwd = 73,
        NuoMiAccountPwd = 74,

        #endregion 美团通信

        /// <summary>
        /// This key sits outside every region, between 74 and 76. It still occupies number 75, so
        /// the numbering stays contiguous.
        /// </summary>
        ReLoadAreaDomainConfig = 75,

        #region 系统其他设置

        /// <summary>
        /// The system-other region runs from 76 to 148.
        /// </summary>
        IntelligenceText = 76,
        /// <summary>
        /// The member name is spelled this way in the code. Because names double as string ids, it
        /// must stay as written.
        /// </summary>
        TicketTimeSpanSocpe = 77,
        ShowNewProduct = 78,
        IsLineUp = 79,
        IsTakeOut = 80,
        IsDelivery = 81,
        IsDine = 82,
        IsGroupMeal = 83,
        LineupPrefix = 84,
        /// <summary>
        /// The name is spelled as written. It is paired with PeopelMealsForCashier at 123, which
        /// repeats the same spelling.
        /// </summary>
        IsEnterPeopelMeals = 85,
        /// <summary>
        /// LineupMax (86) and LineupMin (102) form one range but are not adjacent. Search for both
        /// when changing either.
        /// </summary>
        LineupMax = 86,
        ClientBrowser = 87,
        AdditionalOrderStop = 88,
        /// 转菜/换台厨打加打标题 ("1", the default: the kitchen tickets of dishes moved to another table carry "A 换到 B" as their title; s7chinese2 range)
        Printer_Addition_Title_TableChange_Flag = 42250,
        CheckedRestoreSetting = 89,
        ClosedLevelCategory = 90,
        TicketUploadDiscontinued = 91,
        NotifiCationLastTime = 92,
        CashFlowPrintCopies = 93,
        StockFlowGlobalUid = 94,
        /// <summary>
        /// The spelling differs from StockFlowGlobalUid, but both are independent keys with fixed
        /// numbers.
        /// </summary>
        InvertoryGlobalUid = 95,
        ElecScaleBrand = 96,
        ElecScaleType = 97,
        ElecScaleComBaudRate = 98,
        KitchenPrintSpec = 99,
        /// <summary>
        /// This is a separate key from HomeMenuMode (40), so the two settings can hold different
        /// values.
        /// </summary>
        HomeMenuModeForPopup = 100,
        HideSNInTicket = 101,
        LineupMin = 102,
        IsPrintForAddInventory = 103,
        PrintReportCopies = 104,
        AutoReceiveNewProductOrder = 105,
        LoopNewOrderNextQueryTime = 106,
        GuiderReuse = 107,
        AutoClearUsingTable = 108,
        SwitchStockTakingGroup = 109,
        WebOrderAutoKitchen = 110,
        WebOrderAutoDispatching = 111,
        WebOrderAutoCashier = 112,
        DepositPrinter = 113,
        AutoHangOrder = 114,
        IsReceiveSelfServiceOrder = 115,
        PlayAdvInOrder = 116,
        CanPrepare = 117,
        SyncSubmitCustomerOrder = 118,
        CustomerBirthdayRemindSet = 119,
        MainProductNameFontSize = 120,
        VoiceNotifyForWebOrderAutomation = 121,
        IsLoopICReader = 122,
        PeopelMealsForCashier = 123,
        /// <summary>
        /// The name is spelled as written, and the number 124 is fixed.
        /// </summary>
        IsMontitor = 124,
        ScreenShowElectScale = 125,
        FixShopcartInCustomerDisplay = 126,
        AdPicShowStyle = 127,
        AddToSelfHangOrder = 128,
        SelectSupplierInAddInventory = 129,
        /// <summary>
        /// These three keys (130 to 132) apply the same rule to three different inventory screens,
        /// and each is stored separately.
        /// </summary>
        RepeatPAddNewRowInAddInventory = 130,
        RepeatPAddNewRowInTransfer = 131,
        RepeatPAddNewRowInDiscard = 132,
        ReceiveNewTakeOrder = 133,
        IsLoopICReaderInPrepaidCardBuy = 134,
        SplitOrder = 135,
        SingleProductSplitOrder = 136,
        OpenPopNotifyForWebOrderAutomation = 137,
        /// <summary>
        /// Compare ShowAttribute4InAddInventory at 191. The two are separate keys with separate
        /// values.
        /// </summary>
        IsShowAttribute4 = 138,
        PrintDiscardInventory = 139,
        DisplayTasteByGroup = 140,
        IsProductRequestPrint = 141,
        ProductRequestPrintNum = 142,
        ProductRequestSafeStockRate = 143,
        CombineHangeOrder = 144,
        PrintQrCodeInPrepaidCardBuy = 145,
        ShowGiftInAddInventory = 146,
        ShowCustomerBalanceNotice = 147,
        /// <summary>
        /// This is the last key in the system-other region. ZeroStockPrintForStockTemplate (391) is
        /// a separate key.
        /// </summary>
        ZeroStockPrint = 148,

        #endregion 系统其他设置

        /// <summary>
        /// 广告目录
        /// </summary>
        advImageDirectory = 149,

        /// <summary>
        /// 启用软键盘
        /// </summary>
        IsKeyboard = 150,

        /// <summary>
        /// 首次登录
        /// </summary>
        IsFirstLogin = 151,

        //价签机打印时打印的字段
        LabelIsData = 152,
        /// <summary>
        /// The label print field flags run from 152 to 157 and are meant to be read together as one
        /// set.
        /// </summary>
        LabelIsBarcode = 153,
        /// <summary>
        /// The label print field flags are stored as separate keys.
        /// </summary>
        LabelIsProductName = 154,
        /// <summary>
        /// One field flag within the label print set that runs from 152 to 157.
        /// </summary>
        LabelIsSellPrice = 155,
        /// <summary>
        /// One field flag within the label print set that runs from 152 to 157.
        /// </summary>
        LabelIsCustomerPrice = 156,
        /// <summary>
        /// This is the last of the label print field flags. The next key, 158, starts the
        /// system-configuration region.
        /// </summary>
        LabelIsEndNote = 157,

        #region 系统配置

        /// <summary>
        /// 记录上次收银机窗口状态，用于调试
        /// </summary>
        RetailWindowState = 158,

        /// <summary>
        /// 客户端本地socket服务端口号
        /// </summary>
        WSIpAddress = 159,

        /// <summary>
        /// 打印暂停时间
        /// </summary>
        PrintPauseTime = 160,

        //以下价签相关配置不再使用
        LabelPrinterUSB = 161,
        /// <summary>
        /// Keys 161 to 168 are marked as no longer used, but they keep their numbers so that later
        /// values stay unchanged.
        /// </summary>
        LabelPrinterRegistryKey = 162,
        /// <summary>
        /// One of the unused label keys whose number 163 is fixed.
        /// </summary>
        LabelPrinterDeviceFullPath = 163,
        /// <summary>
        /// One of the unused label keys whose number 164 is fixed.
        /// </summary>
        LabelPrinterSerialPort = 164,
        /// <summary>
        /// One of the unused label keys whose number 165 is fixed.
        /// </summary>
        LabelDestinePrinterMode = 165,
        /// <summary>
        /// One of the unused label keys whose number 166 is fixed.
        /// </summary>
        LabelPrinterIP = 166,
        /// <summary>
        /// One of the unused label keys whose number 167 is fixed.
        /// </summary>
        LabelDestineDrivePrintName = 167,
        /// <summary>
        /// This is the last unused label key. The name is spelled as written.
        /// </summary>
        LablePagerSize = 168,

        /// <summary>
        /// 电脑端条码打印模板
        /// </summary>
        ProductTagTemplate = 169,

        /// <summary>
        /// 电脑端销售小票打印模板
        /// </summary>
        SaleTagTemplate = 170,

        /// <summary>
        /// 电脑端价格标签打印模板
        /// </summary>
        PriceTagTemplate = 171,

        /// <summary>
        /// 条码秤格式
        /// </summary>
        BarcodeScaleFormat = 172,

        /// <summary>
        /// 下次获取时间（收银机记录）PAD端没使用
        /// </summary>
        NextQueryTime = 173,

        /// <summary>
        /// 当前皮肤
        /// </summary>
        CurrentSkin = 174,

        /// <summary>
        /// advSwitchTime and advWaitTime start with a lower-case letter. Their string ids are
        /// case-sensitive if they are compared as ordinal strings.
        /// </summary>
        advSwitchTime = 175,
        /// <summary>
        /// This is paired with advSwitchTime at 175 and is stored as a string value.
        /// </summary>
        advWaitTime = 176,
        /// <summary>
        /// 广告语目录
        /// </summary>
        advSoundDirectory = 177,

        /// <summary>
        /// 堂食单打印小票
        /// </summary>
        IsTagPrintForDine = 178,
        /// <summary>
        /// 账户催费提醒
        /// </summary>
        repeatedlyReminded = 179,
        /// <summary>
        /// 安装的数据库
        /// </summary>
        safeMarkDB = 180,
        /// <summary>
        /// 收银机软启时间标识（用于判断是否记录日志）
        /// </summary>
        PressureCount = 181,
        /// <summary>
        /// 保存按key同步数量设置
        /// </summary>
        MaxSizeOfQuerySyncByEntityKeys = 182,
        /// <summary>
        /// 第二屏SN号（电脑端未使用）
        /// </summary>
        DeviceSN = 183,
        /// <summary>
        /// 父URL配置
        /// </summary>
        PostBackKey = 184,
        /// <summary>
        /// usb通用打印名称 已废弃
        /// </summary>
        UsbPrintName = 185,
        /// <summary>
        /// usb通用打印注册表名称 已废弃
        /// </summary>
        UsbPrintRegistryKey = 186,
        /// <summary>
        /// usb通用打印全路径 已废弃
        /// </summary>
        UsbPrintFullPath = 187,
        /// <summary>
        /// 启用收银台订单的小票打印
        /// </summary>
        IsTicketPrinterForCashierByWebOrder = 188,
        /// <summary>
        /// 启用收银台订单的后程小票打印
        /// </summary>
        IsDisTicketPrinterForCashierByWebOrder = 189,

        /// <summary>
        /// 允许数据库文件超过硬盘容量
        /// </summary>
        IngoreOutOfDiskSpace = 190,

        /// <summary>
        /// 进货单是否显示属性4
        /// </summary>
        ShowAttribute4InAddInventory = 191,

        /// <summary>
        /// 进货单是否显示小计
        /// </summary>
        ShowSubtotalInAddInventory = 192,

        /// <summary>
        /// 进货单是否显示产品类别
        /// </summary>
        ShowCategoryInAddInventory = 193,

        /// <summary>
        /// 进货单是否显示产品单位类别
        /// </summary>
        ShowUnitInAddInventory = 194,

        /// <summary>
        /// 进货单是否显示生产日期
        /// </summary>
        ShowProductionDateInAddInventory = 195,

        /// <summary>
        /// 进货单是否显示过期日期
        /// </summary>
        ShowExpiryDateInAddInventory = 196,

        /// <summary>
        /// 进货单是否显示保鲜期
        /// </summary>
        ShowShelfLifeInAddInventory = 197,

        /// <summary>
        /// 进货单是否显示最后进价
        /// </summary>
        ShowLastBuyPriceInAddInventory = 198,

        /// <summary>
        /// 忽略确认宝宝是否倒牙提醒
        /// </summary>
        IngoreNoBabyReminder = 199,

        /// <summary>
        /// 指定美容预约时间(开始)
        /// </summary>
        AppointmentBeginTime = 200,

        /// <summary>
        /// 指定美容预约时间(结束)
        /// </summary>
        AppointmentEndTime = 201,

        /// <summary>
        /// 获取不足KG的电子秤状态
        /// </summary>
        IsContinuityWeight = 202,

        /// <summary>
        /// 启用选中默认导购员
        /// </summary>
        IsDefaultGuiderSelector = 203,

        /// <summary>
        /// 开启副屏信息
        /// </summary>
        SecondScreenMode = 204,

        /// <summary>
        /// 扫码枪自扫描
        /// </summary>
        SelfAutoScan = 205,

        /// <summary>
        /// 限制手机号最后一位
        /// </summary>
        ValidEndPhoneNumber = 206,

        #endregion 系统配置

        /// <summary>
        /// 会员摄像头?无用
        /// </summary>
        MemberCamera = 207,
        /// <summary>
        /// 会员摄像头显示入口？无用
        /// </summary>
        ShowMemberCameraView = 208,
        /// <summary>
        /// 会员到店提醒
        /// </summary>
        MemberComingNotify = 209,
        /// <summary>
        /// 头像音频传输-图片宽度
        /// </summary>
        FacePicWidth = 210,
        /// <summary>
        /// 头像音频传输-图片高度
        /// </summary>
        FacePicHeight = 211,
        /// <summary>
        /// 产品摄像头
        /// </summary>
        ProductCamera = 212,
        /// <summary>
        /// 产品摄像头是否显示
        /// </summary>
        ShowProductCameraView = 213,
        /// <summary>
        /// 产品识别模块图片上传宽度
        /// </summary>
        ProductPicWidth = 214,
        /// <summary>
        /// 产品识别模块图片上传高度
        /// </summary>
        ProductPicHeight = 215,

        /// <summary>
        /// 自助收银模式下选中的付款方式
        /// </summary>
        SelfModePayType = 216,

        /// <summary>
        /// 顾客查询方式
        /// </summary>
        MemberRealSearch = 217,

        #region 产品效期提醒
        /// <summary>
        /// 产品效期提醒查询保质期系统（远程）返回的可提醒的商品类型间隔
        /// </summary>
        QualityGuaranteePeriodRemindCheckDays = 218,

        #endregion

        #region 大屏收银机配置

        /// <summary>
        /// 刷新Token
        /// </summary>
        RefreshToken = 219,

        /// <summary>
        /// 访问Token
        /// </summary>
        AccessToken = 220,

        /// <summary>
        /// 是否Store端,Web端API需要支持SSL
        /// </summary>
        VerifyStoreApiSSL = 221,

        /// <summary>
        /// 是否验证远程接口数据Token签名
        /// </summary>
        UseDataTokenSignature = 222,

        /// <summary>
        /// 是否启动设备授权
        /// </summary>
        CheckLocalDeviceAuth = 223,

        /// <summary>
        /// 到货验收：是否读取电子秤
        /// </summary>
        IsReadScaleOnArrival = 224,

        /// <summary>
        /// 到货验收：是否启用扫描枪校验数量
        /// </summary>
        IsScanningCheckOnArrival = 225,

        /// <summary>
        /// 配送验收：供应链精准校验开关
        /// </summary>
        IsAccurateVerification = 226,

        /// <summary>
        /// 专项调拨商品
        /// </summary>
        IsDesignatedSupplyWarehouse = 227,

        /// <summary>
        /// 开单备注二次确认
        /// </summary>
        IsWriteTicketRemark = 228,

        /// <summary>
        /// 启用工作记录表
        /// </summary>
        IsPrintNursingRecord = 229,

        /// <summary>
        /// 收银机显示大类
        /// </summary>
        ShowBigCategroy = 230,

        /// <summary>
        /// 余额不足提醒
        /// </summary>
        BalanceNotEnoughRemind = 231,

        /// <summary>
        /// 在叫货记录列表编辑工时开关
        /// </summary>
        IsEditHoursOnProductRequest = 232,

        /// <summary>
        /// 挂单提醒招待单号
        /// </summary>
        HangOrderIsRemindInputMarkNo = 233,

        /// <summary>
        /// 招待单号自动生成
        /// </summary>
        HangOrderAutoMarkNo = 234,

        /// <summary>
        /// 启用信息公告
        /// </summary>
        IsShowInfoNotice = 235,

        /// <summary>
        /// 后台产品库存编辑方式开关
        /// </summary>
        IsShowProductDetail = 236,

        /// <summary>
        /// 支持扫码的拉卡拉终端注册和登录时间
        /// </summary>
        LKLCodePayRegisterLoginTime = 237,

        /// <summary>
        /// 合并台位开台是否使用模糊查询
        /// </summary>
        IsOpenMergeTableSearch = 238,

        #endregion

        #region 餐饮小票配置

        /// <summary>
        /// 是否指定打印机
        /// </summary>
        IsDestinePrinter = 239,

        #endregion

        #region 宠物配置

        /// <summary>
        /// 是否开启宠物寄养开单小票打印
        /// </summary>
        IsPrintTicketInPetFoster = 240,

        #endregion


        #region 美容配置

        /// <summary>
        /// 预约单小票打印份数
        /// </summary>
        AppointmentTicketPrintNumber = 241,

        /// <summary>
        /// 充值卡小票打印份数
        /// </summary>
        RechargeTicketPrintNumber = 242,

        #endregion

        #region 批发市场配置

        /// <summary>
        /// 布尔值，表示是否使用驱动打印
        /// </summary>
        IsUseDriverPrintInWholesale = 243,

        /// <summary>
        /// 字符串值，表示批发的订单小票打印驱动类型
        /// </summary>
        WholesaleTicketPrintDriveType = 244,

        #endregion

        /// <summary>
        /// PrePackage keys 245 to 247 mirror the store-name, scale-format and template keys used
        /// for price labels (63, 172 and 62) but are stored separately.
        /// </summary>
        PrePackageCustomeShopName = 245,
        /// <summary>
        /// This is separate from BarcodeScaleFormat (172), so prepackaged goods can use a different
        /// scale format.
        /// </summary>
        PrePackageBarcodeScaleFormat = 246,
        /// <summary>
        /// The selected template is stored as a string, like the other template keys.
        /// </summary>
        PrePackageSelectedTemplate = 247,


        /// <summary>
        /// This key stands alone. The blank lines around it carry no meaning, and the number 248 is
        /// fixed.
        /// </summary>
        LocalPrepackageCodeType = 248,


        /// <summary>
        /// ClientSplashScreenEndTime and ClientSplashScreenImageUrl (249 and 250) form a pair of
        /// separate keys.
        /// </summary>
        ClientSplashScreenEndTime = 249,
        /// <summary>
        /// The URL is stored as plain setting text.
        /// </summary>
        ClientSplashScreenImageUrl = 250,
       
        /// <summary>
        /// 配菜时厨打开关
        /// </summary>
        PrepareIsKitchenPrint = 251,
        /// <summary>
        /// 反结账厨打开关
        /// </summary>
        ReverseCheckoutIsKitchenPrint = 252,
        /// <summary>
        /// 快结收银开关
        /// </summary>
        RapidCashier = 253,

        #region 图片识别产品

        /// <summary>
        /// 电脑摄像头分辨率
        /// </summary>
        ProductCameraResolution = 254,

        /// <summary>
        /// 图像识别产品
        /// </summary>
        ProductImageRecognition = 255,

        #endregion

        /// <summary>
        /// From 256 onward the keys are listed without regions. They remain contiguous up to 644.
        /// </summary>
        IsUseCrossStorePrint = 256,
        TransferPrintNum = 257,
        IsTransferUnit = 258,
        TransferUnitType = 259,
        /// <summary>
        /// The card device keys 260 to 270 describe one reader configuration and are meant to be
        /// read together.
        /// </summary>
        CardDeviceBaudRate = 260,
        CardDevicePort = 261,
        CardReadMode = 262,
        /// <summary>
        /// The key material is stored as a setting string. RFCardKeyMode (344) is a separate key
        /// that appears later.
        /// </summary>
        RFCardKey = 263,
        CardSectorDataKey = 264,
        CardSectorBlockDataType = 265,
        CardDeviceType = 266,
        CardNumberBlock = 267,
        CardNumberSector = 268,
        /// <summary>
        /// The end point (269) is listed before the start point (270). Keep the numbers, not the
        /// order of the lines, when mapping these keys.
        /// </summary>
        CardSLE4442DataEndPoint = 269,
        /// <summary>
        /// Together with 269, this defines a data range. Both values are strings that the caller
        /// has to parse.
        /// </summary>
        CardSLE4442DataStartPoint = 270,
        IsPrintAfterStock = 271,
        RechargeIsNotPrintCardNumber = 272,
        /// <summary>
        /// The pay device keys 273 to 279 belong together. The device has both network settings (IP
        /// and port) and serial settings.
        /// </summary>
        SelectedPayDevice = 273,
        PayDeviceIP = 274,
        PayDevicePort = 275,
        PayDeviceSN = 276,
        PayDeviceSerialPort = 277,
        PayDeviceSerialPortName = 278,
        PayDeviceBaudRate = 279,
        ShipPrinterIP = 280,
        IsCashierPrintLabel = 281,
        IsHangOrderPrintLabel = 282,
        /// <summary>
        /// The face camera keys 283 to 286 belong together. FaceLastQueryTime holds a time value as
        /// a string.
        /// </summary>
        FaceCameraResolution = 283,
        FaceCameraMode = 284,
        FaceScanProportion = 285,
        FaceLastQueryTime = 286,
        HideBrandNumber = 287,
        ShowLastAmount = 288,
        IsLoadGuiderListCacheForLeisure = 289,
        PrintDevice = 290,
        /// <summary>
        /// The name is spelled as written. It is paired with ElectionicPriceTagDeviceType at 294.
        /// </summary>
        ElectionicPriceTagDeviceUrl = 291,
        /// <summary>
        /// HanShowStoreCode and HanShowCustomerStoreCode (292 and 293) are separate store codes.
        /// </summary>
        HanShowStoreCode = 292,
        HanShowCustomerStoreCode = 293,
        ElectionicPriceTagDeviceType = 294,
        /// <summary>
        /// The name is spelled as written and must stay unchanged.
        /// </summary>
        IsDirectKitchenPrintForAppointmennt = 295,
        ImageRecognitionRemainingTimes = 296,
        BarcodeFormatApparel = 297,
        /// <summary>
        /// IsBarcodeFormatApparel (298) is the switch for BarcodeFormatApparel (297).
        /// </summary>
        IsBarcodeFormatApparel = 298,
        IsReadScaleOnTransfer = 299,
        /// <summary>
        /// Each default-type key is followed by its Is* switch: 300 with 301, and 302 with 303.
        /// </summary>
        ShunFengDefaultType = 300,
        IsShunFengDefaultType = 301,
        ShanSongDefaultType = 302,
        IsShanSongDefaultType = 303,
        ProductSize = 304,
        QuickCashier = 305,
        RemindAvailableCouponOnQuickCashier = 306,
        ShowCustomerCouponView = 307,
        /// <summary>
        /// The name is spelled as written and must stay unchanged.
        /// </summary>
        IsRemiandSelectGuiderForPet = 308,
        /// <summary>
        /// These keys (309 and 310) are separate from WSIpAddress (159) and are not a rename of it.
        /// </summary>
        NewWSIpAddress = 309,
        NewWSPort = 310,
        AIDistinguishFaceCount = 311,
        IsOpenKeyboardOnRefundProduct = 312,
        AppointmentTakeStore = 313,
        AppointmentProductionStore = 314,
        IsDisableEditCustomerNumberWhenAddCustomer = 315,
        IsProductRequestListOrderSpecifiedArriveTime = 316,
        IsDefaultUseProductRequestTemplate = 317,
        WechatPayChannel = 318,
        AlipayChannel = 319,
        DiscardInventoryPrintNumber = 320,
        SectorBlockDataSpecifyTerminator = 321,
        /// <summary>
        /// This is a boolean flag for baking appointments, stored as text.
        /// </summary>
        IsPreAmountAllowLargerThanTotalAmountForBakingAppoint = 322,
        KitchenPrintAsShipTemp = 323,
        IsShowProductThumbnailOnMainPage = 324,
        IsShowProductThumbnailOnCusHistory = 325,
        IsMergeSamePassproduct = 326,
        OldManMode = 327,
        CateringFontSize = 328,
        PrintBeautyList = 329,
        PetBeautyListPrinterName = 330,
        UseOrderBySpecifiedArriveTimeOnArrival = 331,
        CustomerPhoneCheck = 332,
        IsPlayCashMsg = 333,
        PetDiagnosisMerge = 334,
        /// <summary>
        /// The key material is stored as a setting string and is read through the same GetValue
        /// path as every other key.
        /// </summary>
        HostRSAPrivateKey = 335,
        IsSaleAmountShowPaymentDetails = 336,
        IsPaymentShowOrderDetails = 337,
        IsSaleAmountWithoutCardSaleShowPaymentDetails = 338,
        IsRechargeShowPaymentDetails = 339,
        FeiJiInvoiceCertificateName = 340,
        FeiJiInvoiceApiPAC = 341,
        SelectedInvoiceType = 342,
        DeviceId = 343,
        RFCardKeyMode = 344,
        FilterAppointmentOrderMode = 345,
        CustomerDisplaySize = 346,
        SemiFinishedProductPrintTicketNum = 347,
        AutoHangOverExitApplication = 348,
        IsShowedSearchGuideImg = 349,
        /// <summary>
        /// ClearTicketLimitTime, ClearTicketTimes and ClearTicketLimitPassword (350 to 352) are
        /// meant to be read together.
        /// </summary>
        ClearTicketLimitTime = 350,
        ClearTicketTimes = 351,
        ClearTicketLimitPassword = 352,
        IsReceiveFlowInfo = 353,
        AppointmentAutomation = 354,
        NotInputAmountOnCash = 355,
        NotInputAmountOnCustomPay = 356,
        NotInputAmountOnStoredValueCard = 357,
        AutoSetCashPayAmount = 358,
        AutoSetDepositMode = 359,
        AppointmentRemarkRequired = 360,
        AppointmentKDSRequired = 361,
        /// <summary>
        /// The lower-case k is part of the name and is kept as written.
        /// </summary>
        Restorehotkey = 362,
        IsChangeTablePrintDetail = 363,
        AppointmentSelectMode = 364,
        IsAppointmentTicketPrint = 365,
        IsPrintDelayedProducts = 366,
        IsProductionPrintDetail = 367,
        IsDelayedProductionPrintDetail = 368,
        BillPrintAreaRange = 369,
        IsReceiveNewOrderPrintTicket = 370,
        ReceiveNewOrderPrintNumber = 371,
        IsNeedInputFengNiaoData = 372,
        IsPushSocketOrderTakeFoodNotice = 373,
        AppointmentNoticeTime = 374,
        TableNoticeTimeForChineseFood = 375,
        IsMustChooseStation = 376,
        DoCashierProductTagGroupUid = 377,
        KeyboardInputMode = 378,
        SocketOrderMealPreparationTime = 379,
        PriceTagUnitSetting = 380,
        IsAppointmentPrint = 381,
        SearchProduct = 382,
        PrintLabel = 383,
        AddInventoryUpdateSupplier = 384,
        IsTicketPrintInvoiceQRCodeForDQ = 385,
        IsKitchenPrintUseTicketPrintDevice = 386,
        AutoSendSerialAndParallelData = 387,
        ClickProductMode = 388,
        IsAppointmentNotify = 389,
        TicketHistoryTime = 390,
        ZeroStockPrintForStockTemplate = 391,
        IsPrintAfterStockForStockTemplate = 392,
        /// <summary>
        /// TicketOrderIndex and TicketOrderIndexDate (393 and 394) are stored as a pair, and
        /// updates should write both.
        /// </summary>
        TicketOrderIndex = 393,
        TicketOrderIndexDate = 394,
        /// <summary>
        /// The serial and parallel port keys (395 and 396) sit next to the encoding and baud rate
        /// keys (397 and 398).
        /// </summary>
        PrintTicketSerialPort = 395,
        PrintTicketParallelPort = 396,
        TicketPrinterEncoding = 397,
        TicketPrinterSerialPortBaudRate = 398,
        IsPassProductPrint = 399,
        ProduceRequired = 400,
        IsOpenSocketOrder = 401,
        IsHangOrderKitchenPrint = 402,
        IsDarkThemeCommonKeyboard = 403,
        IsCommonKeyboardWithNumber = 404,
        /// <summary>
        /// The name is spelled as written and must stay unchanged.
        /// </summary>
        LablePrintDirection = 405,
        ProductOrderPrintTagLink = 406,
        AlreadyStockShowSell = 407,
        CustomOrderDiscountRateList = 408,
        IsPrintForRecharge = 409,
        ScanCodeMachineType = 410,
        HomeStyle = 411,
        ButtonShowHotKey = 412,
        FontSize = 413,
        DefaultInfo = 414,
        IsPointsForTicket = 415,
        SemiFinishedProductDisplayOrder = 416,
        IsNoticeProductOrderCancel = 417,
        ProductForBarcode = 418,
        ProductForTotalAmount = 419,
        IsShowElectronicScalePanelOnMainPage = 420,
        LabelPrintAddSameProduct = 421,
        LabelPricePrintScanMode = 422,
        IsPrintPackageDetails = 423,
        IsCrossStoreUserPrinter = 424,
        CustomerDisplayIsShowCustomerInfo = 425,
        IsHardwareAcceleration = 426,
        MainStyle = 427,
        ShowCustomerInfo = 428,
        ShowGuiderInfo = 429,
        ShowOrderTag = 430,
        ShowOrderRemark = 431,
        PaymentUIMode = 432,
        RecommendSetDefaultPaymentMethodTime = 433,
        DefaultSelectPaymentMethod = 434,
        UseDefaultSelectPaymentMethodFirst = 435,
        ModeDownloadUpdateTime = 436,
        FreshUpdateModelIsCustom = 437,
        FreshIsVisibilityMedia = 438,
        WebOrderDelayCashier = 439,
        IsInvoicePrinterForCashier = 440,
        IsPrintForPrivilegeCard = 441,
        IsPrintSellPromotionCoupon = 442,
        MultiBarcodeInAddInventory = 443,
        MultiBarcodeInStocktaking = 444,
        IsOpenDns = 445,
        IsPrintSellPromotionCouponDetail = 446,
        IsPrintAfterWebOrderWriteOff = 447,
        IsAutoMarkNo = 448,
        IsMustTraceCode = 449,

        /// <summary>
        /// The AI keys run from 450 to 492. Several names in this range contain misspellings
        /// (Palay, Voide, Sacn), and they must stay as written.
        /// </summary>
        AIBackupRecognizer = 450,
        ModeVersionWebUpdateTime = 451,
        ModeVersion = 452,
        IsOpenAI = 453,
        AIEngineMode = 454,
        AutoScanInAIProduct = 455,
        AutoScanAfterStop = 456,
        AIIsShowMainForm = 457,
        AutoScanThresholdInAiProduct = 458,
        LastAutoUploadAIModel = 459,
        AIDetectProductScore = 460,
        AIFindProductScore = 461,
        /// <summary>
        /// AiRectX, AiRectY, AiRectWidth and AiRectHeight (462 to 465) are meant to be read
        /// together as one rectangle.
        /// </summary>
        AiRectX = 462,
        AiRectY = 463,
        AiRectWidth = 464,
        AiRectHeight = 465,
        AiBelowScorePayVoice = 466,
        AiCheckOrderPay = 467,
        /// <summary>
        /// The name is spelled as written and must stay unchanged.
        /// </summary>
        AIScanOverPalyVoide = 468,
        AutoScanOrderInterval = 469,
        AiPayVoice = 470,
        AIIsStableScan = 471,
        ToAiScanView = 472,
        AiFreshAlgorithm = 473,
        AiFreshAlgorithmThreshold = 474,
        /// <summary>
        /// The name is spelled as written, and the number 475 is fixed.
        /// </summary>
        AISacnAutoStudy = 475,
        /// <summary>
        /// The name is spelled as written and must stay unchanged.
        /// </summary>
        AISacnShowReplaceTitle = 476,
        IsCustomAIProduct = 477,
        AIReplaceIsShowMain = 478,
        AIIsGather = 479,
        AICameraAutoExposure = 480,
        AICardModeUpdateTime = 481,
        ScanSpeed = 482,
        ScanShowNumber = 483,
        ScanWeight = 484,
        AIDeviceName = 485,
        AIEdition = 486,
        AIBaseDeviceUserId = 487,
        AIBaseDeviceId = 488,
        AIBaseDeviceEdition = 489,
        AISearchInMain = 490,
        AICaptionShowPrice = 491,
        AICaptionFontSize = 492,
        #region 

        /// <summary>
        /// 充值变动退款
        /// </summary>
        RechargeForBack = 493,

        #endregion


        #region

        /// <summary>
        /// 下载最新图片
        /// </summary>
        IsDownloadProductImage = 494,

        #endregion


        #region

        /// <summary>
        /// This key is separate from AIEngineMode (454).
        /// </summary>
        AiMode = 495,

        #endregion


        /// <summary>
        /// 后厨打印出货单
        /// </summary>
        IsPrintShipOrder = 496,

        /// <summary>
        /// 使用口袋
        /// </summary>
        IsUsePocket = 497,


        /// <summary>
        /// This key sits outside any summary and has the number 498.
        /// </summary>
        StoreWebSizeFullDomain = 498,

        /// <summary>
        /// 语音播报全局开关
        /// </summary>
        AllVoicePlay = 499,
        /// <summary>
        /// This is related to AllVoicePlay (499) but is stored separately.
        /// </summary>
        VoicePlaySPD = 500,

        /// <summary>
        /// The name is spelled as written and must stay unchanged.
        /// </summary>
        IsCaculateServiceFeeWhenPaying = 501,

        /// <summary>
        /// This is a flag stored as text.
        /// </summary>
        IsPrintForDeletePendingOrderItem = 502,

        /// <summary>
        /// This key has the number 503 and must stay fixed.
        /// </summary>
        ShowTemporaryProduct = 503,

        /// <summary>
        ///  美团外卖收银台查询是否需要选择配送平台
        /// </summary>
        IsNeedSelectDistributionPlatform = 504,

        /// <summary>
        /// 新电视标识
        /// </summary>
        ClientDeviceName = 505,

        /// <summary>
        /// 新电视标识
        /// </summary>
        TVIpAddress = 506,

        /// <summary>
        /// 电视标记字体大小
        /// </summary>
        TVMarkFontSize = 507,
        /// <summary>
        /// 电视标记筛选
        /// </summary>
        TVShowMark = 508,
        /// <summary>
        /// 电视视频广告板块显示
        /// </summary>
        TVShowVideoModule = 509,
        /// <summary>
        /// 电视窗口滚动播放速度
        /// </summary>
        TVMarkRoll = 510,
        /// <summary>
        /// 电视呼叫状态设置
        /// </summary>
        TVMarkCall = 511,
        /// <summary>
        /// 开启订单编辑变红后解锁
        /// </summary>
        CheckOrderEditLock = 512,

        #region RFID

        /// <summary>
        /// RFID的RFIDSN前缀
        /// </summary>
        RFIDPrinterModel = 513,
        /// <summary>
        /// RFID篮子开启开关
        /// </summary>
        IsUseRFIDBasket = 514,
        /// <summary>
        /// RFID篮子type
        /// </summary>
        RFIDBasketType = 515,
        /// <summary>
        /// RFID篮子端口
        /// </summary>
        RFIDBasketReaderType = 516,
        /// <summary>
        /// RFID的通信端口号
        /// </summary>
        RFIDBasketPort = 517,
        /// <summary>
        /// RFID的重复读取产品时间间隔
        /// </summary>
        RFIDBasketTime = 518,
        /// <summary>
        /// rfid篮子代理收银ip
        /// </summary>
        RFIDSyncIp = 519,
        /// <summary>
        /// 半成品打印标签
        /// </summary>
        IsSemiFinishedForTag = 520,
        #endregion

        /// <summary>
        /// 预约语音播报开关
        /// </summary>
        AppointmentVoicePlay = 521,
        /// <summary>
        /// 预约语音播报次数
        /// </summary>
        AppointmentVoicePlayNum = 522,

        /// <summary>
        /// 小票截止打印时间
        /// </summary>
        TicketTimeOut = 523,

        /// <summary>
        /// 订单详情标签显示开始时间
        /// </summary>
        ReturnMainViewBeginTime = 524,
        /// <summary>
        /// 订单详情标签显示结束时间
        /// </summary>
        ReturnMainViewEndTime = 525,
        /// <summary>
        /// 按重量生成商品标签
        /// </summary>
        IsPackageWeight = 526,
        /// <summary>
        /// 按数量生成商品标签
        /// </summary>
        IsProductForTag = 527,

        ///<summary>
        ///小票打印模式
        /// </summary>
        TicketPrintModule = 528,

        ///<summary>
        ///小票打印品牌 
        /// </summary>
        TicketPrintBrand = 529,

        ///<summary>
        ///小票打印SN
        /// </summary>
        TicketPrintSN = 530,

        ///<summary>
        ///小票打印Key
        /// </summary>
        TicketPrintKey = 531,

        ///<summary>
        ///小票打印备注
        /// </summary>
        TicketPrintRemark = 532,

        ///<summary>
        ///小票打印卡号
        /// </summary>
        TicketPrintCardNo = 533,

        /// <summary>
        /// 后厨总打印机配置
        /// </summary>
        KitchenTotalCloudPrinter = 534,
        /// <summary>
        /// 后厨总打印机选择打印机方式
        /// </summary>
        KitchenTotalPrinterMode = 535,
        /// <summary>
        /// 后厨总打印机指定打印机
        /// </summary>
        KitchenTotalDrivePrintName = 536,

        /// <summary>
        /// 是否启用KDS
        /// </summary>
        IsOpenKDS = 537,

        ///<summary>
        ///营业汇总界面：开始日期
        /// </summary>
        DailyCashiserSummariesBeginDateTime = 538,

        /// <summary>
        /// 收银完成返回首页
        /// </summary>
        IsQuickCashierBackMainForm = 539,

        /// <summary>
        /// 编辑产品是否打印厨房
        /// </summary>
        IsEditProdutKitchenPrint = 540,

        /// <summary>
        /// 产品搜索项目字段设置
        /// </summary>
        SearchProductShowColumn = 541,

        /// <summary>
        /// 产品搜索项目字段设置
        /// </summary>
        LabelPriceColumnShow = 542,

        /// <summary>
        /// 产品编辑方式
        /// </summary>
        ProductEditMode = 543,

        /// <summary>
        /// 收银小票打印发票二维码
        /// </summary>
        IsPrintInvoiceQRCode = 544,

        /// <summary>
        /// 厨单打印-全部
        /// </summary>
        KitchenPrintType_All = 545,

        /// <summary>
        /// 厨单打印-分开
        /// </summary>
        KitchenPrintType_Split = 546,

        /// <summary>
        /// This is placed with the kitchen print type keys 545 and 546.
        /// </summary>
        IsPrintOnlyDiff = 547,

        /// <summary>
        /// 盘点上传方式
        /// </summary>
        StockTakingMode = 548,

        /// <summary>
        /// 显示定金
        /// </summary>
        ShowDeposit = 549,

        /// <summary>
        /// 快捷结账
        /// </summary>
        IsFastPayByCashEnabled = 550,

        /// <summary>
        /// 打印小票 => 收银小票 => 充值商品小票中充值卡换卡打印卡号
        /// </summary>
        PrintTicketRechargeCardToCard = 551,

        /// <summary>
        /// RFID积分柜活动未开始检测
        /// </summary>
        CheckRFIDType = 552,

        /// <summary>
        /// RFID柜活动未开始检测
        /// </summary>
        RFIDDeviceName = 553,
        /// <summary>
        /// This is paired with RFIDDeviceName at 553.
        /// </summary>
        RFIDDevicePort = 554,

        // 柜机扫描仪配置
        YCD_RFID_AutoFilter = 555,
        /// <summary>
        /// This uses the underscore prefix shared with 555, while the related key YCDRFIDAutoRead
        /// (586) has no underscores.
        /// </summary>
        YCD_RFID_AutoScanOrderInterval = 556,

        /// <summary>
        /// 最大面值
        /// </summary>
        LargestDenominationCurrency = 557,
        /// <summary>
        /// 是否启用云主机打印
        /// </summary>
        IsHostPrint = 558,
        /// <summary>
        /// 云主机打印类型
        /// </summary>
        HostPrintType = 559,



        // 是否连接了云主机
        ConnectCloudHostStatus = 560,
        // 当前是否启用服务器模式
        HostServerStatus = 561,
        // 是否是云主机服务器
        IsHostServer = 562,
        // 是否正在连接主机
        HostConnectStatus = 563,

        // 特殊需求标识
        RFIDACSDevice = 564,
        // 特殊需求配置
        RFIDACSDeviceWarnMode = 565,
        /// <summary>
        /// 填写指定的支付方式编码
        /// </summary>
        PaymentMethodCodesOfSupportQueryCustomer = 566,
        /// <summary>
        /// 启用送货小票
        /// </summary>
        IsDrivePrintForShip = 567,
        /// <summary>
        /// 送货小票模板
        /// </summary>
        DriveTypeForShip = 568,
        /// <summary>
        /// 中餐显示台号
        /// </summary>
        ShowTableNumForChineseFood = 569,
        /// <summary>
        /// 验收时扫描数量超出原单
        /// </summary>
        ScanCheckQtyIntoArrival = 570,
        /// <summary>
        /// 专彩单旋转彩票割角标记
        /// </summary>
        IsZhuanCaiKitchenPrint = 571,

        /// <summary>
        /// Keys from 572 onward are listed without comments. Their numbers are fixed.
        /// </summary>
        TableDisplaySetting = 572,
        OutboundOrderPrintNumber = 573,
        IsCustomizeForShoppingcard = 574,
        LastCallTvMark = 575,
        IsOpenPosToMonitor = 576,
        /// <summary>
        /// PosToMonitorIp, PosToMonitorPort and PosToMonitorDataType (577 to 579) are meant to be
        /// read together under IsOpenPosToMonitor (576).
        /// </summary>
        PosToMonitorIp = 577,
        PosToMonitorPort = 578,
        PosToMonitorDataType = 579,
        ShowPayOnShoppingCart = 580,
        IsWindowChromeEnabled = 581,
        /// <summary>
        /// The name is spelled as written and must stay unchanged.
        /// </summary>
        RFIFDoorAlarm = 582,
        OrderDiscountFreeAll = 583,
        ApplicationUpdated = 584,
        CouponUserFastConsume = 585,
        YCDRFIDAutoRead = 586,
        CateringSearchFilterTag = 587,
        AlipayTouchDeviceSn = 588,
        UseManageMainSiteMenuSetting = 589,
        QuickPayments = 590,
        UseShoppingcartEditorBar = 591,
        TemporaryTicketDisplayMode = 592,
        UseShoppingcartProductNumberEditorBar = 593,
        TableConflictNotice = 594,
        IsPromptCashier = 595,
        IsPromptItemGuiderForChineseFood = 596,
        AppointmentPageStyle = 597,
        EPCNoticeNoFindProduct = 598,
        ShortcutMenuDisplayMode = 599,
        QuickPaymentShowHotKey = 600,
        QuickPaymentCustomCodeCouponShowConfirmDialog = 601,
        /// <summary>
        /// The search option keys run from 602 to 609. Each Enable key has its own UsePrecision
        /// key, but they are not numbered in pairs.
        /// </summary>
        SearchProductOptionsEnableSearchName = 602,
        SearchProductOptionsEnableSearchBarcode = 603,
        SearchProductOptionsEnableSearchPinyin = 604,
        SearchProductOptionsEnableSearchProductNo = 605,
        SearchProductOptionsUsePrecision = 606,
        SearchProductOptionsEnableSearchMnemonicCode = 607,
        SearchProductOptionsSearchMnemonicCodeUsePrecision = 608,
        SearchProductOptionsSearchPinyinUsePrecision = 609,
        ProductSearchNotFoundMessageMode = 610,
        IsRemoteToolDeclarationNotice = 611,
        ProductNotBarcodeIsWeightKG = 612,
        CurrentLanguageAndRegion = 613,
        OpenGlobalScan = 614,
        /// <summary>
        /// Each device path (615 to 617) is a separate key.
        /// </summary>
        ScanGun1DevicePath = 615,
        ScanGun2DevicePath = 616,
        Keyboard1DevicePath = 617,
        CouponUserFastConsumeForQuantity = 618,

        /// <summary>
        /// 分隔符隔离rfid
        /// </summary>
        RFIDSpecialEpc = 619,

        DisableWPFTabletSupport = 620,
        /// <summary>
        /// ClientSystemSettingPlanUid (621), ClientSystemSettingPlanUpdateTime (628) and
        /// ClientSystemSettingPlanLastNoticeTime (629) are related keys that are not adjacent.
        /// </summary>
        ClientSystemSettingPlanUid = 621,
        WindowStartWithOpenApp = 622,
        PaymentDiscountDetailViewType = 623,
        ShowScanEntryWindow = 624,
        IsAddCustomerForNumber = 625,
        TVMarkPrepareTime = 626,
        TVMarkWaitTime = 627,
        /// <summary>
        /// This is related to ClientSystemSettingPlanUid at 621.
        /// </summary>
        ClientSystemSettingPlanUpdateTime = 628,
        ClientSystemSettingPlanLastNoticeTime = 629,
        PreOrderPrintModeForLorroDor = 630,
        OffLineMode = 631,
        SpecifiedLocalHostIP = 632,
        AutoPendOrderIntervalTime = 633,
        ShowWipeZeroButton = 634,
        CashierAuthorityViewMode = 635,
        DisableSyncOtherDevices = 636,
        MealCompleteByCodeScanDevice = 637,
        OpenTableWithoutChooseStation = 638,
        BackPageAfterPendingOrder = 639,
        IsDisplayOrderedProductsOnShoppingCart = 640,
        AutoExitProductSearchAfterAddingToCart = 641,
        SelfServiceOrderNoticeType = 642,
        ShoppingcartEditorBarTouchViewMode = 643,
        /// <summary>
        /// This is the highest value. New keys start at 645.
        /// </summary>
        TakeOutBeverageDepositOrderRemind = 644,
        /// <summary>
        /// Web host HTTP port.
        /// </summary>
        HttpPort = 645,
        /// <summary>
        /// Web host starts HTTP by itself ("1") or not.
        /// </summary>
        HttpAutoStart = 646,
        /// <summary>
        /// No setting.
        /// </summary>
        None = -1,
        FaceRemainingTimes = 647,
        WindowsPrinterName = 648,
        OrderSnSnSeqDate = 649,
        OrderSnSnSeq = 650,
        IsEnableFinanceDrivePrint = 651,
        PaymentPlatformPrefix = 652,
        PaymentPlatformMinSN = 653,
        PaymentPlatformMaxSN = 654,
        EnableWindowsPrint = 655,
        CustomOrderDiscountRates = 656,
        生鲜AI是否定制 = 657,
        WindowsLabelPrinterName = 658,
        WholesaleWindowsPrinterName = 659,
        UnSellPos = 660,
        TakeoutEnabled = 661,
        SyncSubmitCustomerOrderEnabled = 662,
        SetPlatformNumber = 663,
        RemindToSelectGuider = 664,
        PrintPagerDefaultTemplateUid = 665,
        PrintBillEnable = 666,
        PaymentPlatformEnabled = 667,
        NumericKeyboardEnabled = 668,
        NOTIFY_SERVER_PORT = 669,
        NOTIFY_SERVER_IP = 670,
        KitchenPrinterCloudSetting = 671,
        KEY_10_30 = 672,
        IsWindowLabelPrintTicket = 673,
        FinanceDrivePrintName = 674,
        FeiECloudPrintSn = 675,
        FaceRetryTimes = 676,
        EnableFace = 677,
        DisplayPaymentBrandBoxEnabled = 678,
        DisplayFeedbackQRCodeOnTicket = 679,
        DispatchFail = 680,
        DineEnabled = 681,
        CustomerFaceLastQueryTime = 682,
        BrandPrefix = 683,
        BrandMinValue = 684,
        BrandMaxValue = 685,
        BookingEnabled = 686,
        AutomaticallyGenerateBrand = 687,
        AutoDeterminePrinterPortName = 688,
        API_ACCESS_TOKEN = 689,
        AI标注工具 = 690,
        AIProductMappingJsonVersion = 691,
        AIModelProjectVersion = 692,
        AIIsChoice = 693,
        ACCESS_TOKEN = 694,
        连锁ID = 695,
        mustScanOriginalBarcode = 696,
        WindowsPrinter = 697,
        WeightBarcodeRuleString = 698,
        UsbPrintRealRegistryKey = 699,
        TicketPrintAddress = 700,
        TicketCloudPrintIsOpen = 701,
        TicketCloudPrint = 702,
        TicketClearTimeOut_523 = 703,
        TIMESTAMP_NextSynTime = 704,
        StoreWebSizeDomain = 705,
        StoreHostIp = 706,
        StoreApiRefreshToken = 707,
        StoreApiAccessToken = 708,
        StartUpScannerImei = 709,
        SpecialEPCs = 710,
        ShowPyj = 711,
        ShowCustomerConsumption = 712,
        SerialPortName = 713,
        SerialBaudRate = 714,
        RevokeReasonSetting = 715,
        RFIDPrinterName = 716,
        REFRESH_TOKEN = 717,
        OrderSnSnSeqMin = 718,
        OrderSnSnSeqMax = 719,
        OpenQuickCashierMain = 720,
        NotSyncTakeOut = 721,
        ModeType = 722,
        LongLastingOnTable = 723,
        KitchenPrinterIsCloud = 724,
        KitchenPrintAddress = 725,
        KitchenDrivePrintName = 726,
        KitchenCollationDriverPrintName = 727,
        IsEnableWholesaleWindowsPrint = 728,
        IsEPCMoreCheck = 729,
        High_More_SiZe_Tenancy = 730,
        High_Image_Recognition_TopK = 731,
        High_Image_Recognition_Threshold = 732,
        FinanceNetPrintAddress = 733,
        FeiECloudPrintKey = 734,
        FaceDT = 735,
        FaceAIOpen = 736,
        EnableSyncTakeOutOrderDoneStatus = 737,
        EnableBioMetric = 738,
        ENABLE_CLIENT_SYNC = 739,
        CurrentParallelPortName = 740,
        ClientSystemSettingPlanLastPullTime = 741,
        ClientConfigFlags = 742,
        ClientCheatProtect = 743,
        ClearPosTable = 744,
        CheckUserPayX = 745,
        CashierUsbPrinterName = 746,
        CashierUsbPrinterDevicePathList = 747,
        CashierNetPrintAddress = 748,
        BusinessType = 749,
        BioMetricPasscode = 750,
        BarcodeRuleString = 751,
        BanSellAfterBalance = 752,
        AlipayTouchDeviceInWhitelist = 753,
        AddToApartialRefund = 754,
        API_REFRESH_TOKEN = 755,
        AI_SyncUserId = 756,
        AI_SyncStoreUrl = 757,
        AI_SyncDeviceId = 758,
        AI_Recognize_Top_K = 759,
        AISyncUserId = 760,
        AISyncStoreType = 761,
        AISyncDeviceId = 762,
        AINewModeVersion = 763,
        AIModelUpdateWebTime = 764,
        AIModeVersionWebUpdateTime = 765,
        AIImageRecognitionTOPNum = 766,
        AIImageRecognitionModel = 767,
        AI4ModelUpdateVersion = 768,
        CardPOSId = 769,
        CardPOSMerchantId = 770,
        DeviceType = 771,
        IOOPOSPortName = 772,
        PayDeviceConfigPosNoKey = 773,
        PayDeviceConfigRCodeSwitchKey = 774,
        PayDeviceType = 775,
        SingleDeviceData1 = 776,
        SingleDeviceData2 = 777,
        SingleDeviceData3 = 778,
        CusDisplayType = 779,
        AppProductSeparableViewEnableKeyboard = 780,
        ProductWeightTransferUnit = 781,
        ProductWeighChangeUnit = 782,
        ShowSelfServiceOrUpdateDialogWhenPayList = 783,
        StockFlowControllerEnable = 784,
        EnableDishAttribute = 785,
        Product_SortByTagCategoryUids = 786,
        Host_ConnMode = 787,
        PosToMonitorIP = 788,
        KDSWaitMinutesForPrepare = 789,
        KitchenTvIpList = 790,
        CallNumber = 791,
        IsShowWaitNumber = 792,
        IsNumberScroll = 793,
        NumberTextSize = 794,
        EnableVideoDisplay = 795,
        EnableNotificationForTv = 796,
        PrintTemplateLineNumber = 797,
        ExpressService_PageSize = 798,
        SCAN_AIRANGEX = 799,
        SCAN_AIRANGEY = 800,
        SCAN_AIRANGEWIDTH = 801,
        SCAN_AIRANGEHEIGHT = 802,
        DataReportApiToken = 803,
        OutUseBackMode = 804,
        PrintUseNew = 805,
        AutoPrintOnlineOrder = 806,
        WebOrderPanelAlertIsSelected = 807,
        Cash_LargestDenominationCurrency = 808,
        AlipayTouchDeviceIsBinded = 809,
        BrandDisplay = 810,
        DefaultPaymentMethod = 811,
        DefaultSelectPaymentMethodCode = 812,
        DisplayCustomOrderDiscountRateButtons = 813,
        EnableAutoPopupUseCouponListInPayment = 814,
        EnableCouponForPayment = 815,
        FR_SYSTEM_CASHIER_USE_RECHARGE = 816,
        FastPayByCashEnabled = 817,
        ForceSetNumberOfDiners = 818,
        FreeDisableEntireDiscount = 819,
        IsMustInputOrderRemark = 820,
        KeyboardEnable = 821,
        LastTimeToPromptForChangingDefaultPaymentMethod = 822,
        PaymentUIModeEnable = 823,
        RemindToSelectGuide = 824,
        RetailDisplayBrandBox = 825,
        ShowCouponViewInPaymentWindow = 826,
        TicketPrintInvoiceQRCodeEnable = 827,
        ChargeRechargePrintTicket = 828,
        TakingStockRefundCheckShowKeyboard = 829,
        CustomerAdd_NotShowCustomerNumber = 830,
        CustomerAdd_ShowCustomerNumber_For_Phone_Display_Name = 831,
        ShowCustomerAddPhoneInputBox = 832,
        CreatedTicketDoning = 833,
        TableStatusSettings = 834,
        SetKitchenPrintSortMode = 835,
        ChoeineseFoodKaiTaiPop_DisplayRegion = 836,
        CustomTableMakeOrderAsFastFood = 837,
        ShowCallAndKitchenPrintConfigButton = 838,
        ElectronicScaleModel = 839,
        BARCODE_PRINT_BARCODE_LABEL = 840,
        PREPACKAGE_LABEL_NW_FORMART = 841,
        PAYMENT_INVENTORY_LABLE_FORMART = 842,
        csPrintSpecType = 843,
        csLabelPrintDirection = 844,
        DisplayOnlineTicketSearchSampleAmount = 845,
        ElectronicInvoice = 846,
        InvoiceModuleEnable = 847,
        InvoiceOpenApiEnable = 848,
        IsPetHospitalDiagnosisOrder = 849,
        TicketDriveContent = 850,
        单据号不显示后四位 = 851,
        是否开启去皮提醒 = 852,
        PickUpQrCodeDevice = 853,
        LoginPageScreenKeyboardVisible = 854,
        RetailBrandIsAutoGenerate = 855,
        POSPFUNCTION_098 = 856,
        MERGE_PRODUCT = 857,
        SERVICE_FEE_DELETED = 858,
        KitchenPrinterPaperWidth = 859,
        TicketPrinterPaperWidth = 860,
        IsProductForTotalAmount = 35000,
        // Whether the till reads prepaid cards with an IC card reader (074 PrePaidCardBuyViewModel).
        UseIcCard = 35001,

        // Settings the payment module's device payments read (PaymentModule LocalDevicePay, LANDI A8S POS).
        社区能效中心PAD设备ID = 1001,
        社区能效中心员工 = 1002,
        POSA8SLocalIp = 1003,
        DefaultLabelPrintingTempUid = 31001,
        DefaultLargeLabelsTempUid = 31002,
        DefaultAvcPanelTempUid = 31003,
        DefaultYBBabyTempalteUid = 31004,
        DefaultPriceSettingTempUid = 31005,
        GdiPrinterPrintRange = 31006,
        ProductLabelAllUnitPrint = 31007,
        MainLabelPrinterControl = 31008,
        MasterLabelPrinter = 31009,
        IsPrintWithCategoryCount = 31010,
        IsUseGramAsPriceTagUnit = 31011,
        RFIDSDKType = 31012,
        CashRegisterUSBDeviceName = 31013,
        CashRegisterConnectType = 31014,
        CashRegisterPort = 31015,
        CashRegisterUSBDeviceCmd = 31016,
        /// <summary>
        /// 主机服务运行状态（"1" 运行中）
        /// </summary>
        HostServiceStatus = 41002,
        /// <summary>
        /// 主机本地状态
        /// </summary>
        HostLocalStatus = 41003,
        /// <summary>
        /// 小票打印机纸宽
        /// </summary>
        TicketsPrinterSize = 41004,
        /// <summary>
        /// 点单页打印标签
        /// </summary>
        LabelPrintInOrderPage = 41005,
        /// <summary>
        /// 挂单页打印标签
        /// </summary>
        LabelPrintInPendingOrderPage = 41006,
        /// <summary>
        /// 退菜打印压桌单（"1" 打印）
        /// </summary>
        MinusQtyItemPrintStatus = 41007,
        /// <summary>
        /// 开启剪切板识别
        /// </summary>
        开启剪切板识别 = 41008,
        /// <summary>
        /// 收银标签模板（标签模板Uid）
        /// </summary>
        BarcodePrintTemplate = 41010,
        /// <summary>
        /// 收银标签合并打印（"1" 同一商品只打一张）
        /// </summary>
        IsBarcodeMergePrint = 41011,
        /// <summary>
        /// 收银标签由智能设备打印（"1" 是）
        /// </summary>
        IsApplySmartDevicePrint = 41012,
        /// <summary>
        /// 收银标签驱动打印（"1" 是）
        /// </summary>
        IsBarcodePrinterSet = 41013,
        /// <summary>
        /// 收银标签GDI打印（"1" 是）
        /// </summary>
        IsCashierPrintV2 = 41014,
        /// <summary>
        /// 外卖单（openApi）打印开票链接（"1" 打印）
        /// </summary>
        __胖哒 = 41015,

        // Members the ticket module (063) names.
        AlertWhenTheKitchenTicketIsEdited = 27001,
        BookingCenterFirUsed = 27002,
        DisableBackSearchSellBill = 27003,
        EmbedKeyboardStatus = 27004,
        EnableMagneticReader = 27005,
        EnablePastCloudDataAutoSearch = 27006,
        IsRefundPrintKitchenReceipt = 27007,
        POSCardReaderType = 27008,
        RetrieveXHRecord = 27009,
        ShowQueryCompanyCompletedTicket = 27010,
        UnionPayOperIdSetting = 27011,
        UnionPayPosIdSetting = 27012,
        triggerSteps = 27013,
        操作员编号 = 27014,
        是否为零售系统 = 27015,
        禁止查询日期 = 27016,
        终端编号 = 27017,
        默认退货厨打 = 27018,
        Enhanceroductlist = 27019,
        Enhanceroductlistorpricecolumn = 27020,

        // Member the customer display (039) names (the system settings screen 025 sets it).
        Sys_CustomDisplay_DisplayWeight = 27021,

        // Members the shoppingcart module (052) names.
        CustomCouponValueCalculationSystemSetting = 27201,
        OffOptionPlaceOrder = 27202,
        POS_KEYBOARD_ENABLE = 27203,

        // Members the bank terminal router (033 UnionPay/CallGmc) names, used by the ticket module's device refunds.
        UnionPayOperIDCode = 27024,
        UnionPaySerialCode = 27025,
        /// <summary>
        /// 本机作为主机（"1" 是）
        /// </summary>
        HostFlag = 41016,
        /// <summary>
        /// 主机服务同步模式
        /// </summary>
        StartHostFlag = 41017,
        /// <summary>
        /// 主机当前联网状态
        /// </summary>
        CurrentConnectedState = 41018,
        /// <summary>
        /// 门店使用跨店KDS（"1" 是）
        /// </summary>
        StoreUseCrossStoreKds = 41019,
        /// <summary>
        /// 本机是否接收协助点单（"1" 是）
        /// </summary>
        helpOrderReceiver = 41001,

        // Settings the payment module reads (payment page, settings, device payments).
        DisplayFeedbackQrCodeOnTicket=1004,
        IDeliveryVisible=1005,
        IDineVisible=1006,
        ITakeOutVisible=1007,
        IsCaculateServiceFeeWhenPayingEnabled=1008,
        IsDiscountInOrderDiscountRate=1009,
        IsOptionOfNoPointsForTicketEnabled=1010,
        MagneticCardReadMode=1011,
        NormalGuiderChecker=1012,
        POSA8SLocalPort=1013,
        PayPointScanCustomerDynamicCodeLoginOnly=1014,
        PaymentCouponRemind=1015,
        PosToMonitorReminder=1016,
        PrintTicketMode=1017,
        ReadTextOnFrontSaleFinished=1018,
        ReservationVisible=1019,
        StartUseTicket=1020,
        SyncSubmitCustomerOrderEnable=1021,
        UsePeltaLinCardConsumeNumberType=1022,
        X20180313=1023,
        iNumOfDinersEditEnable=1024,
        iQrScanPayableAmountEnable=1025,
        iQuickReceivableAmountEnable=1026,
        RFID_ModelEnable = 31020,
        PriceScheduleInputSell = 31021,
        LabelPriceTagModuleHeaderColumnVisible = 31022,
        DiscountCodeShowNumericKeyboard = 31023,
        DiscountCodeQuickDiscountRate = 31024,
        DiscountCodePrintTemplate = 31025,
        SCALTYPE = 31026,
        RFID_PRINT_DEVICE_SDKMODEL = 31027,
        ProductTag = 31028,
        Label_widthOrLength = 31029,
        FixedProductTag = 31030,
        DiscountCodeSelectedTemplateUid = 31031,
        DEFAULT_TEMPLATE_ID = 31032,
        CS_ChangeTabelPrintDetail = 34001,
        CancelDishPrintKitchenDetail,
        ChangeTablePrintKitchenDetail,
        DisableUsbPrintUseTicketPrintDev,
        DrivePrintName,
        KitchenPrintToTicketPrintDev,
        PrintKitTicketFilePath,
        PrintModeEnum,
        RushDishPrintKitchenDetail,
        SelectCloutPrintJson,
        DefaultWechat,
        DefaultAlipay,
        Scan_Member_Popup_info,
        LimitedEnableStopForPaying,
        CloudPayment,
        BarcodeScanPayment,
        AlipayAndWechatSoundPopup,
        GroupNumber,
        PrintTemplateStyleSetting,
        IsGeadPrint,
        OpenPrintCustomDataDisplay,
        IsCloudPrintTicketSwitch,
        BackHomeCloudPrintTickPrintDevice,
        CashierHasCardIdSearch = 33017,
        CanCheckMemberCodeOnlyByCard = 33018,
        CardServerLoopReading = 33019,
        当小票打印为空时不打印会员卡号 = 33020,
        MScan,
        AddProductAndPop,

        // Members the ticket module (063) names.

        // Member the customer display (039) names (the system settings screen 025 sets it).
        UseAttachmentCardAccessControl = 31040,
        ProductProductionIsGetWeight = 31041,
        ProductProductionIsPrintPriceTag = 31042,
        RecipeMakeEnableVirtualKeyboard = 31043,
        ProductLabelIsPrintPreview = 31044,
        LklOnlineRegisterLoginLastDateTime = 34026,
        EnableSupplierArriveTime = 34027,
        /// <summary>
        /// 消息通知总开关 (message-centre notices shown at all; the notice settings page and NotificationFilter)
        /// </summary>
        NoticeSettings_IsMessageNoticeEnabled = 36001,
        /// <summary>
        /// 关闭接单窗口后仍提醒新外卖单 (NotificationFilter)
        /// </summary>
        MessageCenter_EnableClosedCheckWindows1 = 36002,
        /// <summary>
        /// 网络订单桌面弹窗 (message notice settings)
        /// </summary>
        IsEnableWebOrderDesktopNotice = 36003,
        /// <summary>
        /// 网单平台设置 (the platforms ticked in the platform settings window, as JSON)
        /// </summary>
        WebOrderPlatformSetting = 36004,

        // Members the web-order refund notice handler names (ProductOrderCancelHandler): remind of refunded platform orders, read the reminder aloud, print switch (wt-s7web).
        OnlineOrderRefundRemind = 42000,
        AutoAnnounceOrderArrival = 42001,
        PrintSwitch = 42002,

        /// <summary>
        /// 休闲美业模式：点选商品时打开明细编辑（"1"；the leisure board's product input）
        /// </summary>
        EnableLeisureBeautyMode = 37800,

        // Members the PosTouch product screens name (the goods-received submit page).
        SystemControl_OrderRecordSupplier = 38001,
        System_OrderReceiptAutoPrintIsOpen = 38002,

        // Members the customer module (054) names (the member selector's card reader, static member code and face camera).
        CardReader_IsLoopReadCardNumber = 33501,
        BASIC_FORBIDDEN_STATIC_CUSTOMER_CODE = 33502,
        CardReader_UserReaderOnSearchForNoInputRecord = 33503,
        CustomerFaceEnable = 33504,
        FaceCameraName = 33505,
        ENABLE_KEYBOARD_FASTCUSTOMER = 33506,
        LOGIN_START_CARDREADER_LOOP_READ = 33507,
        // Members the restaurant floor (ChineseFoodSpaceManageViewModel) and its host print read.
        /// <summary>
        /// 主分机：分机操作后由主屏打印账单（"0"：结账时打印账单）
        /// </summary>
        Restaurant_System_Remote_Prepay_Print = 37501,
        /// <summary>
        /// 主分机：分机操作后由主屏厨打
        /// </summary>
        Restaurant_System_Remote_Kitchen_Print = 37502,
        /// <summary>
        /// 餐位图背景模式（Light/Dark）
        /// </summary>
        TableMainBackgroundMode = 37503,
        /// <summary>
        /// 经主机打印（"1"：收银小票、压桌单、预结单由主机的打印服务打印）
        /// </summary>
        UseOOTPrintLib = 37504,
        // Members the product module's AI selectors name (053, products3).
        IsReportDataToAliyun = 37550,
        IsUploadAiClickNodeAritherWenshushiServices = 37551,
        AisearchproductImageMatch = 37552,
        // 学习界面画面稳定判断的相似度阈值（图像哈希距离，默认 6）
        AIRecognitioninitialThreshold = 37553,
        // Members the product module's F5 product search page names (053).
        商品搜索页面展示字段 = 37554,
        测试单门店 = 37555,
        /// <summary>
        /// 进货打印标签 (the goods-received setting: which labels a stock-in prints, "1" by default)
        /// </summary>
        AddInventoryPrintLabel = 37100,
        // Members the stock-taking page names (wt-backoffice3).
        /// 导入重复商品时另增一行 ("1") 或更换库存 ("0"); unset until the page asks once
        ImportConflictingProductStrategy = 38501,
        // Members the system module's setting groups (025) name (wt-backoffice3).
        /// <summary>
        /// 整单导购员默认为开台员工 (KTV)
        /// </summary>
        AutoSelectSalesmanForWholeBillGuide = 38502,
        /// <summary>
        /// 点餐界面显示设置单品导购 (KTV)
        /// </summary>
        IsOrderFormSaleSalemanButtonVisble = 38503,
        /// <summary>
        /// 汉朔电子价签 CustomerStoreCode
        /// </summary>
        Es_CustomerStoreCode = 38504,
        /// <summary>
        /// 汉朔电子价签 StoreCode
        /// </summary>
        Es_StoreCode = 38505,
        /// <summary>
        /// 会员详情常驻
        /// </summary>
        PersistentMemberInformation = 38506,
        /// <summary>
        /// 收银时自动打开会员档案 (turned off with PersistentMemberInformation)
        /// </summary>
        AutoOpenMemberPanelWhenChargeSale = 38507,
        /// <summary>
        /// 开启历史会员功能
        /// </summary>
        IsEnableHistoryMember = 38508,
        /// <summary>
        /// 会员手机号二次确认
        /// </summary>
        MemberPhoneSecondConfirm = 38509,
        /// <summary>
        /// 会员单据同步上传
        /// </summary>
        MemberSyncUpload = 38510,
        /// <summary>
        /// 副屏布局模式 (0 默认布局, 1 购物车+会员)
        /// </summary>
        Sys_CustomDisplay_Layout_Mode = 38511,
        /// <summary>
        /// 副屏播放广告 ("1"/"0")
        /// </summary>
        Sys_CustomDisplay_StartAd = 38512,
        /// <summary>
        /// 广告播放样式 (1 原图, 2 拉伸填满, 3 等比留白, 4 等比裁剪)
        /// </summary>
        Sys_CustomDisplay_AdvertisingMode = 38513,
        /// <summary>
        /// 广告播放等待时间 (秒)
        /// </summary>
        Sys_CustomDisplay_WaitingTime = 38514,
        /// <summary>
        /// 广告图片切换时间 (秒)
        /// </summary>
        Sys_CustomDisplay_Image_PlayingTime = 38515,
        /// <summary>
        /// 启用Pos监控叠加 ("1"/"0"; the special-price edition sends cart events to the LCD monitor)
        /// </summary>
        PosToLCDMonitorFlag = 38516,
        // (the member's ticket history: the day its queries were refused, product pictures shown)
        CustomerHistory_QueryTime = 33508,
        IsShowProductImg = 33509,
        // (the member's pass products merged by kind)
        CILENTSETTING_POSMERGEPASSPRODUCT = 33510,


        // Members the PosTouch pages and their sync/print code name (wt-ptcore2).
        PosLabelSetIndex = 34500,
        LabelPrinterTemplateSize = 34501,
        Pop3Server = 34502,
        OpenOrRejectPosOrder = 34503,
        UseHostMenu = 34504,
        UseHostLayout = 34505,
        EnableWinningRateConfigOnlyOnHostLocal = 34506,
        EnableIdentificationOnlyOnHostLocal = 34507,
        DisablePickTableEngine = 34508,

        // Members the PosTouch ticket, print and settings screens name (wt-ptticket).
        /// <summary>
        /// 显示摄像头悬浮按钮 (0 off, 1 on)
        /// </summary>
        EnableStorePunchhole = 39001,
        // Settings the member recharge screens (054) keep (wt-members2).
        /// <summary>
        /// 会员充值是否打印小票 ("1"/"0")
        /// </summary>
        MemberRecharge = 33520,
        /// <summary>
        /// 会员充值小票的打印方式 (默认 "1")
        /// </summary>
        PRINT_CHARGE_TYPE = 33521,
        /// <summary>
        /// 会员充值（购买次卡）成功后关闭充值窗口 ("1")
        /// </summary>
        MemberRechargeCloseAfter = 33522,
        /// <summary>
        /// 人脸识别到会员时在会员侧边栏显示 ("1")
        /// </summary>
        EnableAIFaceCustomerDisplay = 33523,
        // Settings the restaurant table screens read (wt-ptchinese4).
        /// 调试模式 ("1": the table screens do not show themselves busy while the host answers)
        DebugMode = 36100,
        // Setting the fresh AI learning screen (058 FreshAIManageViewModel) reads (wt-ai).
        /// 生鲜图像识别服务的AI版本 (default "1.0")
        ProductImageRecognitionServiceAIVersion = 39100,
        /// <summary>
        /// 烘焙预订单可跨店自提 ("1")
        /// </summary>
        IfCanPreBookCrossStorePickup_Int = 37603,
        /// 桌台列表布局的列数 (the restaurant floor's list layout, TablePanel; default "4")
        ChineseFood_ListLayout_ColumnCount = 36101,
        /// 转菜时打印厨房单 ("1" or unset: print; the dish-transfer header and edit window)
        KitchenOrPrintPrint = 36102,
        // Settings the system module's setting pages name (wt-backoffice4).
        /// TV设置: 程序启动时自动启动KDS ("1"/"0")
        LocalSettingAutoRunKDSScreen = 39020,
        /// 收银界面是否显示牌号输入框 (单据设置)
        TagSwitch = 39021,
        /// 堂食 默认勾选 (单据设置)
        DiningInCheckBoxDefaultValue = 39022,
        /// 打包 默认勾选 (单据设置)
        TakeAwayCheckBoxDefaultValue = 39023,
        /// 外卖 默认勾选 (单据设置)
        DeliveryCheckBoxDefaultValue = 39024,
        /// 开启挂起功能 / 挂单开启等叫备菜 (单据设置)
        IsEnOrderPending = 39025,
        /// 扫码收银是否必填溯源码 (单据设置)
        NotRecipeCallScanVerifyRequired = 39026,
        /// 单据备注必填 (单据设置)
        BillRemarkRequired = 39027,
        /// 收银界面开启本单不积分勾选项 (单据设置)
        OpenCheckBoxNoMemberIntegral = 39028,
        /// 收银填写服务人数 (单据设置)
        WriteTheNumberOfPeople = 39029,
        /// 挂单填写服务人数或备注 (单据设置)
        SuspendedWriteNumberNoteSwitch = 39030,
        /// 快速点餐收银后是否返回桌台管理 (单据设置)
        QuickOrderSettlementCheckboxDefaultValue = 39031,
        /// 销售单据默认搜索范围 (0 本店, 1 全店) (单据设置)
        SaleTicketSearchScopeDefaultItemKeySysteSettingKey = 39032,
        /// 换桌是否打印菜品明细 (单据设置)
        ChangeTableDetailPrinting = 39033,
        /// 使用分装功能 (单据设置)
        RepackSaleMenuKeyCodes = 39034,
        /// 禁止同步其他设备单据 (单据设置)
        DenySyncOtherDeviceBill = 39035,
        /// RFID核销: 单个标签重复识别的检查间隔（秒，至少2）
        RFIDIdentifySingleCheckInterval = 39036,
        /// 小票打印规格 (每行字符数 32/48/66, 默认 32) (小票打印设置)
        TicketPrintSize = 39037,
        /// 收银小票打印张数 (默认 1) (小票打印设置)
        DefaultPrintNumber = 39038,
        /// 配送小票打印张数 (默认 1) (小票打印设置)
        SendDefaultPrintNumber = 39039,
        /// 开启反馈通道打印 ("1"/"0") (小票打印设置)
        OpenFeedback = 39040,
        /// 交接班打印小票后是否打开钱箱 ("1"/"0") (小票打印设置)
        IsOpenMoneyBoxWhenAssetPrinted = 39041,
        /// 总机打印分机压桌单 ("1"/"0") (小票打印设置)
        PrintHostPressTable = 39042,
        /// 自动全选数据同步: 上次收银员成功登录时间 (yyyy-MM-dd HH:mm:ss)
        AutoFullDatasyncCashierLastlogintime = 39043,
        /// 自动全选数据同步是否待执行 ("1"/"0")
        AutoFullDatasyncPending = 39044,
        /// 自动全选数据同步最后成功时间 (yyyy-MM-dd HH:mm:ss)
        AutoFullDatasyncLastSuccessTime = 39045,
        /// AI学习结果新上传方式 ("1.0": a learnt product mapping is deleted locally only; the product buttons of the selling page read it, wt-ptshop)
        AI_NEW_UPLOAD = 36050,
        /// 旗舰店设置 (the chain role the till saved; the article-number stock grid clears it to have it checked again, wt-ptshop)
        FlagshipSetting = 36051,
        /// 主机通讯加密 ("1"/"0"; the branch device's host connection)
        IsEncryptionMultipleHostConnect = 39046,
        /// 分机设备名称 (the PC client's name as a branch device)
        BranchMachineName = 39047,
        /// 通讯秤串口与波特率 ("COM3-9600"; "-" when the scale is off)
        IsElectScalePortBuandRate = 39048,
        /// 电子秤重量单位显示 (0 千克)
        ElectScaleWeightUnitDisplayType = 39049,
        /// 启用临时菜 ("1": the banquet meal standard's dish picker offers making a temporary dish; s7chinese1 range)
        ENABLE_TEMPORARY_FOOD = 42201,
        /// 生鲜AI识别语音播报 ("1": the goods-received screen (053 InventoryWindow) speaks the name of the product the AI scale recognised; s7inventory range)
        FreshProductAISearchVoice = 42500,
        /// 生产部门 (the production department (receiving store) chosen for cake orders; ProductOrderProductionDepartmentHelper, wt-s7leisure)
        MachineId = 42300,
        /// 主界面风格 ("Catering" 菜单模式 / "Retail" 扫码模式 / "RetailDarkMain"), product settings (s7system)
        MainUIStyleShown = 42600,
        /// 传统盘点样式 ("Catering"/"Retail")
        TraditionalTakingStyle = 42601,
        /// 按商品标签组加载销售分类 (the uid of the product tag group)
        SalesCategoriesByProductTagGroup = 42602,
        /// 是否合并商品 ("1"/"0")
        MergeOrderItem = 42603,
        /// 在主页显示新增商品按钮 ("1"/"0")
        DisplayAddProduct = 42604,
        /// 主界面显示货号 ("1"/"0")
        DisplayProductNoInMain = 42605,
        /// 在主页显示商品库存 ("1"/"0")
        DisplayProductStock = 42606,
        /// 在主页显示选中商品图片 ("1"/"0")
        DisplaySelectedProductImage = 42607,
        /// 主界面显示上单信息 ("1"/"0")
        ShowLastReceiptInfoInMainUI = 42608,
        /// 开启商品搜索 ("1"/"0")
        IsProductSearchEnable = 42609,
        /// 商品搜索模式 ("0" 模糊搜索, "1" 仅精确搜索, "2" 精确搜索+模糊搜索)
        ProductSearchMode = 42610,
        /// 主界面点击商品图片是否显示详情 ("1"/"0")
        ShowDetailForProductIamge = 42611,
        /// 主界面是否显示称重模块 ("1"/"0")
        ElectronicScale_ShowScale = 42612,
        /// 点单前强制校验去皮 ("1"/"0")
        ElectronicScale_ForcedZero = 42613,
        /// 下载商品图片 ("1"/"0")
        ShowImage = 42614,
        /// 商品显示模式 ("0".."7")
        MainUIStyle = 42615,
        /// 菜单模式字号 ("0" 默认, "1" 大号)
        PublicMainFontSize = 42616,
        /// 点选商品设置 ("0".."2")
        PublicOpenDetailOption = 42617,
        /// 商品详情样式 ("0" 全部显示, "1" 简化)
        PublicIsDetailStyle = 42618,
        /// 商品详情显示整单总计 ("1"/"0")
        PublicHasDetailShowTotallAmount = 42619,
        /// 一行显示桌台数量 (4..9)
        CountInARow = 42620,
        /// 点单界面显示收银 (0/1)
        IsDisplayCashier = 42621,
        /// 点单界面显示已点商品信息 (0/1)
        IsDisplayOrder = 42622,
        /// 加入购物车后自动退出搜索商品 ("1"/"0")
        IsEscingAfterAddShoppingCart = 42623,
        /// 禁用主分机等待动画 ("1"/"0")
        IsMainAndSlaveWaittingAnimation = 42624,
        /// 券扫码下单手动选择数量 ("1"/"0")
        CouponChooseQuantity = 42625,
        /// 券扫码下单默认张数 ("0" 1张, "1" 最大可用张数)
        CouponScanOrderCopies = 42626,
        /// 下单后等叫 ("1"/"0")
        IsItemTakeAfterOrdering = 42627,
        /// 商品沽清数量售罄时 ("0".."2")
        SoldOutQuantityShownMode = 42628,
        /// 商品销售售罄时 ("1"/"0")
        IsProductSellOutShownMode = 42629,
        /// 商品搜索: 拼音码 ("1"/"0")
        ProductSearchIsPinyin = 42630,
        /// 商品搜索: 拼音码的搜索方式 ("0" 模糊, "1" 精确)
        ProductSearchIsPinyinMode = 42631,
        /// 商品搜索: 助记码 ("1"/"0")
        ProductSearchIsMnemonicCode = 42632,
        /// 商品搜索: 助记码的搜索方式 ("0" 模糊, "1" 精确)
        ProductSearchIsMnemonicCodeMode = 42633,
        /// 商品搜索: 条码 ("1"/"0")
        ProductSearchIsBarcode = 42634,
        /// 商品搜索: 品名 ("1"/"0")
        ProductSearchIsPName = 42635,
        /// 商品搜索: 货号 ("1"/"0")
        ProductSearchIsSku = 42636,
        /// 预包装模板选择 (the uid of the pre-packaged label template; "0"/"1" the local templates) (标签价签设置)
        BannerTagTemplateLanguage = 42637,
        /// 堂食打标签 ("1"/"0") (标签价签设置)
        DineInPrintLabel = 42638,
        /// 计重商品指定价签打印单位 ("" the product's unit, "1" 斤) (标签价签设置)
        WeighWidthGoodsDesignationsPrintingunits = 42639,
        /// 生产制作打印商品标签 ("1"/"0") (标签价签设置)
        ProductionPrintLabel = 42640,
        /// 响应盲扫 ("1"/"0"): a barcode scanned while no input box has the focus is taken (通用设置 - 盲扫设置)
        BlindScan = 42641,
        /// 叫起只打印所选菜品 ("1", the default: the linked tables' recall prints the dishes picked; else a table note; s7chinese1 range)
        IsNoEnableKitchenPrintersRecall = 42202,
        /// 等叫只打印所选菜品 ("1", the default: the linked tables' hold prints the dishes picked; else a table note)
        IsNoEnableKitchenPrintersWaiting = 42203,
        /// 联台点单后自动打印结账单 ("1": after the linked tables' order the bill is printed)
        Meal_AutoPrintLorroDorRestaurantTicket = 42204,
        // Keys the web-order window (074 frmProductOrder) reads; numbers of the i37 range.
        /// 厨打确认 ("1": a web order's first kitchen notice goes without asking)
        KitchenPrinter_PrintConfirm = 43700,
        /// 网单即时配送/自提收银打印 ("1", the default: the web-order checkout of delivery type 1 or 2 prints its ticket)
        Web_Order_Immediately_Deliveries_Printing = 43701,
        /// 网单预约品收银打印 ("1", the default: a booked web order of delivery type 3 prints its ticket)
        Web_Order_Appointment_Product_Printing = 43702,
        /// 网单暂放品收银打印 ("1", the default: the other web orders print their ticket)
        Web_Order_products_are_on_hold_print = 43703,
        /// 消费者计数按商品类型累加 ("1": the quantity of a product already in the sale adds up every line of it; the product search, 074 SearchProductHelper, reads it)
        ConsumerCountAddOfByProductProperty = 43704,
    }

    /// <summary> 餐桌状态枚举
    /// </summary>
    public enum TableInStatus : short
    {
        /// <summary> 不改变餐桌状态,ddlTableStatus.SelectedIndex = 0;
        /// </summary>
        Unchanged = -1,
        /// <summary>
        /// 查询所有餐桌
        /// </summary>
        AllStatus = 999,
        /// <summary>
        /// 没有开单，也没有订位
        /// </summary>
        Normal = 0,
        /// <summary>
        /// 订台（预约）
        /// </summary>
        BookedUp = 1,
        /// <summary>
        /// 开单
        /// </summary>
        Ordered = 2,
        /// <summary>
        /// 顾客全部已经结算
        /// </summary>
        Paid = 3,
        /// <summary>
        /// The underlying type is short, so every member must fit in the range -32768 to 32767. The
        /// values -1 (Unchanged), 999 (AllStatus) and 1000 (SelfOrder) lie outside the 0 to 7 range
        /// of the other states, so treat them as special values when mapping statuses.
        /// </summary>
        PartialPaid = 4,
        /// <summary>
        /// 待会员开发卡提交界面加载时修改该值
        /// </summary>
        ToBeCleared = 5,
        /// <summary>
        /// 已结帐未上传，仅作本地修改差异使用
        /// </summary>
        PaidUnUpload = 6,

        /// <summary>
        /// 预打印状态
        /// </summary>
        PreOrderTicketPrinted = 7,

        /// <summary>
        /// 已删除（桌台状态已作废，选台时不显示）
        /// </summary>
        Deleted = 8,

        /// <summary>
        /// 已开台未落单（桌台已开台，尚未下单）
        /// </summary>
        TableHaveIdlely = 9,

        /// <summary>
        /// 自助开台
        /// </summary>
        SelfOrder = 1000,

        /// <summary>
        /// 待结账（已打印预结单的在座桌台：桌台筛选与计数用，不存入桌台状态）
        /// </summary>
        WaitingConsumption = 1001,

        /// <summary>
        /// 全部可用桌台（空桌与在用桌台的筛选，不存入桌台状态）
        /// </summary>
        AllUsableTable = 1002,
        /// <summary>
        /// 已做账（多次付的桌台：其挂单已记账，PaymentContext_ChineseFood_OnlyPay 读取其券）
        /// </summary>
        已做账 = 1013,

        /// <summary>
        /// 维修中（桌台停用维修：换台时只能换到空台；s7chinese2: main's largest + 41）
        /// </summary>
        InMaintenance = 1043,

        /// <summary>
        /// 在用（桌台在用，其普通单不再标为挂单中：组合落单 CouponAndNormalOrderRequestPolicy；s7host: main's largest + 121）
        /// </summary>
        InUse = 1164,

        /// <summary>
        /// 在用挂单中（组合落单的普通单桌台由此改回 InUse；s7host: main's largest + 122）
        /// </summary>
        InUsePendingOrder = 1165,

        /// <summary>
        /// 备餐区桌台（扫码点餐的备餐区桌台：结账前多次支付时以同组主餐区桌台为主桌；i38a: next free）
        /// </summary>
        Meal = 1166
    }
}
