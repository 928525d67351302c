namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 系统设置菜单名称常量
    /// </summary>
    public class SystemSettingPageNameConstants
    {
        /// <summary>
        /// 通用设置
        /// </summary>
        public const string GeneralSetting = "通用设置";
        /// <summary>
        /// 副屏与主分机
        /// </summary>
        public const string ScreenAndMultipleHostSetting = "副屏与主分机";
        /// <summary>
        /// 小票打印设置
        /// </summary>
        public const string TicketPrintSetting = "小票打印设置";
        /// <summary>
        /// 标签价签设置
        /// </summary>
        public const string LabelPrintSetting = "标签价签设置";
        /// <summary>
        /// 厨打设置
        /// </summary>
        public const string KitchenTicketSetting = "厨打设置";
        /// <summary>
        /// 裱花间打印设置
        /// </summary>
        public const string BiaoHuaJianKDSSetting = "裱花间打印设置";
        /// <summary>
        /// 其它硬件设置
        /// </summary>
        public const string ExternalDeviceSetting = "其他硬件设置";
        /// <summary>
        /// 进货设置
        /// </summary>
        public const string AddInventoryViewSetting = "商品进货设置";
        /// <summary>
        /// AI模式设置
        /// </summary>
        public const string AISetting = "AI识别设置";
        /// <summary>
        /// 称重设别
        /// </summary>
        public const string Fresh_DeviceSetting = "称重设备管理";
        /// <summary>
        /// TV设置
        /// </summary>
        public const string TVSetting = "TV设置";
        /// <summary>
        /// 快捷菜单
        /// </summary>
        public const string ShortcutMenuEditor = "快捷菜单设置";
        /// <summary>
        /// 账号管理与系统设置
        /// </summary>
        public const string AccountAndSystemInfo = "账号管理与系统设置";
        /// <summary>
        /// RFID收银参数配置
        /// </summary>
        public const string RFIDAppSystemSetting = "系统设置";
        /// <summary>
        /// RFID门禁组
        /// </summary>
        public const string RFIDACSSetting = "门禁设备管理";
        /// <summary>
        /// RFID门禁报警信息
        /// </summary>
        public const string RFIDACSWarnning = "门禁报警信息";
        /// <summary>
        /// 标签核销
        /// </summary>
        public const string RFIDUseLog = "RFID核销数据";
        /// <summary>
        /// 快捷支付
        /// </summary>
        public const string QuickPaymentSettings = "快捷支付设置";
    }

    /// <summary>
    /// 系统设置菜单分组的名称常量
    /// </summary>
    public class SystemSettingGroupNameConstants
    {
        /// <summary>
        /// 产品设置
        /// </summary>
        public const string ProductSetting = "界面设置";
        /// <summary>
        /// 会员设置
        /// </summary>
        public const string CustomerSetting = "会员设置";
        /// <summary>
        /// 导购
        /// </summary>
        public const string GuiderSetting = "导购设置";
        /// <summary>
        /// 单据设置
        /// </summary>
        public const string TicketSetting = "单据设置";
        /// <summary>
        /// 提示设置
        /// </summary>
        public const string PromptSettings = "提示设置";
        /// <summary>
        /// 其他硬件相关
        /// </summary>
        public const string Other = "其他设置";

        /// <summary>
        /// 副屏设置
        /// </summary>
        public const string ScreenSettings = "副屏设置";
        /// <summary>
        /// 客显设置
        /// </summary>
        public const string CustomerDisplayDeviceSettings = "客显设置";

        /// <summary>
        /// 主分机设置
        /// </summary>
        public const string MultipleHostSetting = "主分机";

        /// <summary>
        /// 小票打印设置 
        /// </summary>
        public const string TicketPrintSetting = "连接设置";
        /// <summary>
        /// 打印相关（小票打印的参数设置）
        /// </summary>
        public const string TicketPrintForParameterSetting = "打印相关";
        /// <summary>
        /// 小票打印列表
        /// </summary>
        public const string TicketPrintListSetting = "小票打印设置";
        /// <summary>
        /// 小票打印详情
        /// </summary>
        public const string TicketPrintSettingDetail = "收银小票机设置";

        /// <summary>
        /// 厨打打印列表
        /// </summary>
        public const string KitchenPrintListSetting = "厨打设置";
        /// <summary>
        /// 裱花间打印列表
        /// </summary>
        public const string BiaoHuaJianPrintListSetting = "裱花间打印设置";
        /// <summary>
        /// 厨打打印详情
        /// </summary>
        public const string KitchenPrintSettingDetail = "厨打设备设置";


        /// <summary>
        /// 标签设置（标签设置）
        /// </summary>
        public const string LabelPrintSetting = "连接设置";
        /// <summary>
        /// 打印相关（标签的参数设置）
        /// </summary>
        public const string LabelPrintForParameterSetting = "打印相关";
        /// <summary>
        /// 标签打印列表
        /// </summary>
        public const string LabelDestineSetting = "多标签设备设置";

        /// <summary>
        /// 快捷支付
        /// </summary>
        public const string QuickPaymentSettings = "快捷支付设置";

        /// <summary>
        /// 扫码枪/键盘
        /// </summary>
        public readonly static string ScanGunAndKeyboard = "扫码枪/键盘";
        /// <summary>
        /// 读卡器
        /// </summary>
        public const string CardReader = "读卡器";
        /// <summary>
        /// 视频叠加
        /// </summary>
        public const string PosToMonitor = "监控视频字符叠加";
        /// <summary>
        /// 通讯秤
        /// </summary>
        public const string ElectScale = "通讯秤";
        /// <summary>
        /// 电子价签
        /// </summary>
        public const string ElectPriceTag = "电子价签";
        /// <summary>
        /// 银联配置
        /// </summary>
        public const string PayDeviceSettings = "银联";
        /// <summary>
        /// 显示摄像头悬浮按钮
        /// </summary>
        public readonly static string BarcodeScanner = "显示摄像头悬浮按钮";
        /// <summary>
        /// 条码秤
        /// </summary>
        public const string BarcodeScale = "条码秤格式";
        /// <summary>
        /// 条码秤
        /// </summary>
        public const string BarcodeScaleSetting = "条码秤参数";

        /// <summary>
        /// 条码秤
        /// </summary>
        public const string BarcodeScale13Len = "条码秤格式（13位）";
        /// <summary>
        /// 条码秤
        /// </summary>
        public const string BarcodeScale18Len = "条码秤格式（18位）";
        /// <summary>
        /// RFID餐牌
        /// </summary>
        public const string RFIDMealPlate = "RFID餐牌";
        /// <summary>
        /// 税务打印
        /// </summary>
        public const string TaxPrint = "税务打印";
        /// <summary>
        /// 支付宝碰一碰
        /// </summary>
        public const string AlipayNfcDeviceSettings = "支付宝碰一碰";

        /// <summary>
        /// 进货Setting
        /// </summary>
        public const string AddInventoryViewSetting = "进货设置";

        /// <summary>
        /// RFID识别
        /// </summary>
        public const string RFIDBasket = "RFID识别";

        /// <summary>
        /// 快捷菜单与热键设置
        /// </summary>
        public const string ShortcutMenuAndHotKeyEditor = "快捷菜单与热键设置";

        /// <summary>
        /// 账号管理
        /// </summary>
        public const string AccountManager = "账号管理";
        /// <summary>
        /// 收银系统信息
        /// </summary>
        public const string PeltaLinPosSoftware = "星桥收银系统信息";

        /// <summary>
        /// 智能视觉
        /// </summary>
        public const string AISetting = "AI设置";
        /// <summary>
        /// 识别设备
        /// </summary>
        public const string AIScanSetting = "AI识别设备设置";
        /// <summary>
        /// 参数设置
        /// </summary>
        public const string AIParamsTitle = "参数设置";
        /// <summary>
        /// 人脸识别
        /// </summary>
        public const string AIFaceSetting = "AI人脸识别设置";

        /// <summary>
        /// TV连接
        /// </summary>
        public const string TVSetting = "TV连接";
        /// <summary>
        /// RFID收银门禁状态
        /// </summary>
        public const string RFIDACSState = "RFID门禁状态";
        /// <summary>
        /// 门禁设备设置
        /// </summary>
        public const string RFIDDeviceSetting = "RFID门禁连接设置";
        /// <summary>
        /// 博纬设备设置
        /// </summary>
        public const string RFIDDevice1 = "深圳博纬智能地埋门禁设置";
        /// <summary>
        /// 门禁报警信息
        /// </summary>
        public const string RFIDACSWarnning = "RFID门禁报警信息";
    }

    /// <summary>
    /// 系统设置菜单项的名称常量
    /// </summary>
    public class SystemSettingItemConstants
    {
        /// <summary>
        /// 快捷菜单设置
        /// </summary>
        public const string ShortcutMenu = "快捷菜单设置";
        /// <summary>
        /// 系统快捷键设置
        /// </summary>
        public const string HotKey = "系统快捷键设置";
        /// <summary>
        /// 快捷支付设置
        /// </summary>
        public const string QuickPayment = "快捷支付设置";
        /// <summary>
        /// 在主界面，新增的4种方式收银下单的商品和已存在的是否合并
        /// </summary>
        public const string ProductMergeInPlaceOrder = "收款时合并商品";
        /// <summary>
        /// 在主界面，餐饮售卖点菜，加入购物车的商品是否合并显示
        /// </summary>
        public const string ProductMergeInPlaceOrderCatering = "是否合并商品";
        /// <summary>
        /// 扫码收银下单时，现货商品必须捕获溯源码
        /// </summary>
        public const string ProductMustTraceCodeInPlaceOrder = "扫码收银是否必填溯源码";
        /// <summary>
        /// 在主界面，显示新增商品按钮
        /// </summary>
        public const string ShowCreateProductButton = "在主页显示新增商品按钮";
        /// <summary>
        /// 在主界面，显示选中商品的图片
        /// </summary>
        public const string ShowSelectedProductImage = "在主页显示选中商品图片";
        /// <summary>
        /// 在主界面，点击商品图片是否显示详情
        /// </summary>
        public const string ClickProductImageShow = "主界面点击商品图片是否显示详情";
        /// <summary>
        /// 在主界面，是否显示商品货号
        /// </summary>
        public const string ShowProductNo = "显示货号";

        /// <summary>
        /// Label for the option that shows the previous order's details on the main screen. As a
        /// const, its text is compiled into every assembly that uses it, so a change takes effect
        /// only after those assemblies are rebuilt.
        /// </summary>
        public const string ShowLastAmount = "主界面显示上单信息";

        /// <summary>
        /// These four search labels are static readonly rather than const, so they are read at run
        /// time and cannot be used where C# requires a constant, such as a case label or an
        /// attribute argument.
        /// </summary>
        public static readonly string ProductSearchMode = "商品搜索模式";
        /// <summary>
        /// Label for choosing which product attributes a search matches against.
        /// </summary>
        public static readonly string ProductSearchPrecisionOptions = "搜索商品属性";
        /// <summary>
        /// Label for the option that recognises a complete barcode typed into the fuzzy search.
        /// </summary>
        public static readonly string ProductSearchFuzzyBarcodePrecision = "自动识别完整条码";
        /// <summary>
        /// Label for how the screen reacts when a search finds no product at all.
        /// </summary>
        public static readonly string ProductSearchNotFoundMessageMode = "搜索不到任何商品时";
        /// <summary>
        /// 点餐场景，搜索菜品入口是否可用
        /// </summary>
        public const string ShowRestaurantSearch = "开启商品搜索";
        /// <summary>
        /// 商品列表的显示样式 0/nil：标准模式,1：紧凑模式, 2: 快捷模式, 3：导购模式(老的可选导购的紧凑模式), 4餐饮模式(中餐的售卖点菜模式下是否显示售卖菜品)
        /// </summary>
        public const string ProductSizeMode = "商品显示模式";
        /// <summary>
        /// 点选模式的名称
        /// </summary>
        public const string ClickProdcutModeTitle = "点选商品设置";
        /// <summary>
        /// 商品添加到购物车后的编辑框样式
        /// </summary>
        public const string TicketItemEditerStyle = "商品详情样式";
        /// <summary>
        /// 菜单模式字体大小
        /// </summary>
        public const string CateringFontSize = "菜单模式字号";
        /// <summary>
        /// 桌台列表一栏显示数量
        /// </summary>
        public const string ShowTableNum = "一行显示桌台数量";
        /// <summary>
        /// 下载商品图片
        /// </summary>
        public const string DownloadProductImageTitle = "下载商品图片";
        /// <summary>
        /// 商品的编辑模式
        /// </summary>
        public const string ProductEditModeTitle = "商品编辑模式";
        /// <summary>
        /// 商品添加到购物车后的款式
        /// </summary>
        public const string ProductEditWindowDisplayMode = "商品编辑模式";

        /// <summary>
        /// 加购界面右上角显示收银按钮，方便收银
        /// </summary>
        public const string ShowPayOnShoppingCart = "点单界面显示收银";

        /// <summary>
        /// 加购界面左下侧面板显示已点商品信息
        /// </summary>
        public const string DisplayOrderedProductsOnShoppingCart = "点单界面显示已点商品信息";

        /// <summary>
        /// 加购后自动退出商品搜索
        /// </summary>
        public const string AutoExitProductSearchAfterAddingToCart = "加入购物车后自动退出搜索商品";

        /// <summary>
        /// 开机自动启动程序
        /// </summary>
        public const string WindowStartWithOpenApp = "开机自动启动";
        /// <summary>
        /// 自动登录
        /// </summary>
        public const string OpenAppWithAutoLogin = "自动登录";
        /// <summary>
        /// 自动锁屏（无操作）
        /// </summary>
        public const string WinLocked = "自动锁屏";
        /// <summary>
        /// 自动锁屏（无操作）分钟数
        /// </summary>
        public const string WinLockedForNumber = "自动锁屏(分钟)";
        /// <summary>
        /// 数据同步
        /// </summary>
        public const string DataSync = "数据同步";
        /// <summary>
        /// 备份系统设置
        /// </summary>
        public const string BackupSetting = "备份系统设置";
        /// <summary>
        /// 账号管理
        /// </summary>
        public const string AccountInfo = "用户账号";
        /// <summary>
        /// 本地DNS缓存
        /// </summary>
        public const string UseCustomDNS = "增强网络安全";
        /// <summary>
        /// 电脑名称
        /// </summary>
        public const string ComputerName = "本地设备名称";

        /// <summary>
        /// 本地设备名称和编号
        /// </summary>
        public const string ComputerNameAndDeviceId = "本地设备名称/设备自编码";
        /// <summary>
        /// 交接班自动退出应用
        /// </summary>
        public const string AutoHangOverExitApp = "交接班自动退出程序";

        /// <summary>
        /// 会员生日提醒
        /// </summary>
        public const string CustomerBirthdayRemindTitle = "会员生日提醒";
        /// <summary>
        /// 检查n天内生日的会员
        /// </summary>
        public const string CustomerBirthdayRemindNDayTitle = "检查n天内生日的会员";
        /// <summary>
        /// 会员详情常驻
        /// </summary>
        public const string MemberRealSearchTitle = "会员详情常驻";
        /// <summary>
        /// 会员手机号二次确认
        /// </summary>
        public const string CustomerPhoneCheckTitle = "会员手机号二次确认";
        /// <summary>
        /// 实体同步单据上传服务端
        /// </summary>
        public const string SyncSubmitCustomerOrderTitle = "会员单据同步上传";
        /// <summary>
        /// 会员生日关怀
        /// </summary>
        public const string CustomerBirthdayRemindSetTitle = "会员生日关怀";
        /// <summary>
        /// 开启付款余额不足提醒
        /// </summary>
        public const string BalanceNotEnoughRemindTitle = "开启付款余额不足提醒";
        /// <summary>
        /// 整单导购员提醒
        /// </summary>
        public const string PromptGuiderTitle = "整单导购员提醒";
        /// <summary>
        /// 提成提醒
        /// </summary>
        public const string PromptGuiderForLeisureTitle = "是否开启提成提醒";
        /// <summary>
        /// 单品导购提醒
        /// </summary>
        public const string PromptGuiderForItemTitle = "单品导购提醒";
        /// <summary>
        /// 整单导购员提醒 开台员工
        /// </summary>
        public const string PromptCashierTitle = "整单导购员默认为开台员工";
        /// <summary>
        /// 点餐界面单品导购
        /// </summary>
        public const string PromptItemGuiderForChineseFoodTitle = "点餐界面显示设置单品导购";
        /// <summary>
        /// 单据备注必填
        /// </summary>
        public const string TicketRemarkRequiredTitle = "单据备注必填";
        /// <summary>
        /// 本单不积分
        /// </summary>
        public const string PointsForTicketTitle = "收银界面开启本单不积分勾选项";
        /// <summary>
        /// 收银界面填写服务人数
        /// </summary>
        public const string PeopelMealsForCashierRequiredTitle = "收银填写服务人数";
        /// <summary>
        /// 挂单填写服务人数
        /// </summary>
        public const string PeopelMealsForPendingOrderRequiredTitle = "挂单填写服务人数或备注";
        /// <summary>
        /// 收银界面填写宠物数量
        /// </summary>
        public const string PeopelMealsForCashierRequiredTitle_Pet = "收银填写宠物数量";
        /// <summary>
        /// 挂单填写宠物数量
        /// </summary>
        public const string PeopelMealsForPendingOrderRequiredTitle_Pet = "挂单填写宠物数量或备注";
        /// <summary>
        /// 叫号
        /// </summary>
        public const string LineUpTitle = "收银界面是否显示牌号输入框";
        /// <summary>
        /// 打包
        /// </summary>
        public const string TakeOutTitle = "打包";
        /// <summary>
        /// 外卖
        /// </summary>
        public const string DeliveryTitle = "外卖";
        /// <summary>
        /// 堂食
        /// </summary>
        public const string DineTitle = "堂食";
        /// <summary>
        /// 挂单时打开等呼备菜开关
        /// </summary>
        public const string PrepareTitle = "挂单开启等叫备菜";
        /// <summary>
        /// 快速收银后是否返回桌台管理
        /// </summary>
        public const string IsQuickCashierBackMainFormTitle = "快速点餐收银后是否返回桌台管理";

        /// <summary>
        /// 换桌时是否打印菜品明细
        /// </summary>
        public const string IsChangeTablePrintDetailTitle = "换桌是否打印菜品明细";
        /// <summary>
        /// 使用分装功能
        /// </summary>
        public const string UsePocketTitle = "使用分装功能";
        /// <summary>
        /// 禁止同步其他设备的单据
        /// </summary>
        public const string DisableSyncOtherDevicesTitle = "禁止同步其他设备单据";
        /// <summary>
        /// 使挂起功能可用
        /// </summary>
        public const string UsePendingTitle = "开启挂起功能";
        /// <summary>
        /// 系统提示未处理订单重复提醒
        /// </summary>
        public const string SystemRepeatedlyReminded = "未处理订单重复提醒";
        /// <summary>
        /// 系统提示消息通知
        /// </summary>
        public const string SystemInfoNoticeTitle = "系统弹窗提示";
        /// <summary>
        /// 系统提示消息通知
        /// </summary>
        public const string SystemInfoNoticeSettingTitle = "系统弹窗设置（弹窗/语音）";
        /// <summary>
        /// 使购物车快捷操作栏可用
        /// </summary>
        public const string UseShoppingcartEditorBar = "开启购物车快捷操作栏";
        /// <summary>
        /// 购物车快捷操作栏设置
        /// </summary>
        public const string SetShoppingcartEditorBarTouchViewMode = "设置购物车快捷操作栏";
        /// <summary>
        /// 设置购物车快捷栏排序
        /// </summary>
        public const string ShoppingcartEditorBarSort = "购物车快捷操作栏功能排序";
        /// <summary>
        /// 暂存单显示模式
        /// </summary>
        public const string TemporaryTicketDisplayMode = "暂存单显示模式";
        /// <summary>
        /// 主界面开启商品数量操作栏
        /// </summary>
        public const string UseShoppingcartProductNumberEditorBar = "主界面开启商品数量操作栏";
        /// <summary>
        /// 收银语音播报设置
        /// </summary>
        public const string PlayCashMsgTitle = "收银语音播报设置";
        /// <summary>
        /// 所有语音播报
        /// </summary>
        public const string AllVoicePlayTitle = "所有语音播报";
        /// <summary>
        /// 主界面扫码
        /// </summary>
        public const string QuickCashierTitle = "主界面扫码收银";
        /// <summary>
        /// 扫会员动态码时提示有可用优惠券（主界面扫码收银）
        /// </summary>
        public const string RemindAvailableCouponOnQuickCashierTitle = "扫会员动态码时提示有可用优惠券（主界面扫码收银）";
        /// <summary>
        /// 主界面风格
        /// </summary>
        public const string MainStyleTitle = "主界面风格";
        /// <summary>
        /// 标签分组的商品加载时隐藏销售分类
        /// </summary>
        public const string SaleProductRangeFromTagTitle = "按商品标签组加载销售分类";
        /// <summary>
        /// 小票打印隐藏流水号
        /// </summary>
        public const string HideSNInTicketTitle = "小票打印隐藏流水号";
        /// <summary>
        /// 禁用手写笔支持
        /// </summary>
        public const string DisableWPFTabletSupport = "禁用手写笔支持";
        /// <summary>
        /// 禁用WindowChrome
        /// </summary>
        public const string DisableWindowChrome = "禁用WindowChrome（软件需要重启）";
        /// <summary>
        /// 开启备用金
        /// </summary>
        public const string RevolvingAmountTitle = "开启备用金";
        /// <summary>
        /// 开启订金功能
        /// </summary>
        public const string ShowDepositTitle = "订金功能";
        /// <summary>
        /// 扫码点单限制开台才可提交订单
        /// </summary>
        public const string RequireOpenTableForOrder = "扫码点单限制开台才可提交订单";
        /// <summary>
        /// 券扫码下单
        /// </summary>
        public const string CouponUserFastConsumeTitle = "券扫码下单";
        /// <summary>
        /// 收银界面是否显示磅秤称重模块
        /// </summary>
        public const string ShowElectronicScalePanelTitle = "主界面是否显示称重模块（重新登陆后生效）";
        /// <summary>
        /// 系统参数设置制作人必选
        /// </summary>
        public const string ProduceRequiredTitle = "开启制作人必选";
        /// <summary>
        /// 程序启动时自动启动KDS
        /// </summary>
        public const string OpenKDSTitle = "程序启动时自动启动KDS";
        /// <summary>
        /// 是否打印进货小票
        /// </summary>
        public const string AddInventoryIsPrint = "是否打印进货小票";
        /// <summary>
        /// 进货先选择供应商
        /// </summary>
        public const string AddInventorySelectSupplier = "进货先选择供应商";
        /// <summary>
        /// 生鲜商品重复添加时是否另起一行
        /// </summary>
        public const string RAddInventoryepeatPAddNewRow = "生鲜商品存在时否另起一行";
        /// <summary>
        /// 主界面是否显示称重模块
        /// </summary>
        public const string ShowElectronicScalePanelTitleForChinfood = "主界面是否显示称重模块";
        /// <summary>
        /// 进货功能提示
        /// </summary>
        public const string AddInventoryTip = "温馨提示:进货功能适用于本门店补充商品库存,如果您本次进货单未提交,系统将自动保存为草稿,再次进入进货模式您可以选择恢复进货数据或清除草稿并开始新的进货";
        /// <summary>
        /// 清除进货单的快捷键提示
        /// </summary>
        public const string AddInventoryTipF1 = "F1 可清除当前进货单";
        /// <summary>
        /// 唯一码
        /// </summary>
        public const string IsBarcodeFormatApparel = "开启唯一码";
        /// <summary>
        /// 券码过渡 是否选择数量
        /// </summary>
        public const string CouponUserFastConsumeForQuantityTitle = "券扫码下单手动选择数量";
        /// <summary>
        /// 开启盘点模式是否开启
        /// </summary>
        public const string StocktakingModeTitle = "盘点模式";
        /// <summary>
        /// 外带饮品取押金订单通知
        /// </summary>
        public const string TakeOutBeverageDepositOrderRemind = "接收顾客取酒提醒";
        /// <summary>
        /// 支付宝碰一下会员
        /// </summary>
        public const string AlipayNFCCustomerReaderTitle = "支付宝碰一下会员";

        /// <summary>
        /// 手动读卡
        /// </summary>
        public const string CardReadModeTitle = "读卡器读取会员卡";
        /// <summary>
        /// 循环读卡
        /// </summary>
        public const string CardLoopRead = "自动读卡（轮询）";
        /// <summary>
        /// 返回设备型号
        /// </summary>
        public const string CardDeviceTypeTitle = "读卡器型号";
        /// <summary>
        /// 端口号
        /// </summary>
        public const string CardDevicePortTitle = "读卡器连接端口";
        /// <summary>
        /// 波特率
        /// </summary>
        public const string CardDeviceBaudRateTitle = "读卡器串口波特率";
        /// <summary>
        /// 读卡器SDK点击下载
        /// </summary>
        public const string DownloadCardSDK = "点击下载SDK";
        /// <summary>
        /// 读取类型
        /// </summary>
        public const string CardDeviceModeTitle = "读取类型";
        /// <summary>
        /// 卡号数据所在扇区
        /// </summary>
        public const string CardNumberSectorTitle = "卡号数据所在扇区";
        /// <summary>
        /// 卡号数据所在扇区的数据块
        /// </summary>
        public const string CardNumberBlockTitle = "卡号数据所在扇区的数据块";

        /// <summary>
        /// slt4442卡号起始位
        /// </summary>
        public const string SLE4442StartTitle = "IC卡卡号起始位置";
        /// <summary>
        /// slt4442卡号结束位
        /// </summary>
        public const string SLE4442EndTitle = "IC卡卡号结束位置";
        /// <summary>
        /// RF 射频识别卡使用（将卡放在端口识别区，自动化识别）
        /// </summary>
        public const string RFCardKeyTitle = "RF射频卡/IC卡密码";
        /// <summary>
        /// RF 射频识别卡使用（将卡放在端口识别区，自动化识别）
        /// </summary>
        public const string RFCardKeyModeTitle = "RF射频卡扇区密码模式";

        /// <summary>
        /// 卡号数据结构类型
        /// </summary>
        public const string SectorBlockDataTypeTitle = "卡号数据结构类型";
        /// <summary>
        /// 结束符
        /// </summary>
        public const string SectorBlockDataSpecifyTerminatorTitle = "卡号数据结束符";
        /// <summary>
        /// 卡密钥
        /// </summary>
        public const string CardSectorDataKeyTitle = "卡号秘钥";
        /// <summary>
        /// EPC解析后找不到临时商品是否提示
        /// </summary>
        public const string EPCNoticeNoFindProductTitle = "EPC解析后找不到商品是否提示";

        // 监控字符叠加
        public const string PosToMonitorTitle = "开启字符叠加";
        /// <summary>
        /// The video overlay group reuses short labels like this one, so the text alone does not
        /// say which group it belongs to; a lookup by text must also check the group.
        /// </summary>
        public const string PosToMonitorConnection = "连接配置";
        /// <summary>
        /// Label for the format of the characters sent to the monitoring video overlay.
        /// </summary>
        public const string PosToMonitorDataType = "字符格式";
        /// <summary>
        /// Label for the button that sends test characters to the overlay.
        /// </summary>
        public const string PosToMonitorDataTest = "发送测试";


        // 通讯秤
        public const string ElectScaleTitle = "开启通讯秤";
        /// <summary>
        /// The scale labels from brand to test are short, generic words. "波特率" here has the same
        /// text as CusDisplayBaudRateTitle, so text alone cannot tell the two options apart.
        /// </summary>
        public const string ElectScaleBrandTitle = "品牌";
        /// <summary>
        /// Label for the scale model, shown next to the brand.
        /// </summary>
        public const string ElectScaleTypeTitle = "型号";
        /// <summary>
        /// Label for the serial port the scale is connected to.
        /// </summary>
        public const string ElectScalePortTitle = "串口号";
        /// <summary>
        /// Same text as CusDisplayBaudRateTitle; identify the option by the constant, not by its
        /// displayed text.
        /// </summary>
        public const string ElectScaleBaudRateTitle = "波特率";
        /// <summary>
        /// Label for switching on unit conversion of the weight.
        /// </summary>
        public const string ElectScaleOpenUnitTitle = "开启称重换算";
        /// <summary>
        /// Label for the unit the scale reports in.
        /// </summary>
        public const string ElectScaleUnitTitle = "电子秤单位";
        /// <summary>
        /// Label for taring when several portions are weighed.
        /// </summary>
        public const string PackageWeightTitle = "多份称重去皮";
        /// <summary>
        /// Label for the action that downloads and tests weighing.
        /// </summary>
        public const string ElectScaleTestTitle = "下载并测试称重";
        /// <summary>
        /// Label for continuous weighing.
        /// </summary>
        public const string ContinuityWeightTitle = "连续称重";


        // 条码秤
        public const string BarcodeIdentificationCode = "称重识别码";
        /// <summary>
        /// Barcode scale labels: format of the piece-count field in the scale barcode.
        /// </summary>
        public const string BarcodePieceFormat = "计件数量格式";
        /// <summary>
        /// Label for the check applied to weighed barcodes.
        /// </summary>
        public const string BarcodeWeightVerify = "称重条码校验";
        /// <summary>
        /// Label for printing the quantity of weighed items as 1 on the receipt.
        /// </summary>
        public const string BarcodeTicketPrintWeight = "收银小票称重商品数量固定为1";
        /// <summary>
        /// Label for hiding the unit price of weighed items on the receipt.
        /// </summary>
        public const string BarcodeWeightPriceShow = "收银小票隐藏称重商品单价";
        /// <summary>
        /// Label for the scale code format.
        /// </summary>
        public const string BarcodeScaleTitle = "秤码格式";
        /// <summary>
        /// Label for the link that jumps to the barcode scale settings.
        /// </summary>
        public const string BarcodeScaleSettingGoto = "前往设置条码秤";
        /// <summary>
        /// Label for the number of decimal places kept in the weight.
        /// </summary>
        public const string BarcodeScaleWeighTitle = "重量精度";
        /// <summary>
        /// Label for the number of decimal places kept in the amount.
        /// </summary>
        public const string BarcodeScaleAmountTitle = "金额精度";
        /// <summary>
        /// Label for how the price is taken from the scale barcode.
        /// </summary>
        public const string BarcodeScalePriceTypeTitle = "取价方式";

        // 电子价签
        public const string ElectPriceTagTitle = "开启电子价签";
        /// <summary>
        /// Electronic price tag labels: device type.
        /// </summary>
        public const string ElectPriceTagTypeTitle = "电子价签设备类型";
        /// <summary>
        /// Label for the price tag service address.
        /// </summary>
        public const string ElectPriceTagUrlTitle = "服务URL";
        /// <summary>
        /// The two labels below keep the device vendor's own field names, CustomerStoreCode and
        /// StoreCode, so the text shown matches that vendor's terms.
        /// </summary>
        public const string ElectPriceTagCusCodeTitle = "汉朔CustomerStoreCode";
        /// <summary>
        /// Label for the vendor store code field.
        /// </summary>
        public const string ElectPriceTagStoreCodeTitle = "汉朔StoreCode";

        /// <summary>
        /// Bank card terminal labels: device type. The port, IP and serial settings below apply to
        /// the chosen type.
        /// </summary>
        public const string PayDeviceModeTitle = "银联设备类型";
        /// <summary>
        /// Label for the terminal's serial port.
        /// </summary>
        public const string PayDeviceSerialPortConfigTitle = "串口设置";
        /// <summary>
        /// Label for the terminal's baud rate.
        /// </summary>
        public const string PayDeviceBaudRateConfigTitle = "波特率设置";
        /// <summary>
        /// Label for the terminal's IP address.
        /// </summary>
        public const string PayDeviceIpConfigTitle = "IP地址设置";
        /// <summary>
        /// Label for the terminal's network port.
        /// </summary>
        public const string PayDevicePortConfigTitle = "端口设置";
        /// <summary>
        /// Label for the terminal's device number.
        /// </summary>
        public const string PayDeviceSnTitle = "设备编号";

        /// <summary>
        /// RFID识别
        /// </summary>
        public const string RFIDBasketIsUseTitle = "开启RFID识别";
        /// <summary>
        /// RFID识别
        /// </summary>
        public const string RFIDBasketTypeTitle = "识别设备";
        /// <summary>
        /// RFID连接端口
        /// </summary>
        public const string RFIDBasketPortTitle = "连接端口";
        /// <summary>
        /// RFID识别
        /// </summary>
        public const string RFIDBasketReaderTypeTitle = "识别方式";
        /// <summary>
        /// RFID识别
        /// </summary>
        public const string RFIDBasketConnectTitle = "测试连接";
        /// <summary>
        /// RFID识别
        /// </summary>
        public const string RFIDBasketTimeTitle = "超时时间（s）";
        /// <summary>
        /// RFID识别
        /// </summary>
        public const string RFIDBasketTime2Title = "识别内容界面停留时间";
        /// <summary>
        /// RFID识别
        /// </summary>
        public const string RFIDSyncIpTitle = "RFID收银写入地址";
        /// <summary>
        /// RFID识别
        /// </summary>
        public const string RFIDSyncIpButtonTitle = "测试RFID收银写入地址";
        /// <summary>
        /// 读写器设备
        /// </summary>
        public const string RFIDDeviceTitle = "读写器设备";
        /// <summary>
        /// 商品绑定标签
        /// </summary>
        public const string RFIDDeviceBindTitle = "商品绑定标签";
        /// <summary>
        /// 读写器自动读操作
        /// </summary>
        public const string RFIDAutoReadTitle = "是否开启自动读取";
        /// <summary>
        /// 读写器自动过滤同一个标签
        /// </summary>
        public const string RFIDAutoTitle = "智能识别过滤重复标签";
        /// <summary>
        /// 读写器穿行标签间隔单位
        /// </summary>
        public const string RFIDAutoScanOrderIntervalTitle = "相同标签识别间隔几分钟";

        /// <summary>
        /// 税局打印
        /// </summary>
        public const string InvoiceTypeTitle = "税务打印";
        /// <summary>
        /// 税局打印证书选择
        /// </summary>
        public const string CertificateNameTitle = "选择证书";
        /// <summary>
        /// 税局打印
        /// </summary>
        public const string ApiPACTitle = "PAC";

        /// <summary>
        /// 开启AI识别商品图片
        /// </summary>
        public const string OpenAITitle = "是否开启AI智能商品图片识别";
        /// <summary>
        /// 选择ai模型
        /// </summary>
        public const string AIModeTitle = "选择AI模型";
        /// <summary>
        /// ai摄像头设备
        /// </summary>
        public const string AICameraTitle = "摄像头型号";
        /// <summary>
        /// ai摄像头像素
        /// </summary>
        public const string AICameraPixelTitle = "摄像头分辨率";
        /// <summary>
        /// ai摄像头禁止硬件加速
        /// </summary>
        public const string AIHardwareAccelerationTitle = "摄像头禁止硬件加速";
        /// <summary>
        /// ai识别区域设置
        /// </summary>
        public const string AIScanAreaTitle = "识别区域设置";
        /// <summary>
        /// ai语音播报
        /// </summary>
        public const string AIVoideTitle = "Al是否开启语音播报";
        /// <summary>
        /// ai下载更新模型
        /// </summary>
        public const string AIUpdateModeTitle = "下载更新模型";
        /// <summary>
        /// ai清空本地学习列表
        /// </summary>
        public const string AIClearStudyLogTitle = "清空本地学习列表";
        /// <summary>
        /// ai同步学习列表到本机
        /// </summary>
        public const string AIDownloadStudyLogTitle = "同步学习列表到本机";
        /// <summary>
        /// ai上传
        /// </summary>
        public const string AIUploadStudyLogTitle = "备份上传本地学习列表到服务器";

        /// <summary>
        /// ai匹配算法
        /// </summary>
        public const string AIFreshAlgorithmTitle = "匹配算法";
        /// <summary>
        /// 匹配算法阈值
        /// </summary>
        public const string AIgorithmThresholdTitle = "匹配算法阈值（建议值为0.7）";
        /// <summary>
        /// 散称零食匹配算法阈值
        /// </summary>
        public const string AIRetailAlgorithmThresholdTitle = "散称零食匹配算法阈值（建议值为0.7）";
        /// <summary>
        /// ai识速度
        /// </summary>
        public const string AIScanSpeedTitle = "识别速度";
        /// <summary>
        /// ai识别感应重量
        /// </summary>
        public const string AIScanWeightTitle = "识别感应重量设置";
        /// <summary>
        /// ai识别输出数量
        /// </summary>
        public const string AIScanShowNumberTitle = "识别输出数量";

        /// <summary>
        /// ai播报语速
        /// </summary>
        public const string AIVoicePlaySPDTitle = "设置语音播报语速";
        /// <summary>
        /// 识别成功自动跳回识别页面
        /// </summary>
        public const string AIToScanViewTitle = "识别成功自动跳回识别页面";

        /// <summary>
        /// ai实时学习开关
        /// </summary>
        public const string AISacnAutoStudyTitle = "实时学习开关";

        /// <summary>
        /// ai设备名称
        /// </summary>
        public const string AIDeviceNameTitle = "设备名称";

        /// <summary>
        /// 是否在电子秤稳定之后识别
        /// </summary>
        public const string AIStableScanTitle = "是否称重量稳定后识别";

        /// <summary>
        /// 商品检测分
        /// </summary>
        public const string AIProductCheckTitle = "商品检测分值";

        /// <summary>
        /// 识别预警分值
        /// </summary>
        public const string AIProductWarningTitle = "识别预警分值";

        /// <summary>
        /// 是否开启快速加购自定义商品
        /// </summary>
        public const string AICustomAIProductTitle = "是否开启快速加购栏自定义商品";

        /// <summary>
        /// ai首页搜索商品
        /// </summary>
        public const string AISearchInMainTitle = "AI主界面是否开启搜索商品和快捷支付";
        /// <summary>
        /// ai首页搜索商品
        /// </summary>
        public const string AISearchProductInMainTitle = "AI主界面是否开启搜索商品";
        /// <summary>
        /// ai低于预警分值是否语音播报
        /// </summary>
        public const string AIBelowScorePayVoiceTitle = "低于预警分值是否语音播报";

        /// <summary>
        /// 逃单提醒
        /// </summary>
        public const string AICheckOrderPayTitle = "逃单提醒";
        /// <summary>
        /// 自动识别两个订单识别间隔几秒
        /// </summary>
        public const string AIAutoScanOrderIntervalTitle = "自动识别两个订单识别间隔几秒";
        /// <summary>
        /// 是否开启ai识别播报
        /// </summary>
        public const string AIScanOverPalyVoideTitle = "识别完成之后是否语音播报提醒";

        /// <summary>
        /// 学习界面是否开始实时采集
        /// </summary>
        public const string AIIsGatherTitle = "学习界面是否开启实时采集";

        /// <summary>
        /// 是否开启摄像头灯光
        /// </summary>
        public const string AICameraAutoExposureTitle = "是否开启摄像头灯光";
        /// <summary>
        /// 无推荐替换是否显示主界面
        /// </summary>
        public const string AIReplaceIsShowMainTitle = "无推荐替换商品时，是否显示主界面";
        /// <summary>
        /// 是否回到点选主界面
        /// </summary>
        public const string AIIsShowMainFormTitle = "是否返回点选主界面";

        /// <summary>
        /// 人脸识别
        /// </summary>
        public const string AIFaceSacn = "人脸识别";
        /// <summary>
        /// 人脸识别次数
        /// </summary>
        public const string AIFaceDistinguishCount = "人脸识别连拍次数(次数越大识别率越高，扣减识别次数越多)";
        /// <summary>
        /// 人脸识别摄像头
        /// </summary>
        public const string AIFaceCamera = "摄像头（人脸识别）";

        /// <summary>
        /// 人脸识别摄像头分辨率
        /// </summary>
        public const string AIFaceCameraResolution = "摄像头（人脸识别）分辨率";
        /// <summary>
        /// 人脸数据
        /// </summary>
        public const string AIFaceData = "人脸数据";

        /// <summary>
        /// 人脸识别包版本
        /// </summary>
        public const string AIFacModeVersion = "人脸模型版本信息";

        /// <summary>
        /// 从摄像头取的图片，人脸的宽度占摄像头影响的宽度的比例，
        /// </summary>
        public const string AIFaceProportion = "人脸宽度占摄像头画面宽度比例";
        /// <summary>
        /// 人脸模型下载
        /// </summary>
        public const string AIFaceModeDownload = "下载人脸模型";

        /// <summary>
        /// ai烘焙类商品阈值
        /// </summary>
        public const string AIBakingAlgorithmThresholdTitle = "商品识别阈值";
        /// <summary>
        /// ai计算棒阈值
        /// </summary>
        public const string AIBakingCardAlgorithmThresholdTitle = "计算棒商品检测阈值";
        /// <summary>
        /// 烘焙自动识别
        /// </summary>
        public const string AIAutoScanInAIProductTitle = "是否开启自动识别";
        /// <summary>
        /// 自动识别灵敏度
        /// </summary>
        public const string AIBakingAutoScanThresholdTitle = "自动识别灵敏度（越低越灵敏）";

        /// <summary>
        /// 烘焙备份学习列表
        /// </summary>
        public const string AIBakingBakTitle = "备份学习列表";
        /// <summary>
        /// 烘焙同步学习列表
        /// </summary>
        public const string AIBakingSyncTitle = "同步学习列表";
        /// <summary>
        /// 烘焙初始化
        /// </summary>
        public const string AIBakingInitTitle = "初始化";
        /// <summary>
        /// 烘焙计算棒设备版本
        /// </summary>
        public const string AIBakingVersionTitle = "计算棒版本号";
        /// <summary>
        /// 烘焙查询归属账号
        /// </summary>
        public const string AIBakingBelongTitle = "计算棒归属账号查询";
        /// <summary>
        /// 烘焙回传日志
        /// </summary>
        public const string AIBakingGetRZFileTitle = "计算棒日志回传";
        /// <summary>
        /// 烘焙更新模型
        /// </summary>
        public const string AIBakingUpdateModelTitle = "计算棒识别模型更新";
        /// <summary>
        /// 查询学习列表
        /// </summary>
        public const string AIStudyTitle = "查看学习列表";

        // 副屏
        /// <summary>
        /// 副屏是否启用
        /// </summary>
        public const string ScreenTitle = "开启双屏";
        /// <summary>
        /// 用户在加购界面时，购物车信息固定在左侧，可以边看边点单
        /// </summary>
        public const string ScreenFixShopcartTitle = "固定左侧购物区域";
        /// <summary>
        /// 点餐播放广告
        /// </summary>
        public const string ScreenPlayAdvTitle = "点餐播放广告";
        /// <summary>
        /// 副屏显示会员信息
        /// </summary>
        public const string ScreenShowCustomerInfoTitle = "副屏显示会员信息";
        /// <summary>
        /// 副屏显示电子秤信息
        /// </summary>
        public const string ScreenShowElectScaleTitle = "副屏显示电子秤实时重量信息";

        /// <summary>
        /// 广告播放样式
        /// </summary>
        public const string ScreenAdPicShowStyleTitle = "广告播放样式";
        /// <summary>
        /// 广告的等待时间
        /// </summary>
        public const string ScreenAdvWaitTimeTitle = "播放等待时间";
        /// <summary>
        /// 广告图片的切换时间间隔
        /// </summary>
        public const string ScreenAdvSwitchTimeTitle = "图片切换时间";
        /// <summary>
        /// 广告视频图片所在目录
        /// </summary>
        public const string ScreenVideoImageDirectoryTitle = "图片/视频文件";

        // 客显
        /// <summary>
        /// 使用客显
        /// </summary>
        public const string CusDisplayTitle = "启用客显";
        /// <summary>
        /// 客显设备
        /// </summary>
        public const string CusDisplayDeviceTitle = "客显设备";
        /// <summary>
        /// 客显端口
        /// </summary>
        public const string CusDisplayPortTitle = "客显端口";
        /// <summary>
        /// 串口设备的波特率
        /// </summary>
        public const string CusDisplayBaudRateTitle = "波特率";
        /// <summary>
        /// 客显测试
        /// </summary>
        public const string CusDisplayTestTitle = "测试客显";
        /// <summary>
        /// 开启分机
        /// </summary>
        public const string MultipleHostTitle = "开启分机";
        /// <summary>
        /// 主机ip地址
        /// </summary>
        public const string MultipleHostIpTitle = "主机ip地址";
        /// <summary>
        /// 主机开启加密
        /// </summary>
        public const string SafeModeTitle = "主机通讯加密";
        /// <summary>
        /// 开启分机的设备名称
        /// </summary>
        public const string ClientDeviceNameTitle = "分机设备名称";

        /// <summary>
        /// Label for the host service option in the multi-host group.
        /// </summary>
        public const string HostServiceTitle = "主机服务";
        /// <summary>
        /// 主机数据
        /// </summary>
        public const string HostDataTitle = "主机数据";
        /// <summary>
        /// 断网模式
        /// </summary>
        public const string OffLineModeTitle = "断网模式";

        // TV
        /// <summary>
        /// 是否开启
        /// </summary>
        public const string TVConnectTitle = "TV连接";

        /// <summary>
        /// 牌号字体大小
        /// </summary>
        public const string TVMarkFontSizeTitle = "TV牌号字体大小";
        /// <summary>
        /// 是否显示叫号牌号
        /// </summary>
        public const string TVShowMarkTitle = "TV显示已呼叫待取餐的牌号";
        /// <summary>
        /// 是否显示视频模块
        /// </summary>
        public const string TVShowVideoModuleTitle = "TV显示视频模块";
        /// <summary>
        /// 牌号满屏滚动
        /// </summary>
        public const string TVMarkRollTitle = "TV牌号满屏滚动";
        /// <summary>
        /// 牌号呼叫提示音
        /// </summary>
        public const string TVMarkCallTitle = "TV牌号呼叫前缀提示音";
        /// <summary>
        /// 备餐结束保留时间
        /// </summary>
        public const string TVMarkPrepareTimeTitle = "准备中牌号保留时间（分钟）";
        /// <summary>
        /// 等待取餐保留时间
        /// </summary>
        public const string TVMarkWaitTimeTitle = "可取餐牌号保留时间（分钟）";

        /// <summary>
        /// 收银小票打印
        /// </summary>
        public const string TicketPrintIpTitle = "收银小票打印";
        /// <summary>
        /// 自动发送并/串口打印数据
        /// </summary>
        public const string AutoSendDataTitle = "自动发送并/串口打印数据";
        /// <summary>
        /// 端口号
        /// </summary>
        public const string SpecifySerialPort = "指定串口";
        /// <summary>
        /// 指定并口小票机
        /// </summary>
        public const string SpecifyParallelPort = "指定并口小票机";
        /// <summary>
        /// Label for the IP address of the delivery receipt printer. It is separate from the
        /// checkout receipt printer, which has its own labels.
        /// </summary>
        public const string ShipPrintIpTitle = "配送小票机打印ip地址";
        /// <summary>
        /// 指定USB小票机
        /// </summary>
        public const string UsbPrintIpTitle = "指定USB小票机";
        /// <summary>
        /// 小票规格  毫米
        /// </summary>
        public const string TicketPrintSizeTitle = "小票打印规格";
        /// <summary>
        /// 故障排查视频
        /// </summary>
        public const string TicketPrintHelpTitle = "故障排查视频";
        /// <summary>
        /// 驱动打印
        /// </summary>
        public const string DriveTicketPrintTitle = "驱动打印小票";
        /// <summary>
        /// Label for the font settings of driver-printed receipts. LabelDrivePrintFontSettingTitle
        /// is the matching label for labels.
        /// </summary>
        public const string DrivePrintFontSettingTitle = "驱动打印小票字体设置";
        /// <summary>
        /// 开启驱动打印小票
        /// </summary>
        public const string DrivePrintTitle = "开启驱动打印小票";
        /// <summary>
        /// 驱动打印配送小票
        /// </summary>
        public const string DrivePrintForShipTitle = "开启驱动打印配送小票";

        /// <summary>
        /// 选择驱动打印
        /// </summary>
        public const string SelectDrivePrintTitle = "选择打印驱动";

        /// <summary>
        /// 批发模式打印
        /// </summary>
        public const string WholesalePrintTitle = "批发模式打印小票";
        /// <summary>
        /// 美容模式打印
        /// </summary>
        public const string BeautyPrintTitle = "美容单打印小票";

        /// <summary>
        /// 选择字体
        /// </summary>
        public const string FontTitle = "选择字体";
        /// <summary>
        /// 选择字号
        /// </summary>
        public const string FontSizeTitle = "选择字号";
        /// <summary>
        /// 走纸行数
        /// </summary>
        public const string GoPagerTitle = "小票走纸行数";
        /// <summary>
        /// 打印数量
        /// </summary>
        public const string PrintNumberTitle = "收银小票打印张数";
        /// <summary>
        /// 打印数量
        /// </summary>
        public const string DisPrintNumberTitle = "配送小票打印张数";
        /// <summary>
        /// 反馈通道打印
        /// </summary>
        public const string CommentTitle = "开启反馈通道打印";

        /// <summary>
        /// 压桌单
        /// </summary>
        public const string PressureTableTitle = "挂单打压桌单";

        /// <summary>
        /// A second wording of PressureTableTitle for the same option, "挂单打挂单凭证" instead of
        /// "挂单打压桌单". Which of the two is shown is chosen where they are used.
        /// </summary>
        public const string PressureTableTitleFresh = "挂单打挂单凭证";
        /// <summary>
        /// 压桌单
        /// </summary>
        public const string PressureTableNumberTitle = "压桌单打印单数";
        /// <summary>
        /// 压桌单分机打印
        /// </summary>
        public const string PressureTableFromExtensionTitle = "总机打印分机压桌单";
        /// <summary>
        /// "票据打印机编码"
        /// </summary>
        public const string EncodingTitle = "票据打印机编码";

        // 标签打印页面设置
        /// <summary>
        /// 标签打印机IP地址
        /// </summary>
        public const string LabelPrintIpTitle = "网口标签打印机ip地址";
        /// <summary>
        /// 标签打印机Com或Usb
        /// </summary>
        public const string LabelPrintUsbComTitle = "usb/串口标签打印机";

        /// <summary>
        /// 使用多标签设备打印
        /// </summary>
        public const string LabelDestineTitle = "多标签设备打印";
        /// <summary>
        /// 使用多标签设备打印
        /// </summary>
        public const string LabelDestinePrinterTitle = "开启多标签设备打印";
        /// <summary>
        /// 标签总控机IP
        /// </summary>
        public const string LabelTotalPrinterIPTitle = "标签总控机IP";
        /// <summary>
        /// 使用RFID打印机
        /// </summary>
        public const string LabelRFIDPrinterTitle = "使用RFID打印机";

        /// <summary>
        /// 设备列表
        /// </summary>
        public const string LabelDevicesTitle = "设备列表";
        /// <summary>
        /// Label for the font settings of driver-printed labels, the label counterpart of
        /// DrivePrintFontSettingTitle.
        /// </summary>
        public const string LabelDrivePrintFontSettingTitle = "驱动打印标签字体设置";
        /// <summary>
        /// 驱动打印标签
        /// </summary>
        public const string LabelDriveTitle = "驱动打印标签";
        /// <summary>
        /// Label for switching on driver printing of labels; LabelDriveTitle names the section it
        /// sits in.
        /// </summary>
        public const string LabelDrivePrintTitle = "开启驱动打印标签";
        /// <summary>
        /// Label for the local price label template.
        /// </summary>
        public const string LabelDriveSettingTitle = "本地标价签模板";
        /// <summary>
        /// 标签列表
        /// </summary>
        public const string LabelSaleTagTempTitle = "销售标签模板选择";
        /// <summary>
        /// 标签列表
        /// </summary>
        public const string LabelProductTagTempTitle = "商品标签模板选择";
        /// <summary>
        /// 标签列表
        /// </summary>
        public const string LabelProductTagApparelTempTitle = "商品吊牌模板选择";
        /// <summary>
        /// 标签列表
        /// </summary>
        public const string LabelPriceTagTempTitle = "商品价签模板选择";

        /// <summary>
        /// Label for choosing the prepackaged goods template, next to the other template choices.
        /// </summary>
        public const string PrepackageTagTempTitle = "预包装模板选择";


        /// <summary>
        /// 反向标签
        /// </summary>
        public const string LabelDirectionTitle = "反向标签";
        /// <summary>
        /// 打印合并标签
        /// </summary>
        public const string LabelIsMergerTitle = "合并打印标签";
        /// <summary>
        /// 打印堂食标签
        /// </summary>
        public const string LabelIsDineTitle = "堂食打标签";

        /// <summary>
        /// 商品价签打印单位设置
        /// </summary>
        public const string LabelPriceTagUnitTitle = "计重商品指定价签打印单位";
        /// <summary>
        /// 收银或挂单时"打标签"开关
        /// </summary>
        public const string LabelCashOrHangOrderTitle = "收银或挂单时打标签";
        /// <summary>
        /// "打标签"开关
        /// </summary>
        public const string SemiFinishedForTagTitle = "生产制作打印商品标签";

        /// <summary>
        /// 票据打印机类型
        /// </summary>
        public const string TicketPrintDetailTypeTitle = "打印机类型";
        /// <summary>
        /// 票据打印机IP
        /// </summary>
        public const string TicketPrintDetailIpTitle = "设备IP";
        /// <summary>
        /// 票据打印机端口
        /// </summary>
        public const string TicketPrintDetailPortTitle = "设备端口";
        /// <summary>
        /// 票据打印机的品牌名称
        /// </summary>
        public const string TicketPrintDetailNameTitle = "* 打印机品牌";
        /// <summary>
        /// 票据打印机的SN编号
        /// </summary>
        public const string TicketPrintDetailSnTitle = "* 打印机编号SN";
        /// <summary>
        /// 票据打印机识别码
        /// </summary>
        public const string TicketPrintDetailKeyTitle = "* 打印机识别码KEY";
        /// <summary>
        /// 云打印机备注名
        /// </summary>
        public const string TicketPrintDetailRemarkTitle = "备注名称";

        /// <summary>
        /// Label for the SIM card number of a ticket printer. It has the same text as
        /// KitchenPrintDetailCardNoTitle; the two are told apart by the constant, not the text.
        /// </summary>
        public const string TicketPrintDetailCardNoTitle = "流量卡号";

        /// <summary>
        /// 主机自动打印
        /// </summary>
        public const string HostKitchenPrintTitle = "主机打印";
        /// <summary>
        /// 主机打印类型
        /// </summary>
        public const string HostPrintTypeTitle = "主机打印小票类型";
        /// <summary>
        /// 主机设置工具
        /// </summary>
        public const string HostSettingToolTitle = "主机配置工具";
        /// <summary>
        /// 挂单自动打印
        /// </summary>
        public const string HangOrderKitchenPrintTitle = "挂单打印厨打";
        /// <summary>
        /// 厨打数据使用指定的小票打印机打印
        /// </summary>
        public const string KitchenPrintUseTicketPrintDeviceTitle = "厨打单据使用当前小票机打印";
        /// <summary>
        /// 打印机名称
        /// </summary>
        public const string KitchenPrintNameTitle = "设备名称";

        //厨打列表
        /// <summary>
        /// 票据打印机类型
        /// </summary>
        public const string KitchenPrintDetailTypeTitle = "打印机类型";

        /// <summary>
        /// Label for printing kitchen tickets on the checkout receipt printer instead of a separate
        /// device.
        /// </summary>
        public const string KitchenPrintForTicketTitle = "使用收银小票机打印";
        /// <summary>
        /// 票据打印机IP
        /// </summary>
        public const string KitchenPrintDetailIpTitle = "设备IP";
        /// <summary>
        /// 厨打打印机类型
        /// </summary>
        public const string KitchenPrintTypeTitle = "设备类型";

        /// <summary>
        /// 备用打印机IP
        /// </summary>
        public const string KitchenPrintDetailReserveIpTitle = "备用打印机IP";

        /// <summary>
        /// KDS厨打 Bom(原材料)
        /// </summary>
        public const string KitchenIsSendMaterialRecipeTitle = "KDS厨打显示原材料信息";

        /// <summary>
        /// 打印机是否需要监控状态
        /// </summary>
        public const string KitchenPrintStateTitle = "查询打印机状态";
        /// <summary>
        /// 票据打印机的品牌名称
        /// </summary>
        public const string KitchenPrintDetailNameTitle = "* 打印机品牌";
        /// <summary>
        /// 票据打印机的SN编号
        /// </summary>
        public const string KitchenPrintDetailSnTitle = "* 打印机编号SN";
        /// <summary>
        /// 票据打印机识别码
        /// </summary>
        public const string KitchenPrintDetailKeyTitle = "* 打印机识别码KEY";
        /// <summary>
        /// 云打印机备注名
        /// </summary>
        public const string KitchenPrintDetailRemarkTitle = "备注名称";

        /// <summary>
        /// Same text as TicketPrintDetailCardNoTitle, used in the kitchen printer details.
        /// </summary>
        public const string KitchenPrintDetailCardNoTitle = "流量卡号";


        /// <summary>
        /// 选择驱动打印
        /// </summary>
        public const string KitchenDrivePrintDetailNameTitle = "选择驱动打印";


        /// <summary>
        /// RFID access gate labels: the device itself.
        /// </summary>
        public const string RFIDACSDevice = "RFID门禁";
        /// <summary>
        /// Label for the IP address of the access gate.
        /// </summary>
        public const string RFIDACSDeviceIP = "门禁IP";
        /// <summary>
        /// Label for the connection test button of the access gate.
        /// </summary>
        public const string RFIDACSDeviceConnectTest = "连接";
        /// <summary>
        /// Label for sending gate alarms as a notification to the store app.
        /// </summary>
        public const string RFIDACSWarnningNoticeMyStoreApp = "是否发送通知到我的店铺";
        /// <summary>
        /// Label for the recognition mode of the RFID scheme.
        /// </summary>
        public const string RFIDMode = "RFID方案识别模式";

        /// <summary>
        /// Label for the special EPC rule.
        /// </summary>
        public const string RFIDSpecialEpc = "特殊规则epc";

        /// <summary>
        /// 小铃铛接收服务提醒台位
        /// </summary>
        public const string ServiceBellRangeTitle = "接收服务铃桌台范围";

        /// <summary>
        /// 支付宝碰一下设备SN
        /// </summary>
        public const string AlipayTouchDeviceSn = "支付宝碰一下设备SN";

        /// <summary>
        /// 支付宝碰一下设备SDK
        /// </summary>
        public const string AlipayTouchDeviceSDK = "支付宝碰一下设备SDK";

        /// <summary>
        /// 快捷键按钮显示
        /// </summary>
        public const string QuickPaymentShowHotKey = "显示快捷键";

        /// <summary>
        /// 通用券码弹窗Title
        /// </summary>
        public const string QuickPaymentCustomCodeCouponShowConfirmDialog = "通用券码弹窗";

        /// <summary>
        /// Label for switching on global scanning.
        /// </summary>
        public const string OpenGlobalScan = "开启全局扫码功能";
        /// <summary>
        /// Same text as SystemSettingGroupNameConstants.BarcodeScanner, which is static readonly
        /// while this is const; a change to one does not change the other.
        /// </summary>
        public const string ShowScanEntryWindow = "显示摄像头悬浮按钮";
        /// <summary>
        /// Labels for the two scan guns and the keyboard. They are numbered so the two guns can be
        /// set up separately.
        /// </summary>
        public const string ScanGun1 = "扫码枪1";
        /// <summary>
        /// Label for the second scan gun.
        /// </summary>
        public const string ScanGun2 = "扫码枪2";
        /// <summary>
        /// Label for the keyboard input device.
        /// </summary>
        public const string Keyboard1 = "键盘";
        /// <summary>
        /// Label for the device dedicated to scanning delivery orders out.
        /// </summary>
        public const string MealCompleteByCodeScanDevice = "外卖扫码出餐专用设备";

        /// <summary>
        /// Label for the language setting.
        /// </summary>
        public const string Language = "设置语言";
    }
}
