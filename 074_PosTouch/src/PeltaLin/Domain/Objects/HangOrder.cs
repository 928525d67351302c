using System;
using PeltaLin.Domain.Interface.Services;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Values are stored and compared as integers, so keep existing numbers fixed. They are not
    /// ordered by severity: Low (2) is greater than High (1), so never filter with a numeric
    /// comparison such as level &gt;= High.
    /// </summary>
    [Serializable]
    public enum LogLevel
    {
        Normal = 0,

        High = 1,

        Low = 2,

        /// <summary>
        /// Upload and Uploaded sit in the same enum as the severity levels, so one field can hold
        /// either a priority or an upload state, never both.
        /// </summary>
        Upload = 3,

        Uploaded = 4,
    }

    /// <summary>
    /// Internal and marked serializable, so persisted values must keep their numbers even though no
    /// public API exposes this type.
    /// </summary>
    [Serializable]
    internal enum LogType{
        Error = 0,
        Info = 1,
    }

    /// <summary>
    /// 同步到服务器的状态
    /// </summary>
    public enum SyncState
    {
        /// <summary>
        /// 已收到同步内容，但未解析、未保存
        /// </summary>
        Received = 0,

        /// <summary>
        /// 已保存到数据库
        /// </summary>
        SaveToDatabase = 1,
    }

    /// <summary>
    /// Each member picks a separate database. The integer value can be stored or used as a key, so
    /// append new members rather than renumber them.
    /// </summary>
    public enum Databases
    {
        PosDb = 0,
        SyncDb = 1,
        SyncLogDb = 2,
        /// <summary>
        /// EmptyDb is a member of its own, distinct from PosDb, so code that picks a database by
        /// value must handle it explicitly.
        /// </summary>
        EmptyDb = 3,
        PosRegDb = 4,
        AppLog = 5,
    }

    /// <summary>
    /// The names pair an empty or non-empty target table with a copy or update action. Zero is
    /// EmptyTableCopy, so an unset field means a copy into an empty table.
    /// </summary>
    public enum MigrationMode
    {
        EmptyTableCopy = 0,
        NotEmptyTableUpdate = 1,
        NotEmptyTableCopy = 2,
    }

    /// <summary>
    /// Upper-case names match the strings this enum is serialized as. Renaming a member changes
    /// that text and breaks reading older saved data.
    /// </summary>
    [Serializable]
    public enum SaleGuiderType
    {
        RANDOM = 0,
        DESIGNATED = 1
    }

    /// <summary>
    /// The numbers are not contiguous: Delete is -1 and 3 is unused, so don't loop from 0 to the
    /// member count or use the value as an array index.
    /// </summary>
    public enum KitchenOrderState
    {
        /// <summary>
        /// 正常
        /// </summary>
        Normal = 0,
        /// <summary>
        /// 修改
        /// </summary>
        Modify = 1,

        /// <summary>
        /// 作废
        /// </summary>
        Delete = -1,

        /// <summary>
        /// 快单
        /// </summary>
        Quick = 2,

        /// <summary>
        /// 静菜，换台
        /// </summary>
        ChangeTable = 4
    }

    /// <summary>
    /// Zero shows job number and name together, so a guider with no mode set gets the combined
    /// text.
    /// </summary>
    [Serializable]
    public enum GuiderTextMode
    {
        JobNumberAndName = 0,
        Name = 1,
        JobNumber = 2
    }

    /// <summary>
    /// Starts at 1, so default(CommissionRuleSourceType) is 0 and matches no member. Treat 0 as
    /// "not set" rather than as a valid source.
    /// </summary>
    [Serializable]
    public enum CommissionRuleSourceType
    {
        PRODUCT_SELL = 1,//商品销售；
        SERVICE_SELL = 2,//服务项目销售；
        SERVICE_WORK = 3,//服务项目操作，下单时无需服务员确认；
        SHOPPINGCARD_RECHARGE = 4,//充值次卡；
        CUSTOMER_RECHARGE = 5//账户充值
    }
    /// <summary>
    /// 销售状态
    /// </summary>
    [Serializable]
    public enum ReportOrderState
    {
        /// <summary>
        /// Group is -1 so that it stays apart from every real order state, all of which are 0 or
        /// above.
        /// </summary>
        Group = -1,
        Normal = 0,
        Reversed = 1,
        Refund = 2,
        Repayment = 3,
        Income = 4,
        Expenses = 5,
        /// <summary>
        /// 6 and 7 are used together: the gift part of a stored-value top-up is recorded as
        /// RechargeGift, and when that part is reversed on its own it is marked ReversedForRefund.
        /// </summary>
        ReversedForRefund = 6,   // 储值赠送部分单据被分开做了红冲的标识。
        RechargeGift = 7    // 储值的赠送部分。
    }
    /// <summary>
    /// 销售类型
    /// </summary>
    [Serializable]
    public enum ReportOrderType
    {
        /// <summary>
        /// 商品销售
        /// </summary>
        StoreTicket = 11,

        /// <summary>
        /// 网络单
        /// </summary>
        NetwrokTicket = 12,

        /// <summary>
        /// 新增预约操作
        /// </summary>
        AppointmentTicket = 13,

        /// <summary>
        /// 账户充值
        /// </summary>
        Recharge = 21,

        /// <summary>
        /// 赊账还款
        /// </summary>
        CreditRepayment = 22,

        /// <summary>
        /// 赊账
        /// </summary>
        OnCredit = 23,

        /// <summary>
        /// 找零
        /// </summary>
        SaveChanges = 24,

        /// <summary>
        /// 撤销充值
        /// </summary>
        ReverseRecharge = 25,

        /// <summary>
        /// 礼包出售单
        /// </summary>
        GiftPackageSaleOrder = 31,

        /// <summary>
        /// 挂单
        /// </summary>
        HangOrder = 41,

        //预约销售单
        Appointment = 51,

        /// <summary>
        /// 通票销售单
        /// </summary>
        PassProductSale = 61,

        /// <summary>
        /// 次卡销售单
        /// </summary>
        PrepaidCardSale = 62,

        /// <summary>
        /// 收入支出
        /// </summary>
        IncomeExpenses = 65,

        /// <summary>
        /// 回转票据额（收银结账、下班等）
        /// </summary>
        RevolvingAmount = 66,
    }

    /// <summary>
    /// Error is 0, so an unset or default status reads as Error rather than Success.
    /// </summary>
    [Serializable]
    public enum ResponseStatus
    {
        Error = 0,
        Fail = 1,
        Success = 2,
    }

    /// <summary>
    /// Sync entity kinds, stored and exchanged by number. Values 36 to 39 are unused, so don't
    /// assume the range is contiguous when iterating or sizing arrays.
    /// </summary>
    [Serializable]
    public enum NEWSYNCDSLENUM
    {
        /// <summary>
        /// 商品
        /// </summary>
        SyncCategory = 0,
        //
        // 摘要:
        //     品类产品选项
        SyncCategoryOption = 1,
        //
        // 摘要:
        //     产品
        SyncProduct = 2,
        //
        // 摘要:
        //     产品图片
        SyncProductImage = 3,
        //
        // 摘要:
        //     产品选项
        SyncProductOption = 4,
        //
        // 摘要:
        //     产品属性
        SyncProductAttribute = 5,
        //
        // 摘要:
        //     产品属性值映射
        SyncProductAttributeMapping = 6,
        //
        // 摘要:
        //     产品属性包
        SyncProductAttributePackage = 7,
        //
        // 摘要:
        //     礼包组|堂食的子商品产品项 完全支持了 会导致付款区复杂混乱 暂时不支持
        SyncCaseProductItem = 8,
        //
        // 摘要:
        //     收银员
        SyncCashier = 9,
        //
        // 摘要:
        //     收银员功能权限
        SyncCashierAuth = 10,
        //
        // 摘要:
        //     导购员
        SyncGuider = 11,
        //
        // 摘要:
        //     供应商
        SyncSupplier = 12,
        //
        // 摘要:
        //     餐厅分区
        SyncRestaurantArea = 13,
        //
        // 摘要:
        //     餐厅桌台
        SyncRestaurantTable = 14,
        //
        // 摘要:
        //     返现促销
        SyncPromotionCashBack = 15,
        //
        // 摘要:
        //     促销组合组
        SyncPromotionComboGroup = 16,
        //
        // 摘要:
        //     促销组合产品组
        SyncPromotionCombo = 17,
        //
        // 摘要:
        //     促销赠送促销活动
        SyncPromotionGift = 18,
        //
        // 摘要:
        //     促销产品打折
        SyncPromotionProductDiscount = 19,
        //
        // 摘要:
        //     促销产品换购
        SyncPromotionProductRedemption = 20,
        //
        // 摘要:
        //     第二件半价促销组
        SyncPromotionSecondProductHalfPriceGroup = 21,
        //
        // 摘要:
        //     第二件半价领取的商品信息
        SyncPromotionSecondProductHalfPrice = 22,
        //
        // 摘要:
        //     促销规则
        SyncPromotionRule = 23,
        //
        // 摘要:
        //     促销优惠券
        SyncPromotionCoupon = 24,
        //
        // 摘要:
        //     通票
        SyncPassProduct = 25,
        //
        // 摘要:
        //     用户通票
        SyncCustomerPassProduct = 26,
        //
        // 摘要:
        //     会员积分规则
        SyncCustomerPointRule = 27,
        //
        // 摘要:
        //     产品公共属性值
        SyncProductCommonAttribute = 28,
        //
        // 摘要:
        //     会员积分兑换商品
        SyncCustomerPointExchangeProduct = 29,
        //
        // 摘要:
        //     自定义支付方式
        SyncCustomPayMethod = 30,
        //
        // 摘要:
        //     支付方式开关|用来设置收银端付款区显示的支付方式
        SyncPayMethodSwitch = 31,
        //
        // 摘要:
        //     优惠券联盟
        SyncPromotionCouponAlliance = 32,
        //
        // 摘要:
        //     用户个人设置
        SyncUserOption = 33,
        //
        // 摘要:
        //     手机号登录登出（仅支持收银端）
        SyncUser = 34,
        //
        // 摘要:
        //     产品属性包 产品选项包 的折扣/改价
        SyncPromotionOptionPackage = 35,
        //
        // 摘要:
        //     品类
        SyncCate = 40,
        //
        // 摘要:
        //     票据打印机|用户能使用以下3种类型的打印机 appPrints 用票据打印机
        SyncUserPrinter = 41,
        //
        // 摘要:
        //     产品计量单位
        SyncProductUnit = 42,
        //
        // 摘要:
        //     产品换算关系规则|生鲜门店使用仓库操作数量不是product.unit而是productUnitExchange档的
        SyncProductUnitExchange = 43,
        //
        // 摘要:
        //     进账出账类型
        SyncIncomeExpensesType = 44,
        //
        // 摘要:
        //     作废原因
        SyncDiscardReason = 45,
        //
        // 摘要:
        //     储值规则
        SyncChargeRule = 46,
        //
        // 摘要:
        //     次卡赠送规则
        SyncShoppingCardRule = 47,
        //
        // 摘要:
        //     次卡赠送规则|购物卡开卡赠送、次卡购买赠次、次卡限购设定等
        SyncShoppingCardBasis = 48,
        //
        // 摘要:
        //     用户自定义属性|用于用户个性化配置，支持配置:用户级别、客户端类型如收银端/后台web客户端/微信客户端 等级的配置属性
        SyncUserConfig = 49,
        //
        // 摘要:
        //     会员标签
        SyncCustomerTag = 50,
        //
        // 摘要:
        //     会员管理信息(目前App端同步，后续考虑合并所有同步信息)
        SyncCustomerManagement = 51,
        //
        // 摘要:
        //     扩展收银员-用来给以后加属性拓展用
        SyncCashierExt = 52,
        //
        // 摘要:
        //     作废-促销产品换购群组-用来做为控制换购产品之间的联系
        SyncPromotionProductRedemptionGroup = 53,
        //
        // 摘要:
        //     新版本数据库-促销产品换购-为了支持优惠券开出换购而产生
        SyncPromotionProductRedemptionNew = 54,
        //
        // 摘要:
        //     产品在不同价格(会员价，套餐内价)历史记录
        SyncProductPrice = 55,
        /// <summary>
        /// Reached only by its number, like the entries below that have no summary. Keep the value
        /// fixed.
        /// </summary>
        SyncSecondScreenAD = 56,
        //
        // 摘要:
        //     营养元素
        SyncNutrient = 57,
        //
        // 摘要:
        //     产品营养属性
        SyncProductNutrient = 58,
        //
        // 摘要:
        //     自助订单
        SyncSelfServiceOrder = 59,
        //
        // 摘要:
        //     自助订单-订单项
        SyncSelfServiceOrderItem = 60,
        //
        // 摘要:
        //     品类的积分规则
        SyncCategoryPointRule = 61,
        /// <summary>
        /// SyncNone is 62, not 0, so default(NEWSYNCDSLENUM) is SyncCategory. Test for "no entity"
        /// against SyncNone explicitly, never against the default value.
        /// </summary>
        SyncNone = 62,
        /// <summary>
        /// Sits beside SyncCaseProductItem (8) but has its own number, so the two are handled as
        /// separate entities.
        /// </summary>
        SyncCaseProductItemForRetail = 63,
        //
        // 摘要:
        //     储值赠送商品
        SyncChargeRuleGiftItem = 64,
        /// <summary>
        /// Separate from SyncShoppingCardRule (47) and SyncShoppingCardBasis (48). Each number maps
        /// to a single entity.
        /// </summary>
        SyncPrepaidCardRule = 65,
        //
        // 摘要:
        //     打印机图片
        SyncPrinterImage = 66,
        /// <summary>
        /// Value 67. Insert new entities only at the end so existing numbers stay stable.
        /// </summary>
        SyncProductCustomerPrice = 67,
        //
        // 摘要:
        //     促销挑选规则
        SyncPromotionProductSelectionRule = 68,
        //
        // 摘要:
        //     促销挑选规则商品 范围
        SyncPromotionProductSelectionRuleItem = 69,
        //
        // 摘要:
        //     产品标签
        SyncProductTag = 70,
        //
        // 摘要:
        //     产品标签映射表
        SyncProductTagMapping = 71,
        //
        // 摘要:
        //     标签附属属性
        SyncProductTagExt = 72,
        //
        // 摘要:
        //     当前门店小票标签（orgTicketTag）-与产品标签不同用途
        SyncUserTicketTag = 73,
        //
        // 摘要:
        //     宠物类别
        SyncPetType = 74,
        //
        // 摘要:
        //     护理师标签
        SyncGuiderTag = 75,
        //
        // 摘要:
        //     护理师标签映射
        SyncGuiderTagMapping = 76,
        //
        // 摘要:
        //     导购员提成挑选范围明细
        SyncGuiderProductSelectionRuleItem = 77,
        //
        // 摘要:
        //     预约
        SyncAppointment = 78,
        //
        // 摘要:
        //     产品批次
        SyncProductBatch = 79,
        //
        // 摘要:
        //     用户通票促销
        SyncPassProductPromotion = 80,
        //
        // 摘要:
        //     用户指定支付方式
        SyncUserFixedPayMethod = 81,
        //
        // 摘要:
        //     会员标签组
        SyncCustomerTagGroup = 82,
        //
        // 摘要:
        //     梯度折扣
        SyncPromotionGradientDiscount = 83,
        //
        // 摘要:
        //     梯度折扣明细
        SyncPromotionGradientDiscountItem = 84,
        //
        // 摘要:
        //     会员品类积分规则
        SyncCustomerCategoryPointRule = 85,
        //
        // 摘要:
        //     会员品类节日积分规则
        SyncCustomerCategoryFestivalPointRule = 86,
        //
        // 摘要:
        //     api设置
        SyncApiConfig = 87,
        //
        // 摘要:
        //     产品调价单
        SyncProductPriceSchedule = 88
    }

    /// <summary>
    /// 支付通道类型
    /// </summary>
    public enum PayChannel
    {
        /// <summary>
        /// 无
        /// </summary>
        None = 0,
        /// <summary>
        /// 支付宝
        /// </summary>
        Alipay = 1,
        /// <summary>
        /// 微信
        /// </summary>
        Wxpay = 2,
        /// <summary>
        /// 京东
        /// </summary>
        Jdpay = 3,
        /// <summary>
        /// Yizhifu
        /// </summary>
        Yizhifu = 4,
        /// <summary>
        /// 银联二维码
        /// </summary>
        Unpay = 5,
        /// <summary>
        /// 合众易宝
        /// </summary>
        Anypay=6
    }

    /// <summary>
    /// 支付状态
    /// </summary>
    public enum PayStatus
    {
        /// <summary>
        /// 成功
        /// </summary>
        Paid = 0,
        /// <summary>
        /// 支付中
        /// </summary>
        Paying = 1,
        /// <summary>
        /// 跳过
        /// </summary>
        Canceled = 2
    }

    /// <summary>
    /// Default is 0, so any payment not explicitly started from a recharge uses the Default path.
    /// </summary>
    public enum PaymentEntrance
    {
        Default = 0,
        Recharge = 1,
    }

    /// <summary>
    /// 支付消息类型
    /// </summary>
    public enum PaymentMessageType
    {
        /// <summary>
        /// 提示消息
        /// </summary>
        MessageBox,
        /// <summary>
        /// 密码输入框
        /// </summary>
        PasswordBox
    }

    /// <summary>
    /// Starts at 1, so 0 matches no member. An uninitialized field should be treated as "no
    /// package" rather than as a valid type.
    /// </summary>
    public enum PaymentPackageType
    {
        CustomerAmount = 1,
        AggregatePayment = 2,
    }

    /// <summary>
    /// Drive is 0, so a printer with no type set falls back to Drive.
    /// </summary>
    public enum PrintTypeEnum
    {
        Drive = 0,
        Instruction = 1,
    }

    /// <summary>
    /// Has only a Default member. Any new format must get a new explicit value so the stored 0
    /// keeps meaning Default.
    /// </summary>
    public enum ProductNumberUnitFormats
    {
        Default = 0,
    }

    /// <summary>
    /// Same rule as the number format: 0 stays Default.
    /// </summary>
    public enum ProductPriceWithUnitFormats
    {
        Default = 0,
    }

    /// <summary>
    /// Values 6 and 7 are unused. KITCHENED (-100) and HANGORDERED (-99) are negative so they stay
    /// apart from the positive status numbers.
    /// </summary>
    public enum StatusType
    {
        NULL = 0,
        SYNCED = 1,
        SHIPPED = 2,
        CANCELED = 3,
        COMPLETED = 4,
        NEW_ORDER_CONFIRMED = 5,
        LOGISTICS_PUSH = 8,
        USER_RECEIVED = 9,
        /// <summary>
        /// Must not overlap any value from 0 upward, because the positive numbers are the other
        /// order statuses in this enum.
        /// </summary>
        KITCHENED = -100,
        HANGORDERED = -99
    }

    /// <summary>
    /// 物流平台
    /// </summary>
    public enum LogisticsPlatform
    {
        /// <summary>
        /// 自行配送
        /// </summary>
        Self = 0,
        /// <summary>
        /// 达达
        /// </summary>
        DADA = 1,
        /// <summary>
        /// 蜂鸟
        /// </summary>
        FengNiao = 2,
        /// <summary>
        /// KFW跨越物流
        /// </summary>
        KFW = 3,
        /// <summary>
        /// 顺丰
        /// </summary>
        ShunFeng = 4,
    }

    /// <summary>
    /// 配送状态
    /// </summary>
    public enum DispatchingStatusType
    {
        /// <summary>
        /// 无效
        /// </summary>
        CANCEL = -1,
        /// <summary>
        /// 新订单/待配送
        /// </summary>
        NEWORDER = 1,
        /// <summary>
        /// 待接单
        /// </summary>
        PENDINGRECEIPT = 5,
        /// <summary>
        /// 待取货
        /// </summary>
        DISTRIBUTION = 10,
        /// <summary>
        /// 配送中
        /// </summary>
        PROCESSING = 50,
        /// <summary>
        /// 已送达/已妥投
        /// </summary>
        DELIVEREDBACK = 70,
        /// <summary>
        /// 订单完成
        /// </summary>
        COMPLETE = 100,
        /// <summary>
        /// 已退回
        /// </summary>
        DELIVEREDBACKCOMPLETE = 101,
    }

    /// <summary>
    /// 消息提醒类型
    /// </summary>
    public enum MessageNoticeType
    {
        /// <summary>
        /// 库存预警
        /// </summary>
        [PeltaLin.Infrastructure.Attributes.EnumDescription("库存预警")]
        InventoryWarning = 1,
        /// <summary>
        /// 货流通知
        /// </summary>
        [PeltaLin.Infrastructure.Attributes.EnumDescription("货流通知")]
        ProductTransfer = 2,
        /// <summary>
        /// 网络订单
        /// </summary>
        [PeltaLin.Infrastructure.Attributes.EnumDescription("网络订单")]
        WebOrder = 3,
        /// <summary>
        /// 自助订单
        /// </summary>
        [PeltaLin.Infrastructure.Attributes.EnumDescription("自助订单")]
        SelfServiceOrder = 4,
        /// <summary>
        /// 调价单
        /// </summary>
        [PeltaLin.Infrastructure.Attributes.EnumDescription("调价单")]
        ProductPriceSchedule = 5,
        /// <summary>
        /// 预约
        /// </summary>
        [PeltaLin.Infrastructure.Attributes.EnumDescription("预约")]
        Appointment = 6,
    }

    /// <summary>
    /// 消息提醒子类型
    /// </summary>
    public enum MessageNoticeSubType
    {
        /// <summary>
        /// 调拨单（货流通知）
        /// </summary>
        [PeltaLin.Infrastructure.Attributes.EnumDescription("调货单", (int)MessageNoticeType.ProductTransfer)]
        TransferOrder = 2001,
        /// <summary>
        /// 进货单
        /// </summary>
        [PeltaLin.Infrastructure.Attributes.EnumDescription("进货单", (int)MessageNoticeType.ProductTransfer)]
        PurchaseOrder = 2002,
        /// <summary>
        /// 订货单
        /// </summary>
        [PeltaLin.Infrastructure.Attributes.EnumDescription("订货单", (int)MessageNoticeType.ProductTransfer)]
        RequestOrder = 2003,

        /// <summary>
        /// 外卖订单
        /// </summary>
        [PeltaLin.Infrastructure.Attributes.EnumDescription("外卖订单", (int)MessageNoticeType.WebOrder)]
        NetworkOrder = 3001,
        /// <summary>
        /// 饿了么外卖订单
        /// </summary>
        [PeltaLin.Infrastructure.Attributes.EnumDescription("饿了么外卖订单", (int)MessageNoticeType.WebOrder)]
        EleNetworkOrder = 3002,
        /// <summary>
        /// 美团外卖订单
        /// </summary>
        [PeltaLin.Infrastructure.Attributes.EnumDescription("美团外卖订单", (int)MessageNoticeType.WebOrder)]
        MeiTuanNetworkOrder = 3003,
        /// <summary>
        /// 取消外卖订单
        /// </summary>
        [PeltaLin.Infrastructure.Attributes.EnumDescription("取消外卖订单", (int)MessageNoticeType.WebOrder)]
        CancelNetworkOrder = 3004,
        /// <summary>
        /// 网单未发货
        /// </summary>
        [PeltaLin.Infrastructure.Attributes.EnumDescription("网单未发货", (int)MessageNoticeType.WebOrder)]
        UnshippedNetworkOrder = 3005,
        /// <summary>
        /// 订单取消配送
        /// </summary>
        [PeltaLin.Infrastructure.Attributes.EnumDescription("订单取消配送", (int)MessageNoticeType.WebOrder)]
        NetworkOrderCancelDelivery = 3006 ,
        /// <summary>
        /// 订单地址超出配送范围
        /// </summary>
        [PeltaLin.Infrastructure.Attributes.EnumDescription("订单地址超出配送范围", (int)MessageNoticeType.WebOrder)]
        BeyondDistributionScope= 3007,
    }

    /// <summary>
    /// 菜单
    /// </summary>
    public enum MenuIds
    {
        /// <summary>
        /// 默认菜单
        /// </summary>
        None = 0,
        /// <summary>
        /// 临时交接
        /// </summary>
        Handover = 1,
        /// <summary>
        /// 新增会员
        /// </summary>
        AddCustomer = 2,
        /// <summary>
        /// 销售单管理
        /// </summary>
        SalesTicket = 3,
        /// <summary>
        /// 退货管理
        /// </summary>
        Refund = 4,
        /// <summary>
        /// 盘点管理
        /// </summary>
        Stocktaking = 5,
        /// <summary>
        /// 到货管理
        /// </summary>
        Arrival = 6,        
        /// <summary>
        /// 调拨管理
        /// </summary>
        Transfer = 7,
        /// <summary>
        /// 进货管理
        /// </summary>
        AddInventory = 8,
        /// <summary>
        /// 订货管理
        /// </summary>
        ProductRequest = 9,
        /// <summary>
        /// 商品管理
        /// </summary>
        EditProduct =10,
        /// <summary>
        /// 系统设置
        /// </summary>
        Setting =11,
        /// <summary>
        /// 打开钱箱
        /// </summary>
        OpenCashbox=12,
        /// <summary>
        /// 库存报损
        /// </summary>
        DiscardInventory=13,
        /// <summary>
        /// 加工管理
        /// </summary>
        Produce=14,
        /// <summary>
        /// 商品下架
        /// </summary>
        SellOff=15,
        /// <summary>
        /// 使用帮助
        /// </summary>
        Help =16,
        /// <summary>
        /// 次卡出售
        /// </summary>
        PrepaidCard =18,
        /// <summary>
        /// 预约销售
        /// </summary>
        Appointment=19,
        /// <summary>
        /// 宠物寄存
        /// </summary>
        PetFoster=20,
        /// <summary>
        /// 促销优惠劵
        /// </summary>
        PromotionCoupon=21,
        /// <summary>
        /// 更多菜单
        /// </summary>
        FullMenus = 22,
        /// <summary>
        /// 产品预打包
        /// </summary>
        PrePackage = 23,
        /// <summary>
        /// 会员客服
        /// </summary>
        CustomService=24,
        /// <summary>
        /// 消息中心
        /// </summary>
        MessageCenter=25,
        /// <summary>
        /// 占用桌台
        /// </summary>
        UsingTable,
        /// <summary>
        /// 盘点管理
        /// </summary>
        InventoryCheck,
        /// <summary>
        /// 核销单管理
        /// </summary>
        WriteOff,
        /// <summary>
        /// 调价单
        /// </summary>
        ProductPriceSchedule,
    }

    /// <summary>
    /// 菜单模式
    /// </summary>
    public enum MenuMode
    {
        /// <summary>
        /// 按菜单层数主页菜单
        /// </summary>
        MainMenu = 1,
        /// <summary>
        /// 快捷菜单
        /// </summary>
        ShortcutMenu = 2,
        /// <summary>
        /// 快捷菜单编辑状态
        /// </summary>
        ShortcutMenuEdit = 3
    }

    /// <summary>
    /// A bit set. Combine members with |, for example Ctrl | Shift = 6, and test with HasFlag or a
    /// mask. New members need the next power of two (16).
    /// </summary>
    [Flags]
    public enum KeyModifiers
    {
        /// <summary>
        /// None must stay 0 so that a combination with no keys pressed equals None.
        /// </summary>
        None = 0,
        Alt = 1,
        Ctrl = 2,
        Shift = 4,
        WindowsKey = 8,
    }

    /// <summary>
    /// AddCategory has no explicit value and becomes 3. Adding a member before it would shift that
    /// number.
    /// </summary>
    public enum CategoryType
    {
        Category = 0,
        PassProduct = 1,
        ComboGroup = 2,
        AddCategory
    }

    public enum ProductEditorViewEnum
    {
        /// <summary>
        /// 支持生鲜
        /// </summary>
        Fresh = 0,
        /// <summary>
        /// 支持餐饮
        /// </summary>
        Catering = 1,
        /// <summary>
        /// 支持宠物
        /// </summary>
        Pet = 2
    }

    /// <summary>
    /// Codes are grouped by thousands per area (1xxx cashier, 2xxx printing, 3xxx hang order, and
    /// so on up to 9xxx product edits). Add new codes inside the matching block.
    /// </summary>
    public enum EventId
    {
        /// <summary>
        /// 登录
        /// </summary>
        CASHIER_AUTOSIGN = 1001,
        /// <summary>
        /// 重置系统
        /// </summary>
        CASHIER_RESET = 1002,
        /// <summary>
        /// 删除寄养宠物
        /// </summary>
        CASHIER_DELETEPETFOSTER = 1003,
        /// <summary>
        /// 修改用户级别
        /// </summary>
        CASHIER_EDITCUSTOMERLEVEL = 1004,
        /// <summary>
        /// 免费换的原因
        /// </summary>
        CASHIER_GIVEPRODUCTREASON = 1005,
        /// <summary>
        /// 异常会员充值
        /// </summary>
        CASHIER_ABNORMALRECHARGE = 1006,
        /// <summary>
        /// 修改手机号
        /// </summary>
        CASHIER_EDITCUSTOMERTEL = 1007,

        /// <summary>
        /// 厨房打单
        /// </summary>
        KITCHENTICKETPRINT = 2001,
        /// <summary>
        /// 图片打印
        /// </summary>
        PICTUREPRINT = 2002,

        /// <summary>
        /// 挂单 删除挂单商品
        /// </summary>
        HANGORDER_DELITEM = 3001,

        /// <summary>
        /// 连锁活动 打印优惠券
        /// </summary>
        STOREALIANCE_PRINTCOUPONOFTASK = 4001,

        /// <summary>
        /// 重启API
        /// </summary>
        STOREAPIRESTART = 5001,

        /// <summary>
        /// 切换通知客户端
        /// </summary>
        SWITCHWSNOTIFY=6001,
        
        /// <summary>
        /// 小票传递
        /// </summary>
        TICKETSENDTO = 7001,


        /// <summary>
        /// 拆单
        /// </summary>
        SPLITORDER = 8001,


        /// <summary>
        /// 删除产品
        /// </summary>
        DELETEPRODUCT = 9001,

        /// <summary>
        /// 减少产品数量
        /// </summary>
        MINUSPRODUCTNUM = 9002,

        /// <summary>
        /// 清空产品
        /// </summary>
        CLEARPRODUCT = 9003,

        /// <summary>
        /// 改产品系统价
        /// </summary>
        EditProductSystemPrice = 9004,

        /// <summary>
        /// 改产品集团价
        /// </summary>
        EditProductBuyPrice = 9005,

        /// <summary>
        /// 改产品库存
        /// </summary>
        EditProductStock = 9006


    }
}
