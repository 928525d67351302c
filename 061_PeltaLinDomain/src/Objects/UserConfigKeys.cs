namespace PeltaLin.Domain.Objects
{
  /// <summary>
  /// Feature switch keys for store settings; each member's number is the key stored and looked up,
  /// so renumbering a member breaks reads of existing settings.
  /// </summary>
  public enum UserConfigKeys
  {
    /// <summary>
    /// 收银标签只打印绑定的商品（"1" 是）
    /// </summary>
    OnlyPrintBondedProduct = 41001,
    /// <summary>
    /// 离线连接模式
    /// </summary>
    OfflineConnMode = 41002,
    /// <summary>
    /// Values are not in numeric order and run from the low hundreds up past 20000, so a new
    /// member's number must be checked against every existing one by hand.
    /// </summary>
    LIMITMANUALFORRECHARGE = 101, // 0x00000065
    ENABLEPRODUCTEDIT = 102, // 0x00000066
    ENABLEPRODUCTADD = 163, // 0x000000A3
    ENABLECUSTOMEREDIT = 120, // 0x00000078
    ENABLECUSTOMERADD = 148, // 0x00000094
    LIMITTABLEPAY = 147, // 0x00000093
    ALLOWCARDREFUBDED = 106, // 0x0000006A
    REQUESTPRODUCTALREADYPAYAMOUNT = 109, // 0x0000006D
    /// <summary>
    /// Mixed casing among members is part of the names as declared; changing it renames the member
    /// in source but leaves the stored number the same.
    /// </summary>
    DesignatedDistributionStore = 108, // 0x0000006C
    TAKEAWAYFORMEITUAN = 113, // 0x00000071
    TAKEAWAYFORBAIDU = 114, // 0x00000072
    TAKEAWAYFORELE = 115, // 0x00000073
    TAKEAWAYFORDOUYIN = 202, // 0x000000CA
    PRODUCTBATCH = 131, // 0x00000083
    /// <summary>
    /// Paired with the interval key below; the two numbers sit next to each other, 501 and 502.
    /// </summary>
    LOOPQUERYNETWORKORDER = 501, // 0x000001F5
    LOOPQUERYNETWORKORDERINTERVAL = 502, // 0x000001F6
    LoopSyncEntityKeyinterval = 157, // 0x0000009D
    /// <summary>
    /// Distinct from WebOrderTotalType (159); both exist with different numbers, so picking one by
    /// name alone can read the wrong setting.
    /// </summary>
    WebOrderTotalAmountType = 8161, // 0x00001FE1
    WebOrderFeeSeparateStatistics = 5871, // 0x0000166F
    IsWebOrderShipFeeSeparateStatistics = 6767, // 0x00001A6F
    ADDDEPOSIT = 117, // 0x00000075
    ENTERPWDFORNONMEMBERCARDPAYMENT = 122, // 0x0000007A
    TRANSFERDEPOSIT = 123, // 0x0000007B
    PRINTREFUNDINFO = 124, // 0x0000007C
    LIMITREVERSE = 127, // 0x0000007F
    LIMITLOGINFORTIMEERROR = 128, // 0x00000080
    MULCUSTOMERPRICE = 130, // 0x00000082
    SERVICEFEECONTAINSTAXFEE = 132, // 0x00000084
    SELLPRICECONTAINSTAXFEE = 133, // 0x00000085
    ICCARDREADNEEDAUTHEN = 135, // 0x00000087
    DAILYCONTIANSOCKETORDER = 136, // 0x00000088
    LOGINFO = 137, // 0x00000089
    MEMBERSTORECONSUME = 139, // 0x0000008B
    /// <summary>
    /// Separate key from MEMBERSTORECONSUME (139) even though both concern member consumption.
    /// </summary>
    MEMBERBALANCEPAY = 3472, // 0x00000D90
    LIMITMAXSELLPRICE = 140, // 0x0000008C
    PAYONLINETIMEOUT = 145, // 0x00000091
    PlatformDistribution = 146, // 0x00000092
    ExpressDeliveryPlatform = 246, // 0x000000F6
    SYNCMODE = 506, // 0x000001FA
    ServiceFeeBaseOnDiscountMode = 151, // 0x00000097
    PaySetCustomer = 156, // 0x0000009C
    WebOrderTotalType = 159, // 0x0000009F
    DepositByTicket = 160, // 0x000000A0
    UseNewGuider = 150, // 0x00000096
    BigCategoryTypeSortStr = 168, // 0x000000A8
    DiscountOutputCoupon = 166, // 0x000000A6
    EnableSelectShoppingcard = 174, // 0x000000AE
    PlatformDistributionOrderType = 175, // 0x000000AF
    PurchaseOrderPayment = 176, // 0x000000B0
    IsComboShallAutoMatch = 181, // 0x000000B5
    IsOpenKdsLog = 182, // 0x000000B6
    IsThirdOrderPrintTag = 185, // 0x000000B9
    IsRecordCashCouponOverflowAmount = 179, // 0x000000B3
    IsHideCustomerPhoneAfterSearch = 188, // 0x000000BC
    IsShowProdutcTagCategory = 192, // 0x000000C0
    /// <summary>
    /// Shares the number 168 with BigCategoryTypeSortStr, so both names are the same enum value;
    /// ToString and Enum.GetName may return either name for 168.
    /// </summary>
    ShowBigCategoryWithSortNumber = 168, // 0x000000A8
    IsShowStockInBrotherStore = 195, // 0x000000C3
    DefaultTransferPrice = 197, // 0x000000C5
    SubstoresTransferPrice = 107, // 0x0000006B
    EnablePriceAdjustment = 222, // 0x000000DE
    TransferAllowDisableSale = 1168, // 0x00000490
    IsOpenIdentificationCode = 1004, // 0x000003EC
    ProductExtScaleSetting = 1235, // 0x000004D3
    TicketPrintWeightByPortion = 1289, // 0x00000509
    WeightProductPriceShow = 1293, // 0x0000050D
    ProductWeightBarcodeVerify = 8911, // 0x000022CF
    BarcodeScaleIsOnline = 1302, // 0x00000516
    PrintPriceTagFormat = 1303, // 0x00000517
    CustomerPreciseQuery = 1001, // 0x000003E9
    DiscardInventoryReasonRequired = 1005, // 0x000003ED
    MULTIPLE_COUPON_DISCOUNT = 564, // 0x00000234
    ShoppingCardDisablePromotion = 1002, // 0x000003EA
    /// <summary>
    /// Numbers in the 600s and 800s here sit beside members in the 1000s; grouping by number does
    /// not follow feature area.
    /// </summary>
    NewJavaPayment = 601, // 0x00000259
    HostDeployOnline = 801, // 0x00000321
    IsShowEleBePlatformOrder = 208, // 0x000000D0
    HideHangOverDataWithPrint = 1021, // 0x000003FD
    OrderSnSnSeqUseRandomNumber = 823, // 0x00000337
    HangOrderLimitUseCustomer = 1023, // 0x000003FF
    IsPageDown = 820, // 0x00000334
    IsShowTimePicker = 821, // 0x00000335
    RefundMode = 822, // 0x00000336
    CustomerCardNo = 825, // 0x00000339
    NewPaymentPage = 826, // 0x0000033A
    UseDeviceAuthorization = 403, // 0x00000193
    CardForbidden = 1027, // 0x00000403
    MaiYaTianDistribution = 8182, // 0x00001FF6
    SelectProductRequestMode = 1025, // 0x00000401
    HideHandOrder = 827, // 0x0000033B
    CashDigitalQuickInput = 828, // 0x0000033C
    SellPriceShow = 1042, // 0x00000412
    IsNumReverses = 951, // 0x000003B7
    IsHideNewWholesaleOrder = 1043, // 0x00000413
    IsShortcutMenuOpenManage = 953, // 0x000003B9
    IsShowCustomerSearchConfig = 830, // 0x0000033E
    IsShowWriteCarDeviceInPC = 831, // 0x0000033F
    QueryTransferStoreMode = 1044, // 0x00000414
    QueryStockInBrotherStoreMode = 1144, // 0x00000478
    CanRefundWebOrder = 952, // 0x000003B8
    IsShowAreaStoreConfig = 1045, // 0x00000415
    TotalIsSumSubtotal = 1056, // 0x00000420
    ArrivalRefuse = 1067, // 0x0000042B
    AllowAddNewInventory = 1085, // 0x0000043D
    KOIWechatCouponFee = 567, // 0x00000237
    TransferAutoUnPack = 1073, // 0x00000431
    IsAppointmentBalanceExecutePromotion = 1950, // 0x0000079E
    IsEnableRechargeGiftAmuntEdit = 104, // 0x00000068
    ShowProdutcNodeSortType = 1087, // 0x0000043F
    IsShowRefundInPC = 1951, // 0x0000079F
    StocktakingIsInputMinus = 1953, // 0x000007A1
    IsOpenNewManage = 1954, // 0x000007A2
    AppointmentBySocketOrderNoticeTime = 1083, // 0x0000043B
    AddCustomerPoint = 1121, // 0x00000461
    ShowPrepaidRecharge = 1093, // 0x00000445
    ReverseSocketOrder = 1090, // 0x00000442
    ReverseLastMonthTicket = 1089, // 0x00000441
    PrepaidCardDynamicCode = 234, // 0x000000EA
    CusutomerDynamicCode = 1133, // 0x0000046D
    EditChargeRuleAmount = 1099, // 0x0000044B
    CashierTagProduct = 1129, // 0x00000469
    HideCategoryProduct = 1137, // 0x00000471
    FuzzyMatching = 982, // 0x000003D6
    IsShowObbevanCoupon = 1142, // 0x00000476
    IsUseKuaishouCoupon = 1143, // 0x00000477
    EnableCreateCategory = 193, // 0x000000C1
    EnableDailyCashiserSummaryOnOneMonth = 980, // 0x000003D4
    TSDiscountPrice = 1145, // 0x00000479
    PassWordForCustomer = 1164, // 0x0000048C
    SendSmsForCustomer = 1205, // 0x000004B5
    SendSmsForNoneCardPayment = 2601, // 0x00000A29
    SendSmsForUsePoint = 3970, // 0x00000F82
    ForbidDiscountJudgeFor18 = 1177, // 0x00000499
    CustomerNumberForOnly = 200, // 0x000000C8
    BusinessDistrictConfiguration = 802, // 0x00000322
    ForbidEditWeight = 1153, // 0x00000481
    AddInventoryViewType = 1180, // 0x0000049C
    TotalAmountRoundType = 1956, // 0x000007A4
    TransferWithStockBelowZero = 1171, // 0x00000493
    HideNoneBarcode = 1183, // 0x0000049F
    CustomerLevel = 1184, // 0x000004A0
    IsUseProductLifeCycle = 1182, // 0x0000049E
    CouponCodeForCustomer = 1241, // 0x000004D9
    IsAddInventoryRequireSupplier = 1208, // 0x000004B8
    IsMerger = 1212, // 0x000004BC
    IsUseInventoryLock = 1136, // 0x00000470
    SubTotalRoundingType = 1095, // 0x00000447
    BarcodeScaleTransferUnit = 2401, // 0x00000961
    TypeNumber = 2501, // 0x000009C5
    StoreWebSiteStatus = 165, // 0x000000A5
    ReceiveWebOrderOnServer = 2700, // 0x00000A8C
    CancelDeposit = 1222, // 0x000004C6
    CustomerLose = 1725, // 0x000006BD
    /// <summary>
    /// The 20000 range is used only by these two AI store keys in this enum.
    /// </summary>
    AIStoreManage = 20001, // 0x00004E21
    AIStoreStudy = 20002, // 0x00004E22
    DisableCompletePaymentManually = 1966, // 0x000007AE
    RFIDPrintLength = 1968, // 0x000007B0
    EnableDoCashier = 2063, // 0x0000080F
    FreshAlgorithmVersion = 2801, // 0x00000AF1
    UploadInfoLog = 450, // 0x000001C2
    UploadNetPrintData = 578, // 0x00000242
    StoredValueCardIsNotAllowedWithoutPassword = 3159, // 0x00000C57
    StoredSiblingAllowTransfer = 1131, // 0x0000046B
    ShowUserType0store = 4614, // 0x0000120E
    SummaryPrinterSize = 1220, // 0x000004C4
    SaveNetPrinterInfoLog = 6111, // 0x000017DF
    KitchenTicketPrintSort = 1228, // 0x000004CC
    ServiceExpirationRemind = 8073, // 0x00001F89
    FenmeRixSpecialKeys = 1066, // 0x0000042A
    UpdateProductTables = 1238, // 0x000004D6
    FreshLiteVersionSetting = 7773, // 0x00001E5D
    IsDownloadProductImage = 7277, // 0x00001C6D
    BackToInventorySetting = 1242, // 0x000004DA
    IsMinuStockSeparable = 7396, // 0x00001CE4
    CashierManagerScancode = 2503, // 0x000009C7
    DownloadBarcodeDataFormat = 1263, // 0x000004EF
    BarcodeSpec = 4788, // 0x000012B4
    InvoiceVersion = 2439, // 0x00000987
    KitchenTotalPrinter = 1276, // 0x000004FC
    KitchenTotalPrinterOrderPrintTypeRule = 1444, // 0x000005A4
    AmountNotice = 1285, // 0x00000505
    MainPageShowStock = 1284, // 0x00000504
    DisableRechargeWhenCustomerNoBalance = 1283, // 0x00000503
    KitchenDrivePrintUseXps = 5066, // 0x000013DA
    IsMatchSortToLast = 7669, // 0x00001DF5
    CustomerBirthdayRemindSet = 7048, // 0x00001B88
    CustomerValidateForBeverageDeposit = 1292, // 0x0000050C
    OrdinaryTransferJudgeStore = 1294, // 0x0000050E
    NewFunctionRecord = 9798, // 0x0000265E
    NeedFreeOrderReason = 1299, // 0x00000513
    ReturnBackItemReasonRequired = 1295, // 0x0000050F
    GiveItemReasonRequired = 1296, // 0x00000510
    WaitWeighForCashier = 1298, // 0x00000512
    BarcodeScaleAllowUpdateQty = 5019, // 0x0000139B
    RFIDPrintVersion = 9404, // 0x0000243C
    RetailMainClickShowDetail = 9511, // 0x000024A7
    UseSelfServiceSettingOnClound = 2030, // 0x000007EE
    SalesTicketShowItemTotal = 6708, // 0x00001A34
    ForbidLeftRightHotkey = 1365, // 0x00000555
    NewSellOff = 1311, // 0x0000051F
    BatchOutboundPolicy = 1012, // 0x000003F4
    /// <summary>
    /// Named as a threshold for SQLite use, but the enum holds only the key; the limit value itself
    /// comes from the stored setting.
    /// </summary>
    SQLITE_THRESHOLD = 2396, // 0x0000095C
    IsHostPrint = 1323, // 0x0000052B
    AutoClearUsingTable = 1325, // 0x0000052D
    LineUpAndTableNo = 1320, // 0x00000528
    CloudManagementForKds = 5050, // 0x000013BA
    AISacnAutoStudy = 7560, // 0x00001D88
    MultiSpecMainShowDialog = 4768, // 0x000012A0
    KitchenPrintForPackage = 1334, // 0x00000536
    TicketTimeOut = 1337, // 0x00000539
    DelayExecutionTimeForManuallyConfirmPayment = 7322, // 0x00001C9A
    SelfCashieringMode = 1098, // 0x0000044A
    InterfaceDisplayUnit500g = 6866, // 0x00001AD2
    ServiceFeeRule = 1330, // 0x00000532
    PeltalinH5PayTicketPrint = 1316, // 0x00000524
    ClientShowAutoLogin = 4018, // 0x00000FB2
    AlipayTouchPaymentConfig = 2370, // 0x00000942
    TicketRefundReversedRemark = 1340, // 0x0000053C
    MainMultiBarcodeScan = 3882, // 0x00000F2A
    StockFlowSupplierUnique = 1314, // 0x00000522
    TransferReason = 1351, // 0x00000547
    MemberBirthday = 1409, // 0x00000581
    HostConnMode = 250, // 0x000000FA
    BrandNumberRuleType = 1372, // 0x0000055C
    CombineHangeOrder = 1336, // 0x00000538
    PrintDelayedProducts = 1341, // 0x0000053D
    IsPrintTicketWhenClearTable = 1377, // 0x00000561
    AddProductSetDefaultPringTags = 1367, // 0x00000557
    IsShowChangePriceWindow = 1371, // 0x0000055B
    IsInputQuantityWhenKaiTai = 1375, // 0x0000055F
    IsAllowQuantityToBeZero = 1376, // 0x00000560
    CashierDailySummaryForTicketRefund = 1410, // 0x00000582
    DisableAutoCalcualtePayAmount = 5623, // 0x000015F7
    AutoSelectCustomerAfterScanCode = 1382, // 0x0000055E
    IsServerPrint = 2205, // 0x0000089D
    CheckPrepaidCardBindCustomer = 1411, // 0x00000583
    AllowCustomerUseBindingPrepaidCard = 1412, // 0x00000584
    CalcStoreWineExpireDate = 1416, // 0x00000588
    BeveragesForSale = 1419, // 0x0000058B
    ChangePriceReasonRequired = 1420, // 0x0000058C
    /// <summary>
    /// Differs from TAKEAWAYFORDOUYIN (202); the two are separate switches.
    /// </summary>
    TAKEAWAYFORDOUYIN_HOUR = 209, // 0x000000D1
    TAKEAWAYFORJDDJ_MIAOSONG = 5180, // 0x0000143C
    IsMeituanCouponNotShare = 1395, // 0x00000573
    TAKEAWAYFORAOXIANG = 5303, // 0x000014B7
    ExitTransactionMode = 4489, // 0x00001189
    CanUseCustomerBindingPrepaidCardForIcCard = 8152, // 0x00001FD8
    DiscardInventoryUnitRequired = 1435, // 0x0000059B
    ProductNeedQualityControl = 1436, // 0x0000059C
    IsSameMealPeriodTableDuplicateBookingProhibited = 1442, // 0x000005A2
    IsPrintWhenWebOrderRefundAfterCash = 4047, // 0x00000FCF
    IsWebOrderOnlyRefund = 1342, // 0x0000053E
    AggregateConsumptionCoupon = 1449, // 0x000005A9
    DistributionPlatformSelectMode = 1454, // 0x000005AE
    IsUseSmallestUnitInventory = 1369, // 0x00000559
    CheckoutCheckOnlineInventory = 2003, // 0x000007D3
    IsRefreshWebOrder = 4302, // 0x000010CE
    /// <summary>
    /// Like FenmeRixSpecialKeys, the name is used as it stands; only its number 1732 identifies the
    /// setting.
    /// </summary>
    DalreLiaSpecialKeys = 1732, // 0x000006C4
    ComboGroupForOpenTableRemind = 1453, // 0x000005AD
        AppProductPackFollowSellConfig = 20003,
        UsePackProduct = 20004,
        NoDayCatch = 20005,
        UseBrandNumber = 20006,
        WebOrderStatus = 20007,
        方便新操作设置 = 20008,
        IS_DISABLE_FOR_COMBO_MENU_ITEM_CANT_BACK = 20009,
        MEAL_ORDER_ENABLE_BATCH = 20010,
        FreeOrderReasonMove = 20011,
        EnableMaxCustomerAutoCalculateAmount = 20012,
        GiveReasonCheckKey = 20013,
        BindingIgnoreTableNoForZiyingOrder = 20014,
        CodeWeigh_canNotPrint_Price = 20015,
        CustomerNumberMakeHidden = 20016,
        HEALTH_SHOW_SELL_UNIT = 20017,
        HIDE_WEIGHT_PRODUCT_PRICE = 20018,
        Hidden_Customer_Phone = 20019,
        Hidden_Sensitive_Data = 20020,
        IsOpenDesensitization = 20021,
        IsOpenTelephoneNumberDesensitization = 20022,
        PRINT_HIDE_CUSTOMER_NUMBER = 20023,
        PRINT_HIDE_TEL_CUSTOMER = 20024,
        PhoneNumberMasking = 20025,
        ScanWeighItemCntEqual1 = 20026,
        ZiYinCustomerOrderAcceptFoodTablePrinter = 20027,
        km707ZeroPrintValue = 20028,
        客户名称和手机号都作脱敏处理 = 20029,
        脱敏处理会员编号 = 20030,
        ShowShiftPageWhenLogin = 20031,
        StockActionMode = 20032,
        WeighProductOperateConfig = 20033,
        ConfigSettingViewItems = 20034,
        Is_ScaleProduct_Manual_BarcodeIsNot = 20035,
        EnableUsingCouponTypeComboWithFreeProducts上传批次uid = 20036,
    IsUseFixGradeForPrint = 31001,
    RFIDAccountVersion = 31002,
    RFIDAccountLength = 31003,

        // Members the ticket module (063) names.
        BusinessManagerRefundMode = 27001,
        EnableChangeTicket = 27002,
        FoodFlavorStatus = 27003,
        KEY_AllowBusinessDistrictPlatformTicketRefund = 27004,
        NEW_ONLINETICKET_WASHOUT_RemarkorReason = 27005,
        POS_SYSPRM_ALLOW_OPERATION_BEFORE_MONTH_TICKET_FLAG = 27006,
        POS_SYSPRM_ALLOW_OPERATION_WEBORDER_REVERSE_TICKET_FLAG = 27007,
        产品是否开启直营退货模式 = 27008,
        CashierQueryRangeLimit = 27009,

        // Members the beverage deposit module (050) names.
        BeverageDeposit_ExpiredDateCalculateModel = 27101,
        BeverageDeposit_TakeOut_IsDefaultTakeOut = 27102,

        // Member the shoppingcart module (052) names (the price editor).
        NotAllowUpAmountAuth = 27201,
        CustomerValidateType = CustomerValidateForBeverageDeposit, // the take-out reads verifyPhoneCode/verifyCustomerCode, the fields of CustomerValidateForBeverageDeposit
    // Keys the payment module reads.
    CustomerCouponUsePlatformV2=29001,
    EnableJavaPayment=29002,
    ExchargeRequiredSelectGuider=29003,
    IndustryStoredPettyCashSingleGuiderEnabled=29004,
    SYS_DISPLAY_PROMOTIONAL_ITEM_SUBTOTAL_AMOUNT=29005,
    SaveChangeMethod=29006,
    ShowManuallyConfirmPaymentDelaySeconds=29007,
    WechatScanPayuseOriginalMemberinfomatchpre=29008,
    RFIDMaxBarCodeLength = 31010,
    QueryProductUIDataLogicLocalOnOffOrOther = 31011,
        ForReceiptVnew = 34016,
        HideZiYinOrderTable,
        IsPrintKitchenSortByCategory,
        IsPrintPackageName,
        VKPrintPaper_new,
        OutputTicketLog,
        EnableCheckCreateByCustomer,
        CashierDebugLog,
        BarCodeCheckAccounts,
    NoMatchStaticMemberQRCode = 33004,
    IsShowMemberCardBarCode = 33005,
    IsShowMemberCardMobilePhoneNumber = 33006,
    StockMatchTelOrCardAuth = 33007,
    SalesQueryByOneDimensionalCode = 33008,
    打印会员卡号 = 33009,
    DisableShowTrackingCode = 33010,
    DisableShowBaseCustomerInfo = 33011,
        CashAddProductIsCategoryHide,
        CashAllowAddProduct,
        // Members the ticket module (063) names.
        // Members the scale tool (071) names.
        ScaleTool_HasToGenerateBarcode = 36003,
        ScaleTool_BarcodeType = 36004,
        BlockTransferWithNoStock = 34012,
        DisassemblyPackage = 34013,
        ProductBizScenario_IsTransferQueryStockFromMultiSite = 34014,
        IsAllowBuyShoppingCard = 34015,
        // Members the ticket module (063) names.
        // Members the scale tool (071) names.
    IsUseFuzzyMatch = 31012,
        /// <summary>
        /// 允许授权后低于餐台低消下单 (1: an order below the table's minimum fee may go on with a brand admin's authorization)
        /// </summary>
        ChineseFoodOrderWithoutMinimumFeeLimit = 37001,
        /// <summary>
        /// 后台允许无码商品收银 ("0": the back office does not allow a sale without barcode; the quick-cashier panel's no-barcode product)
        /// </summary>
        SGGo_Android_NoProductCanSale = 38001,
        // Members the PosTouch pages and their sync/print code name (wt-ptcore2).
        用户配置__账户配置信息与旧版本相容 = 34500,
        ShelfFreshDiscardInventoryThresholdSubmitMode = 34501,
        // Members the PosTouch pages and their sync/print code name (wt-ptcore2).
        是否使用主机菜单配置 = 34502,
        是否使用主机电子菜单配置 = 34503,
        是否只有主机可以设置中奖率 = 34504,
        只在主机进行图片识别 = 34505,
        启用独立式工作流 = 34506,
        // Members the customer module (054) names (the member selector's search).
        General_IsCustomerUniquenessOnNumber = 33501,
        General_IsAccurateSearchOnlyByCustomerNo = 33502,
        General_ForbidStaticCustomerCode = 33503,
        SELECTOR_CUSTOMER_IN_CUSTOMERPAGE_BY_DYNAMIC_CODE = 33504,
        DISABLED_SCAN_STATIC_CODE = 33505,
        /// <summary>
        /// 离线连锁库存查询权限 ("1": the store may look up the stock of the chain's other stores)
        /// </summary>
        离线连锁库存查询权限 = 38002,
        SmartProcurementSystemUrl = 36500,
        /// <summary>
        /// 移动点单商城 ("0": the mall mini-program is off; unset: off for a chain store)
        /// </summary>
        EnableMobileOrderMallName = 38500,
        // Keys the member details and recharge screens (054) read (wt-members2).
        /// <summary>"0": the back office does not let the till edit member details</summary>
        IsAllowUserEditCustomerInfo = 33020,
        /// <summary>"1": a member's balance may be refunded by the system refund policy</summary>
        EnableSysRefundBalancePolicy = 33021,
        /// <summary>"1": the food app versions take member recharges (deposits)</summary>
        AllowRechargeForFoodAppVersion = 33022,
        /// <summary>"1": guiders' commissions follow the new commission scheme</summary>
        EnableNewCommissionScheme = 33023,
        /// <summary>"1": one guider only is chosen for a recharge</summary>
        SelectSingleGuide = 33024,
        /// 入库解码自动填写销售价 ("1": the request editor's price column is the sale price, else the order price)
        STOCKINDECODE_AUTOFILLSALEPRICE = 37100,
        /// <summary>
        /// 条码秤使用触屏销售折扣 ("1": the products sent to a barcode scale carry the till's sale discount)
        UseTouchSaleDiscountInBarcodeScale = 37101,
        /// 凌晨强制交接班："0"/空 关闭；"1" 00:00；"1|HH:mm"（或以 , ; 分隔）指定时间
        ForceHandoverInShifts = 36600,
        /// <summary>
        /// 新版裱花KDS："1" 开启（烘焙预订单新建、修改、取消时推送裱花通知）
        /// </summary>
        Baking_NewBakingKdsEnable = 36601,
        /// <summary>
        /// 快捷支付按钮 (the payment module's quick payment panel: the chosen pay method codes and custom
        /// coupons, see QuickPaymentService); 590 as in the other UserConfigKeys version (037).
        /// </summary>
        QuickPayments = 590,
        // Keys the external device module names (wt-backoffice4).
        /// <summary>
        /// 特价传秤: "1" 特价活动商品按特价下发到条码秤
        /// </summary>
        IsTSDiscountPrice = 39020,
        /// <summary>
        /// RFID新版核销: "1" 核销时填写备注并向服务端变更标签绑定状态
        /// </summary>
        RfidNewVersionOnOff = 39021,
        // Keys the system module's barcode scale settings name (wt-backoffice4).
        /// <summary>
        /// 称重识别码: "1-<code>" shows the code
        /// </summary>
        WeightedQrCodeRecognition = 39022,
        /// <summary>
        /// "1": the barcode scale format is the back office's (read-only 13/18 digit formats)
        /// </summary>
        SystemHideTcsBarcodeCorrelation = 39023,
        // Members the product module's F5 product search page names (053).
        强制显示套餐明细数量 = 37560,
        搜索商品模糊匹配 = 37561,
        开启标签V2 = 37562,
        收银扫套装显示子件 = 37563,
        // The store's stock-flow modes (a text holding "stockflowin" when stock flows take the supplier of the slip), read by the outbound order (053).
        PosouttypeVVV = 37564,
        /// <summary>开台人数可输入 0 ("1": the open-table window accepts zero guests; else at least one)</summary>
        ENABLE_CHINESE_FOOD_OPEN_SEATCOUNT_CAN_INPUT_ZERO = 36510,
        /// <summary>连台开台人数可输入 0 ("1": the linked-table open window accepts zero guests; else at least one)</summary>
        AllowZeroInput = 36511,
        /// 总部授权同品牌门店查询库存 ("1": the article-number stock grid may query the chain stores' stock, wt-ptshop)
        hqRetailAuthorizeSameBrandQueryStock = 36050,
        /// 新增商品默认厨打 ("1": a new product (the temporary dish) takes the kitchen printers by default, wt-ptmodel)
        New_Product_Default_Print_Tag = 37700,
        /// 订烤下单允许上级/同级/下级门店接单 ("1": the production departments are the parent, sibling and child stores, else the siblings only; wt-s7leisure)
        OrderingProcessingOrderAllowedOtherUser = 42301,
        /// 门店是否允许新增商品 ("0": the back office does not let the store create products; NoGoodsFoundViewModel, wt-s7leisure)
        IsAllowCreateProduct = 42302,
        /// 全部分次支付模式 ("1": merged paid held orders count wholly as unpaid, their payments are not summed; PaymentContext_ChineseFood, wt-s7payctx)
        IsFullPartialPaidMode = 42100,
        /// 商品标签组可见 ("0": the product settings hide the sales categories by product tag group, s7system)
        ProductTagGroupIsVisible = 42600,
        /// 自动识别完整条码 ("1": a fuzzy product search with several results picks the one whose barcode matches in full, s7system)
        ProductSearchFuzzyBarcodePrecision = 42601,
        /// 退菜必须填写原因 ("1": a dish is returned only with a reason or remark; the linked tables' detail checks it, s7chinese1 range)
        POS_Force_Fill_Refund_Remark = 42200,
        /// 清台打印结账单 ("1": clearing the linked tables prints their bill)
        ReceiptForDining = 42201,
        /// 允许查询精确称重值 ("1": a dish waiting to be weighed does not stop the table's checkout; the order screen's ConfirmTicket, i38a: next free)
        AllowQueryAccurateWeightValue = 42602,
        /// 收银质检 ("1": the table's checkout stops on a dish of a quality-reminded product not checked or failed; the order screen's ConfirmTicket)
        EnableAIQualityProductQueryCheck = 42603,
        /// 允许结账前多次支付 ("1": a table's order may be paid in several payments before checkout; the order screen's ConfirmTicket)
        AllowMultiplePayBeforeCheckout = 42604,
        /// 烘焙主题5 ("1": the web-order window checks an unpaid web order out on the payment page, not frmCashier; i37 range)
        IndustryExtender_BakeryTheme5 = 43700,
    }
}
