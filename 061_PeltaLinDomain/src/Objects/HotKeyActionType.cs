/*
 * Names the actions a shortcut key or button can trigger, as int values grouped by range: 10–12
 * for dialog answers, a 1xxx block for the general till, 2xxx, 3xxx and 5xxx blocks for
 * edition-specific features, 29500–29513 for quick payment buttons, 37100–37110 for key groups and
 * keys, 38500–38502 for global window keys, and 42850–42892 for the leisure edition. Most members
 * carry an EnumDescription holding their display text. Some add a second two-argument description
 * with "global" as its second argument. TicketDiscount and Back are aliases that share another
 * member's value.
 */
using PeltaLin.Infrastructure.Attributes;
using PeltaLin.Domain.Services;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Most values are written as block × 1000 + n, so the leading digit shows the feature area.
    /// The expression is a compile-time constant: Cashier = 1 * 1000 + 42 = 1042, and WriteOff = 5
    /// * 1000 + 3 = 5003. Declaration order is not value order; for instance, PreBookingOrder
    /// (1090) sits between Appointment (1038) and ChangeMoneyProduct (1040). Enum.GetValues returns
    /// members sorted by value, not in the order written here.
    /// </summary>
    public enum HotKeyActionType
    {
        /// <summary>
        /// 无功能
        /// </summary>
        None = 0,

        /// <summary>
        /// 确定
        /// </summary>
        [EnumDescription("确定")]
        Confirm = 10,

        /// <summary>
        /// 取消
        /// </summary>
        [EnumDescription("取消")]
        Cancel = 11,

        /// <summary>
        /// 重试
        /// </summary>
        [EnumDescription("重试")]
        Retry = 12,

        /// <summary>
        /// 关闭窗口
        /// </summary>
        [EnumDescription("关闭窗口")]
        UI_GlobalHotKey_CloseWindow = 38500,

        /// <summary>
        /// 消息中心
        /// </summary>
        [EnumDescription("消息中心")]
        MessageCenter = 38501,

        /// <summary>
        /// 关闭快捷键窗口
        /// </summary>
        [EnumDescription("关闭快捷键窗口")]
        Close_HotKeysWindow = 38502,

        /// <summary>
        /// 1001 切换批发
        /// </summary>
        [EnumDescription("切换批发模式")]
        ChangeMode = 1 * 1000 + 1,

        /// <summary>
        /// 1002 挂单
        /// </summary>
        [EnumDescription("挂单")]
        HangOrder = 1 * 1000 + 2,

        /// <summary>
        /// 1003 取单
        /// </summary>
        [EnumDescription("取单")]
        TakeOrder = 1 * 1000 + 3,

        /// <summary>
        /// 1004 交接班
        /// </summary>
        [EnumDescription("交接班")]
        HandOver = 1 * 1000 + 4,

        /// <summary>
        /// 1005会员管理
        /// </summary>
        [EnumDescription("新增会员")]
        AddCustomer = 1 * 1000 + 5,

        /// <summary>
        /// 1006 打开交易列表
        /// </summary>
        [EnumDescription("销售单据")]
        SalesTicket = 1 * 1000 + 6,

        /// <summary>
        /// 1007 订单管理（网单）
        /// </summary>
        [EnumDescription("网单")]
        SocketOrder = 1 * 1000 + 7,

        /// <summary>
        /// 1008 基础设置
        /// </summary>
        [EnumDescription("系统设置")]
        Setting = 1 * 1000 + 8,

        /// <summary>
        ///  1009进货
        /// </summary>
        [EnumDescription("进货")]
        AddInventory = 1 * 1000 + 9,

        /// <summary>
        /// 1010 盘点
        /// </summary>
        [EnumDescription("盘点")]
        Stocktaking = 1 * 1000 + 10,

        /// <summary>
        /// 1011 订货
        /// </summary>
        [EnumDescription("订货")]
        ProductRequest = 1 * 1000 + 11,

        /// <summary>
        /// 1012 商品编辑
        /// </summary>
        [EnumDescription("商品编辑")]
        EditProduct = 1 * 1000 + 12,

        /// <summary>
        /// 1013 删除商品
        /// </summary>
        [EnumDescription("单品删除")]
        DeleteProduct = 1 * 1000 + 13,

        /// <summary>
        /// 1014 条码框输入焦点
        /// </summary>
        [EnumDescription("条码框输入焦点")]
        SelectProductGetFocus = 1 * 1000 + 14,

        /// <summary>
        /// 1015 选择会员
        /// </summary>
        [EnumDescription("选择会员")]
        SelectCustomer = 1 * 1000 + 15,

        /// <summary>
        /// 1016 选择导购
        /// </summary>
        [EnumDescription("导购")]
        Guider = 1 * 1000 + 16,

        /// <summary>
        /// 1017快捷键管理
        /// </summary>
        [EnumDescription("快捷键")]
        HotKey = 1 * 1000 + 17,

        /// <summary>
        /// 1018 查看商品详情
        /// </summary>
        [EnumDescription("查看商品详情")]
        ProductDetails = 1 * 1000 + 18,

        /// <summary>
        /// 1019 查看库存状态
        /// </summary>
        [EnumDescription("查库存")]
        InventoryCheck = 1 * 1000 + 19,

        /// <summary>
        /// 1020打开钱箱
        /// </summary>
        [EnumDescription("打开钱箱")]
        OpenCashbox = 1 * 1000 + 20,

        /// <summary>
        /// 1021 查看会员
        /// </summary>
        [EnumDescription("查看会员信息")]
        CustomerDetails = 1 * 1000 + 21,

        /// <summary>
        /// 1022 退单
        /// </summary>
        [EnumDescription("退货")]
        Refund = 1 * 1000 + 22,

        /// <summary>
        /// 1023 清空收银列表
        /// </summary>
        [EnumDescription("清空收银列表")]
        ClearCashierList = 1 * 1000 + 23,

        /// <summary>
        /// 1024 无码商品焦点
        /// </summary>
        [EnumDescription("无码商品输入焦点")]
        NoneBarcodeFoucs = 1 * 1000 + 24,

        /// <summary>
        /// 1025 积分兑换
        /// </summary>
        [EnumDescription("积分兑换")]
        ExchangePoint = 1 * 1000 + 25,

        /// <summary>
        /// 1026
        /// </summary>
        [EnumDescription("打印小票")]
        Print = 1 * 1000 + 26,

        /// <summary>
        /// 1027 无打印
        /// </summary>
        [EnumDescription("不打印小票")]
        NoPrint = 1 * 1000 + 27,

        /// <summary>
        /// 1028 调货
        /// </summary>
        [EnumDescription("调货")]
        Transfer = 1 * 1000 + 28,

        /// <summary>
        /// 1029 锁定
        /// </summary>
        [EnumDescription("锁屏")]
        Lock = 1 * 1000 + 29,

        /// <summary>
        /// 1030 快捷启动打印标签
        /// </summary>
        [EnumDescription("快捷启动打印标签")]
        BarcodePrinter = 1 * 1000 + 30,

        /// <summary>
        /// 1031 整单折扣
        /// </summary>
        [EnumDescription("整单折扣")]
        PaymentsDiscount = 1 * 1000 + 31,

        /// <summary>
        /// TicketDiscount is an alias that takes PaymentsDiscount's value, 1031. The two names
        /// compare equal, and one switch cannot have case labels for both, because that is a
        /// duplicate-label compile error. Converting 1031 to a name with ToString or Enum.GetName
        /// yields one of the two, and .NET does not say which. Both fields carry the same
        /// description text, so a lookup through either name finds the same text.
        /// </summary>
        [EnumDescription("整单折扣")]
        TicketDiscount = PaymentsDiscount,

        /// <summary>
        /// 1032 现金收支
        /// </summary>
        [EnumDescription("门店收支")]
        CashPayments = 1 * 1000 + 32,

        /// <summary>
        /// 1033 报损
        /// </summary>
        [EnumDescription("报损")]
        DiscardInventory = 1 * 1000 + 33,

        /// <summary>
        /// 1034 生产制作
        /// </summary>
        [EnumDescription("生产制作")]
        Produce = 1 * 1000 + 34,

        /// <summary>
        /// 1035 沽清
        /// </summary>
        [EnumDescription("沽清")]
        SellOff = 1 * 1000 + 35,      

        /// <summary>
        /// 1036 补单
        /// </summary>
        [EnumDescription("补单")]
        Supplement = 1 * 1000 + 36,

        /// <summary>
        /// 1037 查看通知
        /// </summary>
        [EnumDescription("查看通知")]
        Announcement = 1 * 1000 + 37,

        /// <summary>
        /// 1038 预约
        /// </summary>
        [EnumDescription("预约")]
        Appointment = 1 * 1000 + 38,

        /// <summary>
        /// 1090 预订单
        /// </summary>
        [EnumDescription("预订单")]
        PreBookingOrder = 1 * 1000 + 90,

        /// <summary>
        /// 1040 单品改价
        /// </summary>
        [EnumDescription("单品改价")]
        ChangeMoneyProduct = 1 * 1000 + 40,

        /// <summary>
        /// 1041 单品折扣
        /// </summary>
        [EnumDescription("单品折扣")]
        ChangePromotion = 1 * 1000 + 41,

        /// <summary>
        /// 收款
        /// 1042
        /// </summary>
        [EnumDescription("0", "global")]
        [EnumDescription("收银")]
        Cashier = 1 * 1000 + 42,

        /// <summary>
        /// 单品减一
        /// 1043
        /// </summary>
        [EnumDescription("0", "global")]
        [EnumDescription("单品减一")]
        ProductMinusOne = 1 * 1000 + 43,

        /// <summary>
        /// 单品加一
        /// 1092
        /// </summary>
        [EnumDescription("0", "global")]
        [EnumDescription("单品加一")]
        ProductAddOne = 1 * 1000 + 92,

        /// <summary>
        /// 赠品
        /// 1044
        /// </summary>
        [EnumDescription("赠品设置")]
        Given = 1 * 1000 + 44,

        /// <summary>
        /// 备注
        /// 1045
        /// </summary>
        [EnumDescription("备注")]
        Remark = 1 * 1000 + 45,

        /// <summary>
        /// 付款界面 - 支付方式1
        /// 1046
        /// </summary>
        [EnumDescription("支付方式1")]
        Payment1 = 1 * 1000 + 46,

        /// <summary>
        /// 付款界面 - 支付方式2
        /// 1047
        /// </summary>
        [EnumDescription("支付方式2")]
        Payment2 = 1 * 1000 + 47,

        /// <summary>
        /// 付款界面 - 支付方式3
        /// 1048
        /// </summary>
        [EnumDescription("支付方式3")]
        Payment3 = 1 * 1000 + 48,

        /// <summary>
        /// 付款界面 - 支付方式4
        /// 1049
        /// </summary>
        [EnumDescription("支付方式4")]
        Payment4 = 1 * 1000 + 49,

        /// <summary>
        /// 付款界面 - 支付方式5
        /// 1050
        /// </summary>
        [EnumDescription("支付方式5")]
        Payment5 = 1 * 1000 + 50,

        /// <summary>
        /// 付款界面 - 支付方式6
        /// 1051
        /// </summary>
        [EnumDescription("支付方式6")]
        Payment6 = 1 * 1000 + 51,

        /// <summary>
        /// 付款界面 - 优惠券按钮
        /// 1052
        /// </summary>
        [EnumDescription("支付界面-【优惠券】")]
        PaymentViewSelectCoupon = 1 * 1000 + 52,

        /// <summary>
        /// 返回上一级界面
        /// 1053
        /// </summary>
        [EnumDescription("返回上一级界面")]
        GoBack = 1 * 1000 + 53,

        /// <summary>
        /// 数量框输入焦点
        /// 1054
        /// </summary>
        [EnumDescription("数量框输入焦点")]
        QtyFocus = 1 * 1000 + 54,

        /// <summary>
        /// 库存分布
        /// 1055
        /// </summary>
        [EnumDescription("库存分布")]
        Stock = 1 * 1000 + 55,

        /// <summary>
        /// 单品导购
        /// 1056
        /// </summary>
        [EnumDescription("修改单品导购")]
        ProductGuider = 1 * 1000 + 56,

        /// <summary>
        /// 设置商品里的全部导购
        /// 1057
        /// </summary>
        [EnumDescription("设置导购")]
        SetGuider = 1 * 1000 + 57,

        /// <summary>
        /// 构建自定义字段弹窗
        /// 1058
        /// </summary>
        [EnumDescription("自定义字段")]
        CustomGridColumn = 1 * 1000 + 58,

        /// <summary>
        /// 可选促销
        /// 1059
        /// </summary>
        [EnumDescription("可选促销")]
        CustomDiscountRule = 1 * 1000 + 59,

        /// <summary>
        /// 查看离线小票
        /// 1060
        /// </summary>
        [EnumDescription("离线单据")]
        NotSentTicket = 1 * 1000 + 60,

        /// <summary>
        ///  1061 多及分类
        /// </summary>
        [EnumDescription("多级分类")]
        LevelCategory = 1 * 1000 + 61,

        /// <summary>
        /// 1062 补充值时间戳
        /// </summary>
        [EnumDescription("补充值时间")]
        RechargeForDateTime = 1 * 1000 + 62,


        /// <summary>
        /// 1063 添加新商品
        /// </summary>
        [EnumDescription("新增商品")]
        AddProduct = 1 * 1000 + 63,

        /// <summary>
        /// 1064 抹零
        /// </summary>
        [EnumDescription("抹零")]
        WipeZero = 1 * 1000 + 64,

        /// <summary>
        /// 1065 选择整单的导购
        /// </summary>
        [EnumDescription("选择整单导购人员")]
        SelectGuiderInPaymentModule = 1 * 1000 + 65,

        /// <summary>
        /// 1066 选择会员
        /// </summary>
        [EnumDescription("选择会员")]
        SelectCustomerInPaymentModule = 1 * 1000 + 66,

        /// <summary>
        /// 1067 开启积分抵现
        /// </summary>
        [EnumDescription("积分抵现")]
        TicketPoint = 1 * 1000 + 67,

        /// <summary>
        /// 1068 切换组合支付方式
        /// </summary>
        [EnumDescription("切换组合支付方式")]
        SwitchPaymentMode = 1 * 1000 + 68,

        /// <summary>
        /// 1069 收银界面 — 更多操作
        /// </summary>
        [EnumDescription("更多操作")]
        MoreActions = 1 * 1000 + 69,

        /// <summary>
        /// 付款界面 - 支付方式7
        /// 1070
        /// </summary>
        [EnumDescription("支付方式7")]
        Payment7 = 1 * 1000 + 70,

        /// <summary>
        /// 付款界面 - 支付方式8
        /// 1071
        /// </summary>
        [EnumDescription("支付方式8")]
        Payment8 = 1 * 1000 + 71,

        /// <summary>
        /// 付款界面 - 支付方式9
        /// 1072
        /// </summary>
        [EnumDescription("支付方式9")]
        Payment9 = 1 * 1000 + 72,

        /// <summary>
        /// 付款界面 - 支付方式10
        /// 1073
        /// </summary>
        [EnumDescription("支付方式10")]
        Payment10 = 1 * 1000 + 73,

        /// <summary>
        /// 付款界面 - 支付方式11
        /// 1074
        /// </summary>
        [EnumDescription("支付方式11")]
        Payment11 = 1 * 1000 + 74,

        /// <summary>
        /// 快捷键 - 确定收款
        /// 1091
        /// </summary>
        [EnumDescription("确定收款")]
        PaymentPayPrint = 1 * 1000 + 91,

        /// <summary>
        /// 商品顺序1
        /// </summary>
        [EnumDescription("商品顺序1")]
        Product1 = 1 * 1000 + 76,

        /// <summary>
        /// 商品顺序2
        /// </summary>
        [EnumDescription("商品顺序2")]
        Product2 = 1 * 1000 + 77,

        /// <summary>
        /// 商品顺序3
        /// </summary>
        [EnumDescription("商品顺序3")]
        Product3 = 1 * 1000 + 78,

        /// <summary>
        /// 商品顺序4
        /// </summary>
        [EnumDescription("商品顺序4")]
        Product4 = 1 * 1000 + 79,

        /// <summary>
        /// 商品顺序5
        /// </summary>
        [EnumDescription("商品顺序5")]
        Product5 = 1 * 1000 + 80,

        /// <summary>
        /// 商品顺序6
        /// </summary>
        [EnumDescription("商品顺序6")]
        Product6 = 1 * 10000 + 781,

        /// <summary>
        /// 商品顺序7
        /// </summary>
        [EnumDescription("商品顺序7")]
        Product7 = 1 * 1000 + 82,

        /// <summary>
        /// 商品顺序8
        /// </summary>
        [EnumDescription("商品顺序8")]
        Product8 = 1 * 1000 + 83,

        /// <summary>
        /// 商品顺序9
        /// </summary>
        [EnumDescription("商品顺序9")]
        Product9 = 1 * 1000 + 84,

        /// <summary>
        /// 商品顺序10
        /// </summary>
        [EnumDescription("商品顺序10")]
        Product10 = 1 * 1000 + 85,

        /// <summary>
        /// 下一页按钮
        /// </summary>
        [EnumDescription("下一页")]
        NextPage = 1 * 1000 + 86,

        /// <summary>
        /// 上一页按钮
        /// </summary>
        [EnumDescription("上一页")]
        PreviousPage = 1 * 1000 + 87,

        /// <summary>
        /// 置零
        /// </summary>
        [EnumDescription("置零")]
        RestWeight = 1 * 1000 + 88,

        /// <summary>
        /// 去皮
        /// </summary>
        [EnumDescription("去皮")]
        SetNetWeight = 1 * 1000 + 89,

        #region 门店pro ==================== 2 ==========================

        /// <summary>
        /// 预付卡
        /// 2008
        /// </summary>
        [EnumDescription("预付卡")]
        PrepaidCard = 2 * 1000 + 8,

        /// <summary>
        /// 宠物寄养
        /// 2009
        /// </summary>
        [EnumDescription("宠物寄养")]
        PetFoster = 2 * 1000 + 9,

        #endregion ====================================================

        #region 餐饮快餐 ==================== 3 ==========================

        /// <summary>
        /// 房牌
        /// 3001
        /// </summary>
        [EnumDescription("房牌")]
        UsingTable = 3 * 1000 + 1,


        /// <summary>
        /// 礼包数量框
        /// 3003
        /// </summary>
        [EnumDescription("礼券销售")]
        PromotionCoupon = 3 * 1000 + 3,

        #endregion

        #region 超市专业版 ==================== 5 ==========================

        /// <summary>
        /// 预打包功能
        /// 5001
        /// </summary>
        [EnumDescription("预包装")]
        PrePackage = 5 * 1000 + 1,

        /// <summary>
        /// 核销 
        /// 5003
        /// </summary>
        [EnumDescription("核销")]
        WriteOff = 5 * 1000 + 3,

        /// <summary>
        /// 快速调价
        /// 5004
        /// </summary>
        [EnumDescription("快速调价")]
        ProductPriceSchedule = 5 * 1000 + 4,

        /// <summary>
        /// 5006 补打末单销售单据
        /// </summary>
        [EnumDescription("补打末单销售单据")]
        FillPrintLastTicket = 5 * 1000 + 6,

        /// <summary>
        /// 5007 写卡
        /// </summary>
        [EnumDescription("写卡")]
        WriteNumber = 5 * 1000 + 7,

        /// <summary>
        /// 5008 宠物诊断
        /// </summary>
        [EnumDescription("诊疗单")]
        PetDiagnosis = 5 * 1000 + 8,

        /// <summary>
        /// 5009 组装拆包
        /// </summary>
        [EnumDescription("组装拆包")]
        Pack = 5 * 1000 + 9,

        /// <summary>
        /// 促销方案
        /// </summary>
        [EnumDescription("促销方案选择")]
        PromotionLead = 5 * 1000 + 15,

        /// <summary>
        /// 单品改数量
        /// </summary>
        [EnumDescription("单品改数量")]
        ChangeProductCount = 5 * 1000 + 58,

        /// <summary>
        /// 条码框搜索会员
        /// </summary>
        [EnumDescription("条码框搜索会员")]
        ProductSearchCustomer = 5 * 1000 + 59,

        /// <summary>
        /// This is no-barcode checkout (description "无码收银"), value 5060. It is a different value
        /// from NoneBarcodeFoucs (1024), whose description is focusing the no-barcode product
        /// input.
        /// </summary>
        [EnumDescription("无码收银")]
        NoneBoarcode = 5 * 1000 + 60,

        /// <summary>
        /// This clears the selected member (description "取消会员"), value 5061. It is separate from
        /// SelectCustomer (1015) and from ProductSearchCustomer (5059), which searches for a member
        /// from the barcode box.
        /// </summary>
        [EnumDescription("取消会员")]
        CancelCustom = 5 * 1000 + 61,

        /// <summary>
        /// 销售商品报表
        /// </summary>
        [EnumDescription("销售商品报表")]
        SaleProductReport = 5 * 1000 + 62,

        /// <summary>
        /// This clears the purchase-in cache (description "进货清空缓存"), value 5063. It is a separate
        /// value from AddInventory (1009), which is the purchase-in action itself.
        /// </summary>
        [EnumDescription("进货清空缓存")]
        InventoryClear = 5 * 1000 + 63,

        /// <summary>
        /// The fast operate slots run one apart from 5064 to 5077, so slot k is 5063 + k; slot 3,
        /// for example, is 5066. Each slot carries the extra "global" description, like Cashier and
        /// ProductMinusOne. They are distinct from QuickPayment1 to 14, which have other values and
        /// other descriptions.
        /// </summary>
        [EnumDescription("0", "global")]
        [EnumDescription("快捷收款操作1")]
        QuickPaymentFastOperateItem1 = 5 * 1000 + 64,

        [EnumDescription("0", "global")]
        [EnumDescription("快捷收款操作2")]
        QuickPaymentFastOperateItem2 = 5 * 1000 + 65,

        [EnumDescription("0", "global")]
        [EnumDescription("快捷收款操作3")]
        QuickPaymentFastOperateItem3 = 5 * 1000 + 66,

        [EnumDescription("0", "global")]
        [EnumDescription("快捷收款操作4")]
        QuickPaymentFastOperateItem4 = 5 * 1000 + 67,

        [EnumDescription("0", "global")]
        [EnumDescription("快捷收款操作5")]
        QuickPaymentFastOperateItem5 = 5 * 1000 + 68,

        /// <summary>
        /// Slot 6 is 5063 + 6 = 5069.
        /// </summary>
        [EnumDescription("0", "global")]
        [EnumDescription("快捷收款操作6")]
        QuickPaymentFastOperateItem6 = 5 * 1000 + 69,

        [EnumDescription("0", "global")]
        [EnumDescription("快捷收款操作7")]
        QuickPaymentFastOperateItem7 = 5 * 1000 + 70,

        [EnumDescription("0", "global")]
        [EnumDescription("快捷收款操作8")]
        QuickPaymentFastOperateItem8 = 5 * 1000 + 71,

        [EnumDescription("0", "global")]
        [EnumDescription("快捷收款操作9")]
        QuickPaymentFastOperateItem9 = 5 * 1000 + 72,

        [EnumDescription("0", "global")]
        [EnumDescription("快捷收款操作10")]
        QuickPaymentFastOperateItem10 = 5 * 1000 + 73,

        [EnumDescription("0", "global")]
        [EnumDescription("快捷收款操作11")]
        QuickPaymentFastOperateItem11 = 5 * 1000 + 74,

        [EnumDescription("0", "global")]
        [EnumDescription("快捷收款操作12")]
        QuickPaymentFastOperateItem12 = 5 * 1000 + 75,

        [EnumDescription("0", "global")]
        [EnumDescription("快捷收款操作13")]
        QuickPaymentFastOperateItem13 = 5 * 1000 + 76,

        /// <summary>
        /// Slot 14, at 5077, is the last one. The next number, 5078, already belongs to
        /// ShoppingcartNextItem, so a fifteenth slot cannot continue the run without clashing.
        /// </summary>
        [EnumDescription("0", "global")]
        [EnumDescription("快捷收款操作14")]
        QuickPaymentFastOperateItem14 = 5 * 1000 + 77,

        /// <summary>
        /// This steps to the next shopping cart item, value 5078. It is a different value from
        /// MoveDownCheckItem in the 37100 group.
        /// </summary>
        [EnumDescription("0", "global")]
        [EnumDescription("购物车下一项")]
        ShoppingcartNextItem = 5 * 1000 + 78,

        /// <summary>
        /// This steps to the previous cart item, value 5079. It pairs with ShoppingcartNextItem and
        /// is separate from MoveUpCheckItem (37105).
        /// </summary>
        [EnumDescription("0", "global")]
        [EnumDescription("购物车上一项")]
        ShoppingcartPreviousItem = 5 * 1000 + 79,

        /// <summary>
        /// This prints price labels, value 5080. It is separate from BarcodePrinter (1030), whose
        /// description is the quick-launch label print.
        /// </summary>
        [EnumDescription("0", "global")]
        [EnumDescription("标价签打印")]
        LabelPriceTag = 5 * 1000 + 80,

        /// <summary>
        /// 5081 购物车整单导购
        /// </summary>
        [EnumDescription("0", "global")]
        [EnumDescription("购物车整单导购")]
        ShoppingcatGuider = 5 * 1000 + 81,

        /// <summary>
        /// 锁屏
        /// </summary>
        [EnumDescription("0", "global")]
        [EnumDescription("锁屏")]
        LockScreen = 5 * 1000 + 82,

        /// <summary>
        /// 社区团购订单
        /// </summary>
        [EnumDescription("社区团购订单")]
        CommunityGroupPurchaseOrder = 5 * 1000 + 83,

        #endregion =========================================================

        /// <summary>
        /// The shortcut groups the pack/unpack view (074 ProductPackView) names when it sets the
        /// shortcuts it takes (ALL less the sale screen's); Back is the go-back key.
        /// </summary>
        ALL = 37100,
        /// <summary>
        /// SubmitPayment through MoveDownCurrentPageShopCartItem take the consecutive values 37101
        /// to 37109, directly after ALL (37100). None of them has an EnumDescription, so no display
        /// text for them can come from that attribute.
        /// </summary>
        SubmitPayment = 37101,
        DeleteShopCartItem = 37102,
        ClearShopCart = 37103,
        /// <summary>
        /// MoveDownCheckItem (37104) and MoveUpCheckItem (37105) form a pair, as do
        /// SubCheckItemCount (37106) and AddCheckItemCount (37107).
        /// </summary>
        MoveDownCheckItem = 37104,
        MoveUpCheckItem = 37105,
        SubCheckItemCount = 37106,
        AddCheckItemCount = 37107,
        /// <summary>
        /// The current-page pair, 37108 and 37109, closes this run. KEY_ESCAPE follows at 37110.
        /// </summary>
        MoveUpCurrentPageShopCartItem = 37108,
        MoveDownCurrentPageShopCartItem = 37109,
        /// <summary>The Escape key: the till's label window (074 LabelPriceTagView) closes on it.</summary>
        KEY_ESCAPE = 37110,

        // The quick payment panel's buttons 1 to 14 (payment module QuickPaymentPanelView).
        [EnumDescription("快捷支付1")]
        QuickPayment1 = 29500,
        /// <summary>
        /// The buttons continue one apart, so button k is 29499 + k; QuickPayment10, for example,
        /// is 29509.
        /// </summary>
        [EnumDescription("快捷支付2")]
        QuickPayment2 = 29501,
        [EnumDescription("快捷支付3")]
        QuickPayment3 = 29502,
        [EnumDescription("快捷支付4")]
        QuickPayment4 = 29503,
        [EnumDescription("快捷支付5")]
        QuickPayment5 = 29504,
        [EnumDescription("快捷支付6")]
        QuickPayment6 = 29505,
        [EnumDescription("快捷支付7")]
        QuickPayment7 = 29506,
        [EnumDescription("快捷支付8")]
        QuickPayment8 = 29507,
        [EnumDescription("快捷支付9")]
        QuickPayment9 = 29508,
        [EnumDescription("快捷支付10")]
        QuickPayment10 = 29509,
        [EnumDescription("快捷支付11")]
        QuickPayment11 = 29510,
        [EnumDescription("快捷支付12")]
        QuickPayment12 = 29511,
        [EnumDescription("快捷支付13")]
        QuickPayment13 = 29512,
        /// <summary>
        /// QuickPayment14 is 29513. The fourteen buttons match the fourteen
        /// QuickPaymentFastOperateItem slots in count only, not in value: item 14 is 5077.
        /// </summary>
        [EnumDescription("快捷支付14")]
        QuickPayment14 = 29513,
        /// <summary>
        /// Back is an alias equal to GoBack, 1053. The two cannot both be switch case labels, and
        /// converting 1053 to a name may give either one. Attributes belong to fields, and Back has
        /// no EnumDescription of its own. A description lookup that resolves 1053 to the name Back
        /// therefore finds nothing, while resolving it to GoBack finds GoBack's text.
        /// </summary>
        Back = GoBack,

        // the leisure (beauty/hairdresser) edition's keys (its order board and cart)
        [EnumDescription("批发")]
        Leisure_WholeSale = 42850,
        /// <summary>
        /// The leisure values run one apart from 42850 (Leisure_WholeSale) to 42892 (LeisureBack).
        /// Many reuse the text of a 1xxx key; Leisure_LogOff, for example, shares "交接班" (handover)
        /// with HandOver (1004). Description text alone therefore does not identify one member.
        /// </summary>
        [EnumDescription("交接班")]
        Leisure_LogOff = 42851,
        [EnumDescription("新增会员")]
        Leisure_NewCustomer = 42852,
        [EnumDescription("销售单据")]
        Leisure_SaleTicket = 42853,
        [EnumDescription("网单")]
        Leisure_OrderStatus = 42854,
        [EnumDescription("系统设置")]
        Leisure_Settings = 42855,
        [EnumDescription("收货")]
        Leisure_ReceivingGoodState = 42856,
        [EnumDescription("盘点")]
        Leisure_Inventory = 42857,
        [EnumDescription("要货")]
        Leisure_ProductApply = 42858,
        [EnumDescription("商品编辑")]
        Leisure_ProductEdit = 42859,
        [EnumDescription("搜索")]
        Leisure_FocusSearch = 42860,
        [EnumDescription("会员信息")]
        Leisure_ClickMemberInfo = 42861,
        /// <summary>
        /// Its display text is "快捷键" (shortcut keys), the same text as HotKey (1017).
        /// </summary>
        [EnumDescription("快捷键")]
        Leisure_HideKeyboard = 42862,
        [EnumDescription("开钱箱")]
        Leisure_OpenCash = 42863,
        /// <summary>
        /// Its text is "退货" (return goods), the same as Refund (1022). Going back has its own
        /// member, LeisureBack (42892), with the text "返回".
        /// </summary>
        [EnumDescription("退货")]
        Leisure_Back = 42864,
        [EnumDescription("换货")]
        Leisure_Exchange = 42865,
        [EnumDescription("调货")]
        Leisure_Transfer = 42866,
        [EnumDescription("收支")]
        Leisure_Income = 42867,
        [EnumDescription("报损")]
        Leisure_ProductDomei = 42868,
        [EnumDescription("沽清")]
        Leisure_Sell = 42869,
        [EnumDescription("生产")]
        Leisure_Produce = 42870,
        [EnumDescription("预约")]
        Leisure_Appointment = 42871,
        [EnumDescription("充值卡")]
        Leisure_MemberCardInValue = 42872,
        [EnumDescription("预包装")]
        Leisure_Preorder = 42873,
        [EnumDescription("营销券")]
        Leisure_MarketingCoupon = 42874,
        [EnumDescription("购次卡")]
        Leisure_PrepaidCard = 42875,
        [EnumDescription("核销")]
        Leisure_ProductCancel = 42876,
        [EnumDescription("消息中心")]
        Leisure_Chat = 42877,
        [EnumDescription("会员付费升级")]
        Leisure_CustomerRecharge = 42878,
        [EnumDescription("小票打印")]
        Leisure_TicketPrinter = 42879,
        [EnumDescription("条码打印")]
        Leisure_BarcodePrinter = 42880,
        [EnumDescription("未上传单据")]
        Leisure_NotSentTicket = 42881,
        [EnumDescription("加单")]
        Leisure_AdditionalOrder = 42882,
        [EnumDescription("分类层级")]
        Leisure_AddCategoryLevel = 42883,
        [EnumDescription("促销导购")]
        Leisure_PromotionLead = 42884,
        [EnumDescription("库存查询")]
        Leisure_StockTransfer = 42885,
        /// <summary>
        /// This shows "锁屏" (lock screen), the same text as Lock (1029) and LockScreen (5082). These
        /// are three distinct values, so matching on the text cannot tell them apart.
        /// </summary>
        [EnumDescription("锁屏")]
        HideWindow = 42886,
        /// <summary>
        /// The text is "关闭" (close). It is a different value from UI_GlobalHotKey_CloseWindow
        /// (38500) and Close_HotKeysWindow (38502).
        /// </summary>
        [EnumDescription("关闭")]
        CloseWindow = 42887,
        /// <summary>
        /// The text is switching the sale type. Compare ChangeMode (1001), whose text is switching
        /// to wholesale mode, and Leisure_WholeSale (42850).
        /// </summary>
        [EnumDescription("切换销售类型")]
        ChangeSaleType = 42888,
        [EnumDescription("清空")]
        LeisureClearAll = 42889,
        [EnumDescription("结算")]
        LeisureSettle = 42890,
        [EnumDescription("会员")]
        AddMemberShip = 42891,
        /// <summary>
        /// This is the last leisure value, 42892, and it is separate from GoBack and Back (1053).
        /// </summary>
        [EnumDescription("返回")]
        LeisureBack = 42892,
    }
}
