using PeltaLin.Infrastructure.Attributes;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 第二行业版本标识
    /// </summary>
    public enum SecondIndustryVersion
    {
        /// <summary>
        /// 医药健康（称重商品按重量打印标签）
        /// </summary>
        SecondIndustryForMedicineHealth = 41001,
        /// <summary>
        /// 默认,全部
        /// </summary>
        All = -1,
        VersionEdition2018090701 = 2018090701,
        /// <summary>
        /// 不做区分
        /// </summary>
        Normal = 0,
        /// <summary>
        /// 商超便利
        /// </summary>
        [EnumDescription("商超便利", 0)]
        Market = 1,
        /// <summary>
        /// 宠物医院
        /// </summary>
        [EnumDescription("宠物医院", 5)]
        PetHospital,
        /// <summary>
        /// 智慧农贸
        /// </summary>
        [EnumDescription("智慧农贸", 9)]
        AgriculturalTrade = 3,
        /// <summary>
        /// 生鲜超市
        /// </summary>
        [EnumDescription("生鲜超市", 9), EnumDescription("生鲜超市(大超版)", 9)]
        FreshMarket = 4,

        /// <summary>
        /// 产后恢复
        /// </summary>
        [EnumDescription("产后恢复", 4)]
        PostpartumRecovery = 5,

        /// <summary>
        /// 婴童游泳
        /// </summary>
        [EnumDescription("婴童游泳", 4)]
        BabySwimming = 6,

        /// <summary>
        ///  数码家电
        /// </summary>
        [EnumDescription("数码家电", 0)]
        DigitJuicer = 7,

        /// <summary>
        /// 美发
        /// </summary>
        [EnumDescription("美发", 8)]
        HairDresser = 8,

        /// <summary>
        /// 美容
        /// </summary>
        [EnumDescription("美容", 8)]
        Cosmetology = 9,

        /// <summary>
        /// 综合
        /// </summary>
        [EnumDescription("综合", 8)]
        Composite = 10,

        /// <summary>
        /// 中餐
        /// </summary>
        [EnumDescription("中餐", 1)]
        ChineseFood = 11,

        /// <summary>
        /// 精品百货
        /// </summary>
        [EnumDescription("精品百货", 0)]
        BoutiqueStores = 12,

        /// <summary>
        /// 母婴专卖
        /// </summary>
        [EnumDescription("母婴专卖", 4)]
        MotherAndBabyMonopoly = 13,

        /// <summary>
        /// 婴童棉品
        /// </summary>
        [EnumDescription("婴童棉品", 4)]
        BabyCottonProducts = 14,
        /// <summary>
        /// 童车玩具
        /// </summary>
        [EnumDescription("童车玩具", 4)]
        BuggiesToys = 15,
        /// <summary>
        /// 生鲜超市(鲜慧)
        /// </summary>
        [EnumDescription("生鲜超市(鲜慧版)", 9)]
        FreshMarketWisdom = 16,

        /// <summary>
        /// 社区生鲜超市
        /// </summary>
        [EnumDescription("社区生鲜", 9), EnumDescription("社区生鲜超市", 9)]
        CommunityFresh = 17,
        /// <summary>
        /// 卤味熟食
        /// </summary>
        [EnumDescription("卤味熟食", 9)]
        HalogenCookedFood = 18,
        /// <summary>
        /// 中式烘焙
        /// </summary>
        [EnumDescription("中式烘焙", 6)]
        ChineseBaking = 19,
        /// <summary>
        /// 水果门店
        /// </summary>
        [EnumDescription("水果门店", 9)]
        Fruit = 20,

        /// <summary>
        /// 散称零售
        /// </summary>
        [EnumDescription("散称零售", 9)]
        ScaleRetail = 21,

        /// <summary>
        /// 中老年行业
        /// </summary>
        [EnumDescription("中老年行业", 4)]
        OldPeople = 22,
        随心搭 = 23,
        Reservation = 24,
        GuiderPerformance = 25,
        Unassigned = 26,
        Restaurant_RestaurantPad = 27,
        ENTERPRISE_RETAIL_STANDARD = 28,
        KoreanCustomer = 29,
        MobileShop = 30,
        SydaVo = 31,
        fashion = 32,
        GlassFrame = 31001,
        Cafe = 34004,
        Logistics = 34002,
        i7 = 34003,
        Portuguese = 33,

        // Members the ticket module (063) names.
        Beauty = 27001,
        Export_Avon = 27002,
        Export_HuaZhuang = 27003,

        // Versions the payment page names.
        BubbleTea = 31101,

        // Versions the scale tool (071) names.
        社区生鲜 = 36005,
        // Members the shoppingcart module (052) names.
        HotelBeautySalon = 27004,
        PrinterPackage = 27005,
        Clinic = 27006,

        // Versions the payment page names.
        AUTO_PARTS = 31002,
        Bakery = 36010,
        PorkStall = 37001,

        /// <summary>
        /// 鞋 (the customer settings default persistent member details on for it)
        /// </summary>
        Shoes = 38501,

        /// <summary>
        /// 批发专业版 (its fixed cart panel is set by the platform)
        /// </summary>
        WholesaleIdustry_Pro = 38502,

        // Version the member details (054) names (wt-members2).
        BabyTopSilver = 33001,
        // Members the payment module names (entrances of the real-estate sales edition); next free small numbers.
        房地产置业顾问入口 = 34,
        购房凭证入口 = 35,
        /// <summary>
        /// 数码（退货界面弹出数字输入框开关）
        /// </summary>
        Numeral = 37601,
        /// <summary>
        /// 序列号商品（退货界面显示序列号列）
        /// </summary>
        evsaria = 37602,
        /// <summary>
        /// 餐饮社区 (the category selector shows the quick keyboard for it, as for the restaurant)
        /// </summary>
        CateringCommunity = 37111,
        // Spa under the beauty industry (the system module's ticket settings hide the people-count switch for it) (wt-backoffice4).
        Spa = 39020,
        // Workbench second industries the scale transfer screen names (wt-backoffice4).
        GZT_超市便利 = 39021,
        MobaSance工作台 = 39022,
        集团现制 = 39023,
        // Members the product module's F5 product search page names (053).
        纹身 = 37550,
        婚纱 = 37551,
        礼服 = 37552,
        摄影写真 = 37553,
        /// <summary>
        /// The Dremcor menu edition (the selling page shows the scale panel under the products, wt-ptshop)
        /// </summary>
        DremcorMenu = 36001,
        /// <summary>
        /// 全功能升级 and 商店: the sub-editions the product editor window lays out with the fresh price editor (wt-ptshop)
        /// </summary>
        全功能升级 = 36002,
        商店 = 36003,
        /// <summary>
        /// The sales sub-edition (the article-number stock grid shows the unit beside the spec, wt-ptshop)
        /// </summary>
        SalesIndustry = 36004,
        Imports = 39024,
        /// <summary>
        /// 箱酒品牌 (the case-wine brand sub-edition: price-tag rows show the unit with the base unit on it; wt-s7leisure)
        /// </summary>
        箱酒品牌 = 42303,
        // Second versions the system module's product settings name (s7system).
        Restaurant_Lunchbox = 42600,
        Retail = 42601,
        // Second versions the system module's label print settings name (s7system).
        水果生鲜 = 42602,
        乡村超市 = 42603,
        // The leisure second version (the settings list gives it blind scan, s7system).
        Leisure = 42604,
    }
}
