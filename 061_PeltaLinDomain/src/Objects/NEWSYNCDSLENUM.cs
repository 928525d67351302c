using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// The enum is Serializable and every member has a fixed number, so a stored value depends on
    /// that number and existing numbers must not change.
    /// </summary>
    [Serializable]
    public enum NEWSYNCDSLENUM
    {
        /// <summary>
        /// 同步的商品分类(品类)
        /// </summary>
        SyncCategory = 0,
        /// <summary>
        /// This member has no summary; its meaning comes only from the name.
        /// </summary>
        SyncCategoryOption = 1,
        /// <summary>
        /// 同步的商品
        /// </summary>
        SyncProduct = 2,
        /// <summary>
        ///同步商品图片
        /// </summary>
        SyncProductImage = 3,
        /// <summary>
                          /// 同步商品自定义口味
                          /// </summary>
        SyncProductOption = 4,
        /// <summary>
                               /// 同步的商品属性项目
                               /// </summary>
        SyncProductAttribute = 5,
        /// <summary>
                                      /// 同步的商品属性项目值映射（属性-属性值映射）
                                      /// </summary>
        SyncProductAttributeMapping = 6,
        /// <summary>
        /// 同步的商品属性打包
        /// </summary>
        SyncProductAttributePackage = 7,
        /// <summary>
                /// 同步的商品项目信息（明档餐饮）
                /// </summary>
        SyncCaseProductItem = 8,
        /// <summary>
        /// 同步的收银员档案
        /// </summary>
        SyncCashier = 9,
        /// <summary>
        /// 收银员账号
        /// </summary>
        SyncCashierAuth = 10,
        /// <summary>
        /// 同步的导购员档案
        /// </summary>
        SyncGuider = 11,
        /// <summary>
        /// 同步的供应商档案
        /// </summary>
        SyncSupplier = 12,
        /// <summary>
        /// 订餐点菜同步的区域信息
        /// </summary>
        SyncRestaurantArea = 13,
        /// <summary>
        ///  同步的桌位信息
        /// </summary>
        SyncRestaurantTable = 14,
        /// <summary>
        /// 同步的返现促销
        /// </summary>
        SyncPromotionCashBack = 15,
        /// <summary>
        /// 同步的组合促销方案（营销活动）
        /// </summary>
        SyncPromotionComboGroup = 16,
        /// <summary>
                                        /// 同步的组合促销组合（营销活动）
                                        /// </summary>
        SyncPromotionCombo = 17,
        /// <summary>
        /// 同步的赠品促销
        /// </summary>
        SyncPromotionGift = 18,
        /// <summary>
        /// 同步的商品折扣
        /// </summary>
        SyncPromotionProductDiscount = 19,
        /// <summary>
        /// 同步的商品兑换促销
        /// </summary>
        SyncPromotionProductRedemption = 20,
        /// <summary>
        /// 同步的特价活动分组
        /// </summary>
        SyncPromotionSecondProductHalfPriceGroup = 21,
        /// <summary>
        /// 同步的特价活动
        /// </summary>
        SyncPromotionSecondProductHalfPrice = 22,
        /// <summary>
        /// 同步的优惠券细则规则
        /// </summary>
        SyncPromotionRule = 23,
        /// <summary>
        /// 同步的优惠券
        /// </summary>
        SyncPromotionCoupon = 24,
        /// <summary>
        /// 同步的卡券
        /// </summary>
        SyncPassProduct = 25,
        /// <summary>
        /// 同步客户卡券
        /// </summary>
        SyncCustomerPassProduct = 26,
        /// <summary>
        /// 同步的储值规则
        /// </summary>
        SyncCustomerPointRule = 27,
        /// <summary>
        /// 同步的服务项目（公共属性）
        /// </summary>
        SyncProductCommonAttribute = 28,
        /// <summary>
        /// 同步的积分兑换设置
        /// </summary>
        SyncCustomerPointExchangeProduct = 29,
        /// <summary>
        /// 同步的自定义支付方式
        /// </summary>
        SyncCustomPayMethod = 30,
        /// <summary>
        /// 同步的支付渠道开关
        /// </summary>
        SyncPayMethodSwitch = 31,
        /// <summary>
        /// 卡券联盟码/其他 ：默认不同步 只在特定门店同步
        /// </summary>
        SyncPromotionCouponAlliance = 32,
        /// <summary>
        /// 个人偏好设置配置
        /// </summary>
        SyncUserOption = 33,
        /// <summary>
        /// 同步的收银员
        /// </summary>
        SyncUser = 34,
        /// <summary>
        /// 同步的加价购活动
        /// </summary>
        SyncPromotionOptionPackage = 35,
        /// <summary>
        /// 同步的档口打印规则
        /// </summary>
        SyncCate = 40,
        /// <summary>
        /// 同步的打印机
        /// </summary>
        SyncUserPrinter = 41,
        /// <summary>
        /// 同步的多规格单位设置
        /// </summary>
        SyncProductUnit = 42,
        /// <summary>
        /// 同步的多规格单位换算关系
        /// </summary>
        SyncProductUnitExchange = 43,
        /// <summary>
        /// 同步的收支类型
        /// </summary>
        SyncIncomeExpensesType = 44,
        /// <summary>
        /// 同步的报损原因
        /// </summary>
        SyncDiscardReason = 45,
        /// <summary>
        /// 同步的挂账规则
        /// </summary>
        SyncChargeRule = 46,
        /// <summary>
        /// 同步的购物卡规则
        /// </summary>
        SyncShoppingCardRule = 47,
        /// <summary>
        /// 同步的购物卡充值条件
        /// </summary>
        SyncShoppingCardBasis = 48,
        /// <summary>
        /// 用户个性化配置数据
        /// </summary>
        SyncUserConfig = 49,
        /// <summary>
        /// 客户档案标签
        /// </summary>
        SyncCustomerTag = 50,
        /// <summary>
        /// 客户档案列表自定义标签类型
        /// </summary>
        SyncCustomerManagement = 51,
        /// <summary>
        /// 收银员管理扩展属性
        /// </summary>
        SyncCashierExt = 52,
        /// <summary>
        /// 同步的商品兑换促销分组
        /// </summary>
        SyncPromotionProductRedemptionGroup = 53,
        /// <summary>
        /// 同步的商品兑换促销
        /// </summary>
        SyncPromotionProductRedemptionNew = 54,
        /// <summary>
        /// 商品价格
        /// </summary>
        SyncProductPrice = 55,
        /// <summary>
        /// 第二屏幕广告同步
        /// </summary>
        SyncSecondScreenAD = 56,
        /// <summary>
        /// 营养元素同步
        /// </summary>
        SyncNutrient = 57,
        /// <summary>
        /// 商品-营养元素对应关系同步
        /// </summary>
        SyncProductNutrient = 58,
        /// <summary>
        /// Values 59 to 62 have no summaries. SyncNone sits in the middle of the range, not at
        /// zero, so a zeroed field means SyncCategory, not SyncNone.
        /// </summary>
        SyncSelfServiceOrder = 59,
        SyncSelfServiceOrderItem = 60,
        SyncCategoryPointRule = 61,
        /// <summary>
        /// SyncNone is 62; a check against 0 does not test for "none".
        /// </summary>
        SyncNone = 62,

        /// <summary>
        /// 批发零售明档同步指令
        /// </summary>
        SyncCaseProductItemForRetail = 63,
        /// <summary>
        /// 挂账请客规则 - 充赠关系同步指令
        /// </summary>
        SyncChargeRuleGiftItem = 64,
        /// <summary>
        /// 预付卡同步指令
        /// </summary>
        SyncPrepaidCardRule = 65,
        /// <summary>
        /// 打印机Logo设置
        /// </summary>
        SyncPrinterImage = 66,
        /// <summary>
        /// 商品会员定价
        /// </summary>
        SyncProductCustomerPrice = 67,
        /// <summary>
        /// 商品选择规则
        /// </summary>
        SyncPromotionProductSelectionRule = 68,
        /// <summary>
        /// 商品选择规则项目
        /// </summary>
        SyncPromotionProductSelectionRuleItem = 69,
        /// <summary>
        /// 商品标签
        /// </summary>
        SyncProductTag = 70,
        /// <summary>
        /// 商品标签关系映射
        /// </summary>
        SyncProductTagMapping = 71,
        /// <summary>
        /// 商品标签拓展
        /// </summary>
        SyncProductTagExt = 72,
        /// <summary>
        /// 小票底联标签
        /// </summary>
        SyncUserTicketTag = 73,
        /// <summary>
        /// 【宠物医疗APP】宠物类型管理
        /// </summary>
        SyncPetType = 74,
        /// <summary>
        /// 【宠物医疗APP】宠物医院群基础信息
        /// </summary>
        SyncPetHospitalGroup = 75,
        /// <summary>
        /// 导购员标签
        /// </summary>
        SyncGuiderTag = 76,
        /// <summary>
        /// 导购员标签分组
        /// </summary>
        SyncGuiderTagGroup = 77,
        /// <summary>
        /// 导购员标签映射
        /// </summary>
        SyncGuiderTagMapping = 78,
        /// <summary>
        /// 导购商品选择规则项
        /// </summary>
        SyncGuiderProductSelectionRuleItem = 79,
        /// <summary>
        /// 商家预约
        /// </summary>
        SyncAppointment = 80,
        /// <summary>
        /// 商品批次
        /// </summary>
        SyncProductBatch = 81,
        /// <summary>
        /// 次卡促销适用项目
        /// </summary>
        SyncPassProductPromotion = 82,
        /// <summary>
        /// 门店收银员绑定的固定支付方式
        /// </summary>
        SyncUserFixedPayMethod = 83,
        /// <summary>
        /// 会员标记组
        /// </summary>
        SyncCustomerTagGroup = 84,
        /// <summary>
        /// 第N件X折促销规则
        /// </summary>
        SyncPromotionGradientDiscount = 85,
        /// <summary>
        /// 第N件X折促销规则折扣项
        /// </summary>
        SyncPromotionGradientDiscountItem = 86,
        /// <summary>
        /// 类别会员累计积分规则 会员系统v2.0
        /// </summary>
        SyncCustomerCategoryPointRule = 87,
        /// <summary>
        /// 类别会员节日积分规则 会员系统v2.0
        /// </summary>
        SyncCustomerCategoryFestivalPointRule = 88,
        /// <summary>
        /// 接口类型配置
        /// </summary>
        SyncApiConfig = 89,
        /// <summary>
        /// 商品调价单
        /// </summary>
        SyncProductPriceSchedule = 90,
        /// <summary>
        /// 导购职位
        /// </summary>
        SyncGuiderPosition = 91,
        /// <summary>
        /// 宝宝标签
        /// </summary>
        SyncCustomerBabyTag = 92,
        /// <summary>
        /// 宝宝标签组
        /// </summary>
        SyncCustomerBabyTagGroup = 93,
        /// <summary>
        /// 宝宝标签映射
        /// </summary>
        SyncCustomerBabyTagMapping = 94,
        /// <summary>
        /// 预约计划
        /// </summary>
        SyncAppointmentPlan = 95,
        /// <summary>
        /// 预约计划可选时间段
        /// </summary>
        SyncAppointmentPlanPeriod = 96,
        /// <summary>
        /// 预约计划商品
        /// </summary>
        SyncAppointmentPlanProduct = 97,
        /// <summary>
        /// 口味商品
        /// </summary>
        SyncFlavorProduct = 98,
        /// <summary>
        /// 挂账请客规则 - 会员类别同步指令
        /// </summary>
        SyncChargeRuleCustomerCategory = 99,
        /// <summary>
        /// 组合商品
        /// </summary>
        SyncProductPackage = 100,
        /// <summary>
        /// 组合商品元素映射
        /// </summary>
        SyncProductPackageMapping = 101,
        /// <summary>
        /// 组合商品口味
        /// </summary>
        SyncProductPackageOption = 102,
        /// <summary>
        /// 会员特权卡规则
        /// </summary>
        SyncCustomerPrivilegeCardRule = 103,
        /// <summary>
        /// 会员特权卡规则项目
        /// </summary>
        SyncCustomerPrivilegeCardRuleItem = 104,
        /// <summary>
        /// 条码数据格式
        /// </summary>
        SyncBarcodeDataFormat = 105,
        /// <summary>
        /// 用户门店客户档案列表自定义属性
        /// </summary>
        SyncUserCustomerAttribute = 106,
        /// <summary>
        /// SPU图片
        /// </summary>
        SyncProductSpuImage = 107,
    }
}
