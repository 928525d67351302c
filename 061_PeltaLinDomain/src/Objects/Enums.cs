using System;
using PeltaLin.Infrastructure.Attributes;

namespace PeltaLin.Domain.Objects
{
    public enum IndustryVersion
    {
        /// <summary>
        /// 珠宝（跨店KDS）
        /// </summary>
        Jewellery = 41001,
        /// <summary>
        /// 批发 (the secondary screen's fixed cart and weight settings name it)
        /// </summary>
        Industry_Wholesale = 38501,
        /// <summary>
        /// All and Initializing are negative so they never clash with a real edition; only values
        /// from 0 up carry a display description.
        /// </summary>
        All = -2,
        Initializing = -1,
        RetailGift = 113,
        /// <summary>
        /// Each real edition has an EnumDescription holding the name shown to the user, so a new
        /// edition needs one as well.
        /// </summary>
        [EnumDescription("零售版")]
        Retail = 0,
        [EnumDescription("餐饮版")]
        Catering = 1,
        [EnumDescription("服装版")]
        Apparel = 2,
        [EnumDescription("生活服务")]
        LifeService = 3,
        [EnumDescription("母婴版")]
        MotherAndBaby = 4,
        [EnumDescription("宠物版")]
        Pet = 5,
        [EnumDescription("烘焙版")]
        Baking = 6,
        [EnumDescription("艺培版")]
        Piano = 7,
        [EnumDescription("美业版")]
        Leisure = 8,
        [EnumDescription("生鲜称重")]
        Fresh = 9,
        [EnumDescription("中餐")]
        ChinaeseFood = 10,
        [EnumDescription("中餐")]
        ChineseFood = ChinaeseFood,
        Normal = 11,
        StandardBase = 12,
        KeBiYi = 13,
        Bar = 14,
        LightDining = 15,
        FastFood = 16,
        Supermarket = 17,
        Kiosk = 18,
        TakeOutRetail = 19,
        TC = 20,
        SelfService = 21,
        QuickMeal = 22,
        HuiYueYin = 23,
        Coffee = 24,
        WaterBar = 25,
        Restaurant = 26,
        Default = 27,
        Auto = 28,
        Golf = 29,
        Goods = 30,
        RCK = 31,
        TCM = 32,
        Health = 33,
        Agricultural = 34,
        CBD = 35,
        Express = 36,
        IMEI = 37,
        Immediacy = 38,
        KimMyungPin = 39,
        OnlyRetail = 40,
        Pharmacy = 41,
        PizzaHotPot = 42,
        RestaurantReception = 43,
        RetailEnterprise = 44,
        SelfServiceMachine = 45,
        Shoe = 46,
        Standard = 47,
        ShoppingMall = 48,
        ShoppingMallBeta = 49,
        ShopStandardProExceptFreeA = 50,
        Restaurant3 = 51,
        KTV = 52,
        SPA = 53,
        Medical3 = 54,
        PNM = 55,
        HuiQinLeisure = 56,
        EldeTo = 57,
        ShowPos = 58,
        SNACK_CATERING = 59,
        XieKe = 60,
        PeltaLin = 61,
        电竞 = 62,
        超市旧 = 63,

        // Members the ticket module (063) names.
        BH = 27001,
        CYWW = 27002,
        Massage = 27003,
        Export = 27004,
        KBBeauty = 27005,
        Food = 27006,
        DiningIndustry = 27008,
        Swimming = 27009,
        WellnessCenter = 27010,
        RestaurantBill = 27011,
        List = 27012,
        GeneralFreshIndustryVersion = 27013,
        CommerceComputerProductsIndustryVersion = 27014,
        VenusElectronicPosIndustryVersion = 27015,

        // Members the shoppingcart module (052) names.
        Hotel = 27016,
        Outlet = 27017,
        Package = 27018,
        EntirelyRetailIndustry = 27019,
        AppointmentV2 = 64,
        Brazilbarbershop = 65,
        CounterBusiness = 66,
        OrnamentalGardener = 67,

        // Versions the payment module names.
        AdvancedRestaurant=101,
        CateringCMS=102,
        FlowerShop=103,
        FoodForTakeOutOrders=104,
        FoodWholesale=105,
        Intelligent=106,
        NightClub=107,
        PettyCash=108,
        StoreRetail=109,
        StoredValue=110,
        SERVERETAIL=111,
        通用鲁大师版=112,
        MedicalBeauty = 31001,
        FreshGoodsPlan = 31002,
        Community = 31003,
        V2_Retail_asstandard = 31004,
        Rice = 31005,
        Hardware = 31006,
        BabyProduct = 31007,
        ApparelAccessories = 31008,
        CHINESE_WESTERN,
        HealthHotpot,
        QuickLunch,
        Rapids,
        Takeaway,
        批发,
        Full,
        Common,
        CatteringPay2,
        CatteringPay,

        // Members the ticket module (063) names.
        VersionDiscount = 114,
        // Versions the scale tool (071) names.
        Scale = 115,
        餐百便利 = 116,
        General = 34011,
        Version1 = 34012,
        Cafe = 117,
        // Versions the message-notice settings (017) name.
        TEA = 118,
        BEVERAGE_FOOD = 119,
        // Versions the web-order platform settings (048) name.
        焦作 = 120,
        专用版 = 121,
        /// <summary>
        /// 餐饮帮 (a catering edition; the table minimum-fee rule applies to it with the PorkStall second industry)
        /// </summary>
        CyBang = 37001,
        // Members the PosTouch pages and their sync/print code name (wt-ptcore2).
        Yding = 34500,
        // Version the PosTouch gift platter selector names (its background).
        RestaurantPet = 122,
        // Version the PosTouch gift platter's new-category node names (its big category).
        SuitingRetailApp = 123,

        // Members the PosTouch pages and their sync/print code name (wt-ptcore2).
        HOME = 34501,
        FLOWER = 34502,
        SPORT = 34503,
        DRINK = 34504,
        OTHER = 34505,
        // Members the report module (046) names (wt-backoffice3).
        GuoKa = 201,
        Supper = 202,
        Canteen = 203,

        // Versions the member details and recharge screens (054) name (wt-members2).
        Mei = 205,
        Medical = 206,
        SelfOrder = 207,
        FastMode = 208,
        QSR = 209,
        Everlasting = 210,
        Intigent_Hotel = 211,
        Err = 212,
        // Member the payment module names (the real-estate sales edition shows the shopping card and pass payments always); next free small number.
        房地产销售系统 = 204,
        // 特价机 (the special-price edition; the LCD monitor service queues cart events only for it); next free small number.
        TJJ = 213,
        // 多开 (the multi-open edition; the ticket settings group of the system module shows its order-type defaults and pending switch); next free small number (wt-backoffice4).
        多开 = 214,
        // 工作台 and 冰淇淋 editions (the scale transfer screen limits their barcode scales); next free small numbers (wt-backoffice4).
        GZT = 215,
        BingQiLin = 216,
        // Editions the system module's ticket print settings name; next free small numbers (wt-backoffice4).
        云服务 = 217,
        便利店 = 218,
        智能餐饮 = 219,
        大型零售 = 220,
        torrato = 221,
        // Editions the system module's barcode scale settings name; next free small numbers (wt-backoffice4).
        Warehouse = 222,
        JewelryExternal = 223,
        Shopping = 224,
        Butcher = 225,
        // Members the product module (053) names.
        O2OScaleShoothing = 37550,
        服装批发 = 37551,
        NoodlesProcessing = 37552,
        PokeSalon = 37553,
        酸奶店 = 37554,
        汽车经销 = 37555,
        SmartRetail = 37556,
        GJL = 37557,
        // The reception edition's second version (the bakery deposit form takes its cake orders as the baking edition does); next free small number.
        ReceptionV2 = 226,
        // Editions the selling page's center layout names (DremcorV3 shows the scale panel under the products, MengDianPro no menu); next free small numbers (wt-ptshop).
        DremcorV3 = 227,
        MengDianPro = 228,
        // Editions the article-number stock grid names (men's wear like the apparel edition; wholesale by unit shows the unit beside the spec); next free small numbers (wt-ptshop).
        MensWearIndustry = 229,
        WholesaleUnit = 230,
        // The PC client edition (the system module's branch device settings); next free small number (wt-backoffice4).
        PC客户端 = 232,
        // The edition whose upgrade card shows the mini-program code (ICRM_MiniAppServices); next free small number (wt-backoffice4).
        ShopPLus = 233,
        // The food and drink edition the Alipay touch pay service names (its market sub-edition reads the touch setting of industry "1"); next free small number (wt-payment5).
        FoodAndDrink = 231,
        // The stationery edition (its electronic scale settings add tare and continuous weighing); next free small number (wt-backoffice4).
        stationerySpecialty = 234,
        // No edition chosen, and the to-business quick-return edition (the goods-received screen (053) syncs the product life cycle without an edition and offers purchase history and one-piece scans to KToB); main's largest small value 234 + 61.. (s7inventory).
        None = 295,
        KToB = 296,
        // The snooker and net-cafe editions (the leisure stock selector shows the leisure background on them); main's largest + 51.. (wt-s7leisure).
        SNOOKER = 285,
        NETCAFE = 286,
        // Editions the goods-in screen's "no product found" opens the fresh product editor for (wt-s7leisure).
        MajorIndustry = 287,
        ChineseMedicineIndustry = 288,
        // The case-wine edition (the till's older price-tag rows show the unit with the base unit on it; wt-s7leisure).
        箱酒专版 = 289,
        // Editions the system module's product settings name (main style, search mode, display mode); main's largest small value 234 + 71.. (s7system).
        Unknow = 305,
        Chain = 306,
        GeneralMerchandise = 307,
        Stocktaking = 308,
        Tally = 309,
        // Editions the system module's label print settings name (s7system).
        电子产品 = 310,
        生产包装 = 311,
        // The laundry edition (the settings list gives it blind scan and RFID basket recognition, s7system).
        Laundry = 312,
        // The appointment edition (the web-order window checks an unpaid web order out on the payment page for it); next free small number (i37).
        IndustryVersionAppointment = 313,
    }
    public delegate void InitOrderEventHandler(object sender, InitOrderEventArgs e);
    /// <summary>
    /// Flags enum: values are distinct bits so modifiers combine, e.g. Ctrl | Shift = 6 and Alt |
    /// Ctrl | Shift = 7.
    /// </summary>
    [Flags]
    public enum KeyModifiers
    {
        None = 0,
        Alt = 1,
        Ctrl = 2,
        Shift = 4,
        /// <summary>
        /// Any new modifier must take the next unused bit (16), not 9 or 10, or combined values
        /// become ambiguous.
        /// </summary>
        WindowsKey = 8
    }
    /// <summary>
    /// The values are not contiguous: Delete is -1 and 3 is skipped, so code must not treat the
    /// states as an ordered range or index by them.
    /// </summary>
    public enum KitchenOrderState
    {
        Normal = 0,
        Modify = 1,
        Delete = -1,
        Quick = 2,
        ChangeTable = 4,
        Prepare = 5,
        Serve = 6,
        /// <summary>
        /// 延后制作（单独发给KDS）
        /// </summary>
        DelayedProduction = 7,

        // Member the ticket module's urge meal (063) names: the table number of the order was updated.
        UpdatedTableNumber = 27001,

        // Member the web order module's cross-store kitchen print names (a confirmed web order sent to the kitchen); next free small number (wt-backoffice4).
        Confirmed = 8,

        // Members the web-order sync notices name for the kitchen print of an online order (new order, meal number, label, waiting to complete); main's largest + 1.. (wt-s7web).
        NEW_ORDER = 27002,
        FETCH_MEALS_NUMBER = 27003,
        LABEL = 27004,
        WAIT_COMPLETE = 27005,
        // 叫起 (the held dishes called up), which the linked tables' detail sends to the kitchen; next free small number in the s7chinese1 range.
        Back = 27032,
    }
    /// <summary>
    /// 标签类型
    /// </summary>
    public enum LabelType
    {
        /// <summary>
        /// 商品
        /// </summary>
        Procut = 0,
        /// <summary>
        /// 收银标签
        /// </summary>
        Cashier = 1,
        /// <summary>
        /// 预包装商品
        /// </summary>
        PrePackage = 2,

        PriceTag = 3,
    }
    [Serializable]
    public enum LogLevel
    {
        Normal = 0,
        High = 1,
        Low = 2,
        Upload = 3,
        Uploaded = 4
    }
    [Serializable]
    internal enum LogType
    {
        Error = 0,
        Info = 1
    }
    /// <summary>
    /// UnKnow has no explicit value and so is 0, the default of an unset field; the members after
    /// it take 1 to 4 in declaration order.
    /// </summary>
    public enum MainViewType
    {
        UnKnow,
        /// <summary>
        /// 商超
        /// </summary>
        Retail,
        /// <summary>
        /// 餐饮
        /// </summary>
        Catering,
        /// <summary>
        /// 零售版(新UI)
        /// </summary>
        RetailDark,
        /// <summary>
        /// 餐饮版(新UI)
        /// </summary>
        RetailLight,
        /// <summary>
        /// 扫码模式 (the product settings offer the click-product option to the chain edition in it); main's largest 4 + 71 (s7system)
        /// </summary>
        ScanCodeModel = 75
    }
    /// <summary>
    /// Self (0) and SELF (6) are separate members that differ only by case, so compare by value and
    /// not by name without case.
    /// </summary>
    public enum LogisticsPlatform
    {
        //自行配送
        Self = 0,
        DADA = 1,
        FengNiao = 2,
        KFW = 3,
        ShunFeng = 4,
        FengNiaoPaoTui = 5,
        SELF = 6,
        MeiTuanPeiSong = 7,
        ShanSong = 8,
        UUPT = 9,
        MYT = 10,
        FNKA = 11,
        /// <summary>
        /// CaiNiaoGuoGuo sits at 200, apart from the 0 to 11 run; it is not the next number in
        /// sequence.
        /// </summary>
        CaiNiaoGuoGuo = 200

    }
    public enum MenuCategory
    {
        Else = 0,
        CashierManagement = 1,
        ProductManagement = 2,
        Stock = 3,
        Constant = 4,
        Bar = 5,
        POS = 6,
        BasicModule = 7,
        EmployeeRelevant = 8,
        ToolButton = 9,
        // Categories the web-order module (048) files its menus under.
        Management = 10,
        ProductOrder = 11,
        // Categories the report module (046) files its menus under.
        OperationalReport = 12,
        CanteenOrderingAllocationReplenishment = 13,
    }
    /// <summary>
    /// Ids are not assigned in order: 17 and 43 to 50 are unused, the ranges 66 to 75 and 101 to
    /// 120 are interleaved, and 600, 9999 and 10000 stand alone. Check for an existing value before
    /// adding one.
    /// </summary>
    public enum MenuIds
    {
        PluginMenuItem = 9999,
        None = 0,
        Handover = 1,
        AddCustomer = 2,
        SalesTicket = 3,
        Refund = 4,
        Stocktaking = 5,
        Arrival = 6,
        Transfer = 7,
        AddInventory = 8,
        ProductRequest = 9,
        EditProduct = 10,
        Setting = 11,
        OpenCashbox = 12,
        DiscardInventory = 13,
        Produce = 14,
        SellOff = 15,
        Help = 16,
        PrepaidCard = 18,
        Appointment = 19,
        PetFoster = 20,
        PromotionCoupon = 21,
        FullMenus = 22,
        PrePackage = 23,
        CustomService = 24,
        MessageCenter = 25,
        UsingTable = 26,
        InventoryCheck = 27,
        WriteOff = 28,
        ProductPriceSchedule = 29,
        WriteNumber = 30,
        PetDiagnosis = 31,
        Pack = 32,
        NewWholesaleOrder = 33,
        MemberPayUpgrade = 34,
        OpenManage = 35,
        RapiCashier = 36,
        GiftPlatter = 37,
        RechargeCard = 38,
        ChangeCashier = 39,
        DailySummary = 40,
        Distributer = 41,
        BeverageDeposit = 42,
        WebOrderMsg = 43,
        ProductOrderEntry = 51,
        FastTransScale = 52,
        LabelPriceTag = 53,
        PromotionLead = 54,
        OutboundOrder = 55,
        CustomerLose = 56,
        HotKeys = 60,
        AddProduct = 61,
        CreditOrderRepayment = 62,
        CloseApp = 63,
        ProductSeparable = 64,
        WholesaleMode = 65,
        /// <summary>
        /// 101 to 104 are table operations, as the trailing notes show.
        /// </summary>
        ChaiTai = 101,//拆台
        LorroDor = 102,//联台
        HuanTai = 103,//换台
        AdditionalOrder = 104,//加单
        CashFlow = 105,
        UploadTicket = 106,
        QuickOrder = 107,
        FastScanCouponAddPlaceOrder = 108,
        CommonProduct = 66,
        ExpressServiceManage = 109,
        TemporaryTicket = 67,
        Invoicing = 600,
        BatchRecharge = 10000,
        StockOccupation = 110,
        DataSync = 68,
        Deposit = 120,
        RFIDWriteOff = 69,
        AIProduct = 70,
        ProductSort = 71,
        RFIDManualBind = 72,
        Report = 73,
        ProductManage = 74,
        PreBookingOrder = 75,
        TableOptLog = 111,
        DeviceManage = 112,
        ClientSystemSettingPlan = 113,
        CommunityGroupPurchaseOrder = 114,
        MealCompleteByCode = 115,
        DiscountCodePrint = 116,

        // Member the beverage deposit module (050) names.
        MainMenu_BeverageDeposit = 27101,

        // Members the shoppingcart module (052) names (the cart's order actions).
        OpenShoppingCartItemTakeOrderDialog = 27201,
        OpenShoppingCartItemSelfServiceOrderDialog = 27202,
        OpenShoppingCartItemServiceCallDialog = 27203,
        // Menu the report module (046) registers (wt-backoffice3).
        IntelligentOrderingAllocationReplenishment = 36500,
    }
    public enum MenuMode
    {
        MainMenu = 1,
        ShortcutMenu = 2,
        ShortcutMenuEdit = 3
    }
    /// <summary>
    /// These strings are used as identifiers, so they must match exactly.
    /// </summary>
    public static class MessageComponentIds
    {
        /// <summary>
        /// 提醒模块Id
        /// </summary>
        public const string ServiceReminder = " PeltaLin.Domain.Services.Implementations.ServiceReminder";
        /// <summary>
        /// 打印失败模块Id
        /// </summary>
        public const string PrintHistory = "PeltaLin.MessageCenterModule.PrintHistory";
    }
    /// <summary>
    /// Each value is the group number times 1000 plus a sequence number, and the group is repeated
    /// as the second EnumDescription argument, e.g. 3008 is group 3, entry 8.
    /// </summary>
    public enum MessageNoticeSubType
    {
        Default = 0,

        #region 库存消息 = 2
        /// <summary>
        /// 调货单
        /// </summary>
        [EnumDescription("调货单", 2)]
        TransferOrder = 2001,
        /// <summary>
        /// 进货单
        /// </summary>
        [EnumDescription("进货单", 2)]
        PurchaseOrder = 2002,
        /// <summary>
        /// 订货单
        /// </summary>
        [EnumDescription("订货单", 2)]
        RequestOrder = 2003,
        /// <summary>
        /// 调拨退货出库单
        /// </summary>
        [EnumDescription("调拨退货出库单", 2)]
        StockFlowOutReturnNotify = 2004,
        /// <summary>
        /// 拒绝调拨退货通知
        /// </summary>
        [EnumDescription("拒绝调拨退货通知", 2)]
        RefuseStockFlowOutReturnNotify = 2005,
        #endregion
        #region 外卖消息 = 3
        /// <summary>
        /// 外卖订单
        /// </summary>
        [EnumDescription("外卖订单", 3)]
        NetworkOrder = 3001,
        /// <summary>
        /// 饿了么外卖订单
        /// </summary>
        [EnumDescription("饿了么外卖订单", 3)]
        EleNetworkOrder = 3002,

        /// <summary>
        /// 美团外卖订单
        /// </summary>
        [EnumDescription("美团外卖订单", 3)]
        MeiTuanNetworkOrder = 3003,

        /// <summary>
        /// 取消外卖订单
        /// </summary>
        [EnumDescription("取消外卖订单", 3)]
        CancelNetworkOrder = 3004,

        /// <summary>
        /// 网单未发货
        /// </summary>
        [EnumDescription("网单未发货", 3)]
        UnshippedNetworkOrder = 3005,

        /// <summary>
        /// 订单取消配送
        /// </summary>
        [EnumDescription("订单取消配送", 3)]
        NetworkOrderCancelDelivery = 3006,

        /// <summary>
        /// 订单地址超出配送范围
        /// </summary>
        [EnumDescription("订单地址超出配送范围", 3)]
        BeyondDistributionScope = 3007,
        /// <summary>
        /// 网单退货
        /// </summary>
        [EnumDescription("网单退货", 3)]
        ReturnWebOrder = 3008,
        /// <summary>
        /// 口碑外卖订单
        /// </summary>
        [EnumDescription("口碑外卖订单", 3)]
        KouBeiNetworkOrder = 3009,
        /// <summary>
        /// 网单预约提醒
        /// </summary>
         [EnumDescription("网单预约提醒", 3)]
        ProductOrderAppointmentNotice = 3010,

        /// <summary>
        /// 抖音提醒
        /// </summary>
         [EnumDescription("抖音提醒", 3)]
         ObbeVanNetworkOrder = 3011,

         /// <summary>
         /// 京东秒送提醒
         /// </summary>
         [EnumDescription("京东秒送提醒", 3)]
         JingDongNetworkOrder = 3012,

         /// <summary>
         /// 饿了么拒绝配送
         /// </summary>
         [EnumDescription("饿了么拒绝配送", 3)]
         OrderDeliveryDowngrade = 3013,
        /// <summary>
        /// 网络订单已支付
        /// </summary>
        [EnumDescription("网络订单已支付", 3)]
        WebOrderOrderPaied = 3014,
        /// <summary>
        /// 网络订单退款申请
        /// </summary>
        [EnumDescription("网络订单退款申请", 3)]
        WebOrderRefundRequest = 3015,
        /// <summary>
        /// 网络订单已取消
        /// </summary>
        [EnumDescription("网络订单已取消", 3)]
        WebOrderOrderCancelled = 3016,
        /// <summary>
        /// 网络订单已退款
        /// </summary>
        [EnumDescription("网络订单已退款", 3)]
        WebOrderOrderRefunded = 3017,
         [EnumDescription("接单通知", 3)] OrderNotice = 3018,
         [EnumDescription("配送通知", 3)] DispatchingNotice = 3019,
         [EnumDescription("网单消息提醒", 3)] NetOrderMgsNotice = 3020,
         [EnumDescription("网单异常提醒", 3)] NetOrderOrderExceptionNotice = 3021,

        #endregion

        #region 预约消息 = 6
        /// <summary>
        /// 预约提醒
        /// </summary>
        [EnumDescription("预约提醒", 6)]
        AppointmentNotice = 6001,
        /// <summary>
        /// 预约取消提醒
        /// </summary>
        [EnumDescription("预约取消提醒", 6)]
        AppointmentCancelNotice = 6002,
        /// <summary>
        /// 课程提醒
        /// </summary>
        [EnumDescription("课程提醒", 6)]
        CourseNotice = 6003,
        #endregion

        #region 账期消息 = 9
        /// <summary>
        /// 账期消息
        /// </summary>
        [EnumDescription("账期提醒", 9)]
        ChargeOrderNotice = 9001

        #endregion
        ,
        #region 打印消息 = 12
        /// <summary>
        /// 打印消息
        /// </summary>
        [EnumDescription("打印失败提醒", 12)]
        PrintFailedMessage = 10001

        #endregion
        ,
        #region 半成品消息 = 16
        /// <summary>
        /// 半成品提前提醒
        /// </summary>
        [EnumDescription("半成品提前提醒", 16)]
        SemiFinishedRemind = 16001,
        /// <summary>
        /// 半成品到时提醒
        /// </summary>
        [EnumDescription("半成品到时提醒", 16)]
        SemiFinishedOverdueRemind = 16002,
        #endregion

        #region 主机消息 = 17
        /// <summary>
        /// 主机消息
        /// </summary>
        [EnumDescription("主机消息提醒", 17)]
        HostSyncMessage = 17001,
        #endregion
        Miscellaneous_Common = 18001,
        Miscellaneous_Error = 18002,
        [EnumDescription("顾客取酒通知", 18)] RequestForBev = 18003,
    }
}
