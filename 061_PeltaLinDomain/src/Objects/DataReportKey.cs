using System;
using System.Runtime.InteropServices;
using PeltaLin.Infrastructure.Attributes;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 所有数据统计点定义，区分四个大区
    /// 1 ~ 1000 Windows Platform Data Report Key
    /// 1001 ~ 10 000 windows platform custom key
    /// 10 000 ~ 1 000 000 Android Platform Data Report Key
    /// AndroidKeyId = ReportKeyId + 10 000
    /// 10 000 000 ~ 100 000 000 Android Platform Custom Data Report Key
    /// </summary>
    public enum DataReportKey
    {
        // Reports of the host service (PeltaLin.HostService).
        /// <summary>
        /// 主机服务启动
        /// </summary>
        PosHostService = 10141001,
        /// <summary>
        /// 主机服务运行时长
        /// </summary>
        Host_RunTimes = 10141002,
        /// <summary>
        /// 主机服务未处理异常
        /// </summary>
        APP_EXCEPTION = 10141003,
        /// <summary>
        /// 主机更新打印机设置
        /// </summary>
        UpdatePrinter = 10141004,
        /// <summary>
        /// 主机设备设置
        /// </summary>
        DeviceSetting = 10141005,
        /// <summary>
        /// 主机打印任务失败
        /// </summary>
        PrintTaskFailed = 10141006,
        /// <summary>
        /// 主机打印任务成功
        /// </summary>
        PrintTaskSuccessed = 10141007,

        #region Windows Platform Predefined Report Key

        /// <summary>
        /// 前门定义的key 1~ 1000，避免与POS定义的key冲突
        /// </summary>
        RK_BASE_PC_MIN = 1000,

        /// <summary>
        /// 程序启动
        /// </summary>
        RK_START_PROC = 1001,

        /// <summary>
        /// 程序退出
        /// </summary>
        RK_EXIT_PROC = 1002,

        /// <summary>
        /// 账户登陆耗时
        /// </summary>
        RK_LOAD_ACCOUNT_COST = 1010,

        /// <summary>
        /// 收银员登陆耗时
        /// </summary>
        RK_LOAD_CASHIER_COST = 1011,

        /// <summary>
        /// 账户登陆耗时
        /// </summary>
        RK_LOGIN_ACCOUNT_COST = 1100,

        /// <summary>
        /// 账户退出
        /// </summary>
        RK_LOGOUT_ACCOUNT = 1101,

        /// <summary>
        /// 收银员登陆
        /// </summary>
        RK_LOGIN_CASHIER = 1110,

        /// <summary>
        /// 收银员退出
        /// </summary>
        RK_LOGOUT_CASHIER = 1111,

        /// <summary>
        /// 收银员登陆异常
        /// </summary>
        RK_LOGIN_CASHIER_ERROR = 1112,

        /// <summary>
        /// 餐厅加载耗时
        /// </summary>
        RK_LOAD_RESTAURANT_COST = 1120,

        /// <summary>
        /// 搜索商品耗时
        /// </summary>
        RK_SEARCH_PRODUCT_COST = 1201,

        /// <summary>
        /// 确认商品耗时
        /// </summary>
        RK_CONFIRM_PRODUCT_COST = 1202,

        /// <summary>
        /// 计算折扣耗时
        /// </summary>
        RK_CALC_DISCOUNT_COST = 1203,

        /// <summary>
        /// 切换商品类别
        /// </summary>
        RK_CHANGE_CATEGORY_COST = 1204,

        /// <summary>
        /// 加载商品详情
        /// </summary>
        RK_PRODUCT_DETAIL_LOAD_COST = 1205,

        /// <summary>
        /// 打开旧版本商品详情
        /// </summary>
        RK_PRODUCT_DETAIL_OLD_COST = 1206,

        /// <summary>
        /// 打开钱箱或虚拟钱箱
        /// </summary>
        RK_OPEN_CASHIER_COST = 1220,

        /// <summary>
        /// 第一次【按特定支付方式优惠设置】进入POS耗时
        /// </summary>
        RK_FIRST_ENTER_PAY_DISCOUNT_COST = 1221,

        /// <summary>
        /// 单个支付方式支付耗时
        /// </summary>
        RK_SINGLE_PAY_COST = 1222,

        /// <summary>
        /// 发送二维码到客户端耗时
        /// </summary>
        RK_PAY_START_POS_SCAN_COST = 1223,

        /// <summary>
        /// 客户端二维码上传到POS耗时
        /// </summary>
        RK_PAY_COMPLETE_POS_SCAN_COST = 1224,

        /// <summary>
        /// 进入扫码收钱+由扫描枪捕获二维码+生成支付记录的耗时
        /// </summary>
        RK_PAY_SCAN_CODE_COST = 1225,

        /// <summary>
        /// 扫码收钱：二维码获取时间
        /// </summary>
        RK_PAY_SCAN_GET_QRCODE = 1226,

        /// <summary>
        /// 云闪付类支付：调用生成XML（显示页面--到支付完成）
        /// </summary>
        RK_PAY_UNION_PAY_START_COST = 1227,

        /// <summary>
        /// 点击云闪付支付页面2次调用--生成XML以后的耗时
        /// </summary>
        RK_PAY_UNIONPAY_COST = 1228,

        /// <summary>
        /// 手动同步按钮Click次数统计
        /// </summary>
        RK_MANUAL_SYNC_CLICK = 1230,

        /// <summary>
        /// 手动同步查看列表点击发现无网络
        /// </summary>
        RK_MANUAL_SYNC_NONETWORK = 1231,

        /// <summary>
        /// 点击手动同步并进行最后拉取最新会员数据的耗时统计，sn是N/A
        /// </summary>
        RK_MANUAL_SYNC_FULL = 1232,

        /// <summary>
        /// 点击手动同步，发现手动同步列表无商品
        /// </summary>
        RK_MANUAL_SYNC_NOPRODUCT = 1233,

        /// <summary>
        /// 会员查询成功，统计耗时
        /// </summary>
        RK_SEARCH_MEMBER_ID_COST = 1240,

        /// <summary>
        /// 会员查询失败，比如用户名密码不对，找不到会员
        /// </summary>
        RK_SEARCH_MEMBER_ERROR = 1241,

        /// <summary>
        /// 客户端crash
        /// </summary>
        RK_CLIENT_CRASH = 1246,

        /// <summary>
        /// 前门定义的key 1~ 1000
        /// </summary>
        RK_BASE_PC_MAX = 10000000,

        /// <summary>
        /// 购物车商品行增生统计
        /// </summary>
        RK_DNS_INFO = 1264,

        /// <summary>
        /// 支付插件名称
        /// </summary>
        RK_PAYCOMPlUGIN_NAME = 1261,

        /// <summary>
        /// 购物车操作耗时统计，包括加商品加优惠
        /// </summary>
        RK_SHOPPINGCART_OPERATION_COST = 1250,

        /// <summary>
        /// 购物车商品确认耗时统计，是进入结账页之后的耗时
        /// </summary>
        RK_SHOPPINGCART_RECONFIRM_COST = 1249,

        /// <summary>
        /// 购物车操作项移除统计
        /// </summary>
        RK_SHOPPINGCART_ITEM_REMOVE_COUNT = 1248,

        /// <summary>
        /// 收银终端页面打开关闭处理耗时
        /// </summary>
        RK_PAY_OPERATION_COST = 1247,

        /// <summary>
        /// 购物车商品数量统计
        /// </summary>
        RK_SHOPPINGCART_QUANTITY = 1260,

        /// <summary>
        /// 开始截屏位置
        /// </summary>
        RK_TICKET_START_POSITION = 1342,
        /// <summary>
        /// 结束截屏位置
        /// </summary>
        RK_TICKET_END_POSITION = 1341,

        /// <summary>
        /// 修改订单价格
        /// </summary>
        RK_PAYMENT3_ORDER_CHANGE_PRICE_COUNT = 1307,

        /// <summary>
        /// 备注按钮点击次数
        /// </summary>
        RK_PAYMENT3_REMARK_CLICK_COUNT = 1308,

        /// <summary>
        /// 标签按钮点击次数
        /// </summary>
        RK_PAYMENT3_TAG_CLICK_COUNT = 1309,

        /// <summary>
        /// 关联客户按钮点击次数
        /// </summary>
        RK_PAYMENT3_CUSTOMER_CLICK_COUNT = 1310,

        /// <summary>
        /// 关联导购员按钮点击次数
        /// </summary>
        RK_PAYMENT3_GUIDER_CLICK_COUNT = 1311,

        /// <summary>
        /// 客户积分按钮点击次数
        /// </summary>
        RK_PAYMENT3_CUSTOMER_POINT_CLICK_COUNT = 1312,

        /// <summary>
        /// 优惠券按钮点击次数
        /// </summary>
        RK_PAYMENT3_COUPON_CLICK_COUNT = 1313,

        /// <summary>
        /// 购物卡按钮点击次数
        /// </summary>
        RK_PAYMENT3_SHOPPINGCARD_CLICK_COUNT = 1314,

        /// <summary>
        /// 储值卡按钮点击次数
        /// </summary>
        RK_PAYMENT3_PREPAIDCARD_CLICK_COUNT = 1315,

        /// <summary>
        /// 快速完成收款按钮点击次数
        /// </summary>
        RK_PAYMENT3_FAST_SCAN_COUNT = 1316,

        /// <summary>
        /// 扫码页数统计-进入扫码页
        /// </summary>
        RK_PAYMENT3_MAIN_PAGE_SCAN_COUNT = 1502,

        /// <summary>
        /// 扫码页数统计-点击现金支付
        /// </summary>
        RK_PAYMENT3_SELECT_PAYMENT_METHOD_SCAN_COUNT = 1503,

        /// <summary>
        /// 扫码页数统计-选择收银员，点击确认开始收款
        /// </summary>
        RK_PAYMENT3_START_PAY_SCAN_COUNT = 1504,

        /// <summary>
        /// 选择支付方式按钮点击次数
        /// </summary>
        RK_PAYMENT3_SWITCH_PAYMENT_MODE_CLICK_COUNT = 1317,

        /// <summary>
        /// 收款耗时统计-从点击收银按钮到收款完成
        /// </summary>
        RK_PAYMENT3_PAY_TIME = 1318,

        /// <summary>
        /// 订单折扣多少
        /// </summary>
        RK_PAYMENT3_ORDER_DISCOUNT_CLICK_COUNT = 1319,

        /// <summary>
        /// 点击菜市场收银请顾客扫码界面收银完成按钮的次数
        /// </summary>
        RK_PAYMENT3_POS_SCAN_CANCEL_CLICK_COUNT = 1320,

        /// <summary>
        /// 点击菜市场收银请顾客扫码界面取消按钮的次数
        /// </summary>
        RK_PAYMENT3_CUSTOMER_SCAN_CANCEL_CLICK_COUNT = 1321,

        /// <summary>
        /// 录入PC单据耗时
        /// </summary>
        RK_PAYMENT3_TICKET_ADD_TIME = 1322,

        /// <summary>
        /// 插入PC单据报错次数
        /// </summary>
        RK_PAYMENT3_INSERT_TICKET_FAIL_COUNT = 1325,

        /// <summary>
        /// 同步PC单据是否支付完成字段出错次数
        /// </summary>
        RK_PAYMENT3_UPDATE_TICKET_COMPLETED_STATUS_FAIL_COUNT = 1327,

        /// <summary>
        /// 收银终端商品列表界面的广告跳转次数统计
        /// </summary>
        RK_PAYMENT3_PAYMENTLIST_AD_CLICK_COUNT = 1481,

        /// <summary>
        /// 收银终端更多商品界面的广告跳转统计
        /// </summary>
        RK_PAYMENT3_MOREPAYMENTLIST_AD_CLICK_COUNT = 1482,

        /// <summary>
        /// POS收银页面推荐广告点击跳转次数
        /// </summary>
        RK_PAYMENT3_RECOMMENDATION_AD_CLICK_COUNT = 1262,
        RK_PAYMENT1_RECOMMENDATION_AD_CLICK_COUNT = 1263,

        /// <summary>
        /// 盘点总耗时
        /// </summary>
        RK_STOCKTAKING_All_COST = 1251,

        /// <summary>
        /// 盘点切换类目耗时
        /// </summary>
        RK_STOCKTAKING_CATEGORY_COST = 1252,
        /// <summary>
        /// 盘点模块点击按钮 ICON 次数
        /// </summary>
        RK_STOCKTAKING_ICON_CLICK_COUNT = 1253,
        /// <summary>
        /// 导入Excel按钮点击次数
        /// </summary>
        RK_STOCKTAKING_IMPORTEXCEL_CLICK_COUNT = 1256,
        /// <summary>
        /// 一键盘点按钮点击次数
        /// </summary>
        RK_STOCKTAKING_QUICKTAKING_CLICK_COUNT = 1257,
        /// <summary>
        /// 重新开始按钮点击次数
        /// </summary>
        RK_STOCKTAKING_RESTART_CLICK_COUNT = 1258,
        /// <summary>
        /// 盘零按钮点击次数
        /// </summary>
        RK_STOCKTAKING_ZEROBUTTON_CLICK_COUNT = 1259,

        /// <summary>
        /// 卡转卡按钮点击次数统计
        /// </summary>
        RK_CARD_TO_CARD_RECHARGE_CLICK_COUNT = 1267,
        /// <summary>
        /// POS收银工作台启动次数统计
        /// </summary>
        RK_PAYMENT3_START_COUNT = 1268,
        /// <summary>
        /// 卡转卡按钮点击次数（从读卡器回传数据引入）统计
        /// </summary>
        RK_CARD_TO_CARD_FROM_CARD_READER_COUNT = 1274,

        /// <summary>
        /// 客户通过卡转卡获得通行证次数统计
        /// </summary>
        RK_CUSTOMER_TO_PASSPRODUCT_COUNT = 1265,

        /// <summary>
        /// 客户通过会员卡备注获得通行证次数统计
        /// </summary>
        RK_CUSTOMER_TO_PASSPRODUCT_FROM_REMARK_COUNT = 1266,

        /// <summary>
        /// 推荐会员弹窗展示次数统计
        /// </summary>
        RK_RECOMMENDCUSTOMERREGISTER_SHOWWINDOW_COUNT = 1269,

        /// <summary>
        /// 推荐会员弹窗点击支付按钮次数统计
        /// </summary>
        RK_RECOMMENDCUSTOMERREGISTER_PAY_CLICK_COUNT = 1270,

        /// <summary>
        /// 推荐会员弹窗点击注册会员按钮次数统计
        /// </summary>
        RK_RECOMMENDCUSTOMERREGISTER_REGISTER_CLICK_COUNT = 1271,

        /// <summary>
        /// 推荐会员弹窗收款耗时统计
        /// </summary>
        RK_RECOMMENDCUSTOMERREGISTER_PAY_TIME = 1272,

        RK_CUSTOMER_LOSS_CLICK_COUNT = 1273,

        /// <summary>
        /// 条形码规则设置界面保存数量
        /// </summary>
        RK_SETTING_BRANDNORULE_SET_COUNT = 1276,

        /// <summary>
        /// 使用的打印模板类型
        /// </summary>
        RK_TAG_PRINT_TEMPLATE_USED = 1277,

        /// <summary>
        /// 价签打印网络异常
        /// </summary>
        RK_TAG_NET_PRINT_ERROR = 10100001,
        /// <summary>
        /// 价签打印耗时
        /// </summary>
        RK_TAG_NET_PRINT_EXECUTE_TIME = 10100002,

        RK_BEVERAGEDEPOSIT_OPEN_COUNT = 1278,
        /// <summary>
        /// 酒水寄存添加按钮点击次数
        /// </summary>
        RK_BEVERAGEDEPOSIT_ADD_CLICK_COUNT = 1279,
        /// <summary>
        /// 酒水寄存顺延按钮点击次数
        /// </summary>
        RK_BEVERAGEDEPOSIT_DEFERMENT_CLICK_COUNT = 1280,
        /// <summary>
        /// 酒水寄存使用按钮点击次数
        /// </summary>
        RK_BEVERAGEDEPOSIT_TAKEOUT_CLICK_COUNT = 1281,
        /// <summary>
        /// 酒水寄存存酒按钮点击次数
        /// </summary>
        RK_BEVERAGEDEPOSIT_RENEW_DEPOSIT_CLICK_COUNT = 1282,
        /// <summary>
        /// 酒水寄存退还库存按钮点击次数
        /// </summary>
        RK_BEVERAGEDEPOSIT_BACK_TO_INVENTORY_CLICK_COUNT = 1283,
        /// <summary>
        /// 酒水寄存功能耗时
        /// </summary>
        RK_BEVERAGEDEPOSIT_TIME = 1284,

        /// <summary>
        /// 交接班cost
        /// </summary>
        RK_HAND_OVER_REPORT_COST = 1290,

        /// <summary>
        /// 交接班--获取查询条件
        /// </summary>
        RK_HAND_OVER_GETDATA_COST = 1291,

        /// <summary>
        /// 交接班--获取当天售出商品信息
        /// </summary>
        RK_HAND_OVER_SALE_PRODUCT_COST = 1292,

        /// <summary>
        /// 数据库同步时间
        /// </summary>
        RK_SYNC_DATABASE_COST = 1293,

        /// <summary>
        /// 已经存到服务器的SYNCID
        /// </summary>
        RK_SYNC_FAIL_DATABASE_SYNC_ID = 1296,

        /// <summary>
        /// 未存到服务器的SYNCID
        /// </summary>
        RK_SYNC_FAIL_DATABASE_NO_SAVE_SYNC_ID = 1500,

        /// <summary>
        /// 数据库同步耗时大于5s记录
        /// </summary>
        RK_LONG_TIME_SYNC_DATABASE_ID = 1294,

        /// <summary>
        /// 数据库同步数组ID
        /// </summary>
        RK_SYNC_FAIL_ENTITYNAMES = 1372,
        /// <summary>
        /// 插件加载开始时的内存和CPU
        /// </summary>
        RK_MEMORY_CPU_MIN_INFO = 1295,

        /// <summary>
        /// AI识别展示整体耗时
        /// </summary>
        RK_AI_RECONIZED_DISPLAY_COST = 1297,

        RK_AI_Prepare_COST = 1338,

        RK_AI_RECONIZED_COST = 1339,

        RK_AI_DISPLAY_COST = 1340,

        /// <summary>
        /// 进入广告系统之前摄像头启动时间
        /// </summary>
        RK_CAMERA_LANUCH_COST = 1298,

        RK_IS_TICKET_PRINTER_FOR_CASHIER = 1299,
        RK_DEFAULT_SELECT_PAYMENT_METHOD = 1300,
        RK_IS_KEYBOARD = 1302,
        RK_ELECSCALE_TYPE = 1303,
        RK_INDUSTRY_VERSION = 1304,
        /// <summary>
        /// 收银员是否打开了AI识别开关
        /// </summary>
        RK_IS_OPEN_AI = 1323,
        /// <summary>
        /// 风格主题，断码或其它
        /// </summary>
        RK_MAIN_SYTLE = 1324,

        /// <summary>
        /// 收银终端搜索商品耗时统计
        /// </summary>
        RK_MAINVIEW_SEARCH_PRODUCT_COST = 1286,
        RK_MAINVIEW_SEARCH_PRODUCT_BARCODE_COST = 1287,
        RK_MAINVIEW_SEARCH_PRODUCT_DB_COST = 1288,
        RK_MAINVIEW_SEARCH_PRODUCT_AI_DB_COST = 1289,
        /// <summary>
        /// 商贸搜索商品耗时统计
        /// </summary>
        RK_RETAIL_MAINVIEW_SEARCH_PRODUCT_COST = 1329,        
        /// <summary>
        /// 商贸搜索商品 本地查询 数据耗时
        /// </summary>
        RK_RETAIL_MAINVIEW_SEARCH_PRODUCT_DB_COST = 1330,

        /// <summary>
        /// 收银终端商品详情确认耗时统计
        /// </summary>
        RK_MAINVIEW_DETAIL_ADD_TO_CART_COST = 1328,

        /// <summary>
        /// 收银终端商品详情确认添加到购物车数量统计
        /// </summary>
        RK_MAINVIEW_DETAIL_ADD_TO_CART_ITEMSCOUNT = 1331,

        /// <summary>
        /// 生鲜收银终端商品详情确认添加到购物车耗时统计
        /// </summary>
        RK_MAINVIEW_ADD_TO_CART_OF_FRESH_COST = 1326,

        /// <summary>
        /// 会员写卡次数
        /// </summary>
        RK_CUSTOMER_WRITE_CARD = 1336,

        /// <summary>
        /// 会员写卡页面打开流畅时间
        /// </summary>
        RK_CUSTOMER_WRITE_CARD_VIEW_LOAD_TIME = 1337,

        /// <summary>
        /// PC端KDS打开次数
        /// </summary>
        RK_KDSFORPC_COUNT = 1332,

        /// <summary>
        /// 生鲜KDS停留平均时长
        /// </summary>
        RK_KDSFORPC_TIME = 1335,


        /// <summary>
        /// 插件下载时的DNS统计信息
        /// </summary>
        RK_DOWNLOAD_PLUGIN_RES_INFO = 1346,

        /// <summary>
        /// cef启动耗时
        /// </summary>
        RK_CEF_START_COST = 1347,

        /// <summary>
        /// 自动接收新订单的设置项
        /// </summary>
        RK_AUTO_RECEIVE_NEW_PRODUCT_ORDER = 1353,

        /// <summary>
        /// 自动确认的订单设置项
        /// </summary>
        RK_WEB_ORDER_AUTO_KITCHEN = 1354,


        /// <summary>
        /// 冲红的订单设置项
        /// </summary>
        RK_WEB_ORDER_AUTO_CASHIER = 1355,


        /// <summary>
        /// 自动送货的订单设置项
        /// </summary>
        RK_WEB_ORDER_AUTO_DISPATCHING = 1356,

        /// <summary>
        /// 是否需要选择分销平台
        /// </summary>
        RK_IS_NEED_SELECT_DISTRIBUTION_PLATFORM = 1357,

        /// <summary>
        /// 记录因为地址问题处理失败的订单数（目前出来的情况是门店不在服务范围内）
        /// </summary>
        RK_WEB_ORDER_FAIL_ORDER_NO = 1360,

        /// <summary>
        /// DNS启动成功的耗时统计
        /// </summary>
        RK_DNS_SUCCESS_START_COST = 1361,

        /// <summary>
        /// DNS启动失败的耗时统计
        /// </summary>
        RK_DNS_FAIL_START_COST = 1362,

        /// <summary>
        /// 会诊客服的次数
        /// </summary>
        RK_CLICK_CUSTOMER_SERVICE_COUNT = 1363,

        /// <summary>
        /// 传菜给电子称耗费时间
        /// </summary>
        RK_TRANSFER_SCALE__COST = 1365,

        /// <summary>
        /// 设置挂单的数量
        /// </summary>
        RK_SETTEMPORARYTICKET_COUNT = 1358,

        /// <summary>
        /// 获取挂单的数量
        /// </summary>
        RK_GETTEMPORARYTICKET_COUNT = 1359,

        /// <summary>
        /// 红酒寄存退还库存
        /// </summary>
        RK_BEVERAGEDEPOSIT_BATCH_BACK_TO_INVENTORY_CLICK_COUNT = 1364,

        /// <summary>
        /// 强制升级规则
        /// </summary>
        RK_CHECK_UPGRADE_CIICK_COUNT = 1366,

        /// <summary>
        /// 强制升级规则-立即更新
        /// </summary>
        RK_IMMEDIATE_UPGRADE_CIICK_COUNT = 1367,

        /// <summary>
        /// 强制升级规则-下次更新
        /// </summary>
        RK_NEXT_TIME_UPGRADE_CIICK_COUNT = 1368,

        /// <summary>
        /// 强制升级规则-忽略更新
        /// </summary>
        RK_IGNORE_UPGRADE_CIICK_COUNT = 1369,

        PK_FRESH_AD_CIICK_COUNT = 1371,

        /// <summary>
        /// 收银终端快捷菜单点击统计信息
        /// </summary>
        RK_SHORTCUT_MENU_INFO = 1442,

        /// <summary>
        /// 收银终端快捷菜单统计 托收银
        /// </summary>
        PK_AI_SEARCH_FOCUS_CLICK_COUNT = 1445,

        /// <summary>
        /// 收银终端快捷菜单统计 扫一扫
        /// </summary>
        PK_AI_SCAN_CLICK_COUNT = 1446,

        /// <summary>
        /// 收银终端快捷菜单统计 品类通行证
        /// </summary>
        PK_AI_SCAN_FRESH_BLACK_CLICK_COUNT = 1484,
        #endregion

        #region Android Platform Custom Report Key

        /// <summary>
        /// 当前厨打打印模板名字
        /// </summary>
        RK_KITCHENPRINT_NAME = 10100003,

        /// <summary>
        /// 主机版 - 进入主机打印设置界面的次数
        /// </summary>
        RK_CHINESEFOOD_HOSTSETTING_CLIEK_COUNT = 10100006,

        /// <summary>
        /// 主机版 - 主机设置服务启动的次数
        /// </summary>
        RK_CHINESEFOOD_HOSTSERVICE_START_COUNT = 10100007,

        /// <summary>
        /// 主机版 - 主机设置ViewModel类启动的次数
        /// </summary>
        RK_CHINESEFOOD_HOSTSETTINGVIEWMODEL_START_COUNT = 10100008,

        /// <summary>
        /// 主机版 - 酒水寄存功能逻辑执行日志
        /// </summary>
        RK_CHINESEFOOD_SHOW_DEPOSIT = 10100010,

        /// <summary>
        /// 主机版 - 酒水寄存保存按钮点击次数
        /// </summary>
        RK_CHINESEFOOD_SHOW_DEPOSIT_COUNT = 10100011,

        /// <summary>
        /// 主机版 - 酒水寄存保存按钮点击次数
        /// </summary>
        RK_CHINESEFOOD_SHOW_DEPOSIT_SAVE_COUNT = 10100012,

        /// <summary>
        /// 主机版 - 厨打打印类型
        /// </summary>
        RK_CHINESEFOOD_IS_HOSTPRINT = 10100013,

        /// <summary>
        /// 收银终端系统设置日志
        /// </summary>
        RK_SYSTEM_SETTING_OPERATE_INFO = 1373,

        /// <summary>
        /// 厨打打印成功
        /// </summary>
        RK_CHINESEFOOD_KITCHENPRINT_SUCCESS = 10100014,

        /// <summary>
        /// 厨打打印失败
        /// </summary>
        RK_CHINESEFOOD_KITCHENPRINT_FAIL = 10100015,

        /// <summary>
        /// 厨打任务出队次数
        /// </summary>
        RK_CHINESEFOOD_KITCHENPRINT_CLIENTTASK = 10100016,

        /// <summary>
        /// 主机版本 - 厨打打印成功
        /// </summary>
        RK_CHINESEFOOD_HOST_KITCHENPRINT_SUCCESS = 10100017,

        /// <summary>
        /// 主机版本 - 厨打打印失败
        /// </summary>
        RK_CHINESEFOOD_HOST_KITCHENPRINT_FAIL = 10100018,

        /// <summary>
        /// 主机版本 - 厨打任务出队次数
        /// </summary>
        RK_CHINESEFOOD_HOST_KITCHENPRINT_CLIENTTASK = 10100019,

        /// <summary>
        /// 客户端进入交接班页面次数啊
        /// </summary>
        RK_CHINESEFOOD_HANDOVER_CLIEK_COUNT = 10100004,
        /// <summary>
        /// 客户端交接班页面中点击取消按钮
        /// </summary>
        RK_CHINESEFOOD_HANDOVER_CANCEL_CLIEK_COUNT = 10100005,
        #endregion

        #region 请使用1252至1482区间可用Key

        /// <summary>
        /// 交接班主界面
        /// </summary>
        RK_HANDOVER_CLIEK_COUNT = 1374,
        /// <summary>
        /// 新会员注册
        /// </summary>
        RK_ADD_CUSTOMER_CLIEK_COUNT = 1375,
        /// <summary>
        /// 销售开单
        /// </summary>
        RK_SALES_TICKET_CLIEK_COUNT = 1376,
        /// <summary>
        /// 退货开单
        /// </summary>
        RK_REFUND_CLIEK_COUNT = 1377,
        /// <summary>
        /// 到货主页
        /// </summary>
        RK_ARRIVAL_CLIEK_COUNT = 1378,
        /// <summary>
        /// 到货开单
        /// </summary>
        RK_ARRIVAL_NOTICE_CLIEK_COUNT = 1379,
        /// <summary>
        /// 调仓主页
        /// </summary>
        RK_TRANSFER_CLIEK_COUNT = 1380,
        /// <summary>
        /// 盘盈
        /// </summary>
        RK_ADD_INVENTORY_CLIEK_COUNT = 1381,
        /// <summary>
        /// 需求开单
        /// </summary>
        RK_PRODUCT_REQUEST_CLIEK_COUNT = 1382,
        /// <summary>
        /// 编辑商品资料
        /// </summary>
        RK_EDIT_PRODUCT_CLIEK_COUNT = 1383,
        /// <summary>
        /// 系统设置
        /// </summary>
        RK_SETTING_CLIEK_COUNT = 1384,
        /// <summary>
        /// 打开钱箱
        /// </summary>
        RK_OPEN_CASHBOX_CLIEK_COUNT = 1385,
        /// <summary>
        /// 损溢开单
        /// </summary>
        RK_DISCARD_INVENTORY_CLIEK_COUNT = 1386,
        /// <summary>
        /// 新商品生产
        /// </summary>
        RK_PRODUCE_CLIEK_COUNT = 1387,
        /// <summary>
        /// 特惠商品
        /// </summary>
        RK_SELLOFF_CLIEK_COUNT = 1388,
        /// <summary>
        /// 使用帮助
        /// </summary>
        RK_HELP_CLIEK_COUNT = 1389,
        /// <summary>
        /// 储值卡
        /// </summary>
        RK_PREPAID_CARD_CLIEK_COUNT = 1390,
        /// <summary>
        /// 预约
        /// </summary>
        RK_APPOINTMENT_CLIEK_COUNT = 1391,
        /// <summary>
        /// 宠物寄养
        /// </summary>
        RK_PET_FOSTER_CLIEK_COUNT = 1392,
        /// <summary>
        /// 优惠券
        /// </summary>
        RK_PROMOTION_COUPON_CLIEK_COUNT = 1393,
        /// <summary>
        /// 全部商品
        /// </summary>
        RK_FULL_MENUS_CLIEK_COUNT = 1394,
        /// <summary>
        /// 商品组合
        /// </summary>
        RK_PREPACKAGE_CLIEK_COUNT = 1395,
        /// <summary>
        /// 在线客服
        /// </summary>
        RK_CUSTOM_SERVICE_CLIEK_COUNT = 1396,
        /// <summary>
        /// 消息中心
        /// </summary>
        RK_MESSAGE_CENTER_CLIEK_COUNT = 1397,
        /// <summary>
        /// 桌位使用中
        /// </summary>
        RK_USING_TABLE_CLIEK_COUNT = 1398,
        /// <summary>
        /// 库存清点
        /// </summary>
        RK_INVENTORY_CHECK_CLIEK_COUNT = 1399,
        /// <summary>
        /// 报损开单
        /// </summary>
        RK_WRITEOFF_CLIEK_COUNT = 1400,
        /// <summary>
        /// 促销计划单
        /// </summary>
        RK_PRODUCT_PRICE_SCHEDULE_CLIEK_COUNT = 1401,
        /// <summary>
        /// 填写实际进销存
        /// </summary>
        RK_WRITE_NUMBER_CLIEK_COUNT = 1402,
        /// <summary>
        /// 宠物诊断
        /// </summary>
        RK_PET_DIAGNOSIS_CLIEK_COUNT = 1403,
        /// <summary>
        /// 打堆开单
        /// </summary>
        RK_PACK_CLIEK_COUNT = 1404,
        /// <summary>
        /// 新批发单
        /// </summary>
        RK_NEW_WHOLESALE_ORDER_CLIEK_COUNT = 1405,
        /// <summary>
        /// 费用补缴(会员)
        /// </summary>
        RK_MEMBER_PAY_UPGRADE_CLIEK_COUNT = 1406,
        /// <summary>
        /// 管理后台
        /// </summary>
        RK_OPEN_MANAGE_CLIEK_COUNT = 1407,
        /// <summary>
        /// 自助收银
        /// </summary>
        RK_RAP_CASHIER_CLIEK_COUNT = 1408,
        /// <summary>
        /// 礼品核销
        /// </summary>
        RK_GIFT_PLATTER_CLIEK_COUNT = 1409,
        /// <summary>
        /// 充值卡销售
        /// </summary>
        RK_RECHARGE_CARD_CLIEK_COUNT = 1410,
        /// <summary>
        /// 切换操作员(收银员)
        /// </summary>
        RK_CHANGE_CASHIER_CLIEK_COUNT = 1411,
        /// <summary>
        /// 综合日结
        /// </summary>
        RK_DAILY_SUMMARY_CLIEK_COUNT = 1412,
        /// <summary>
        /// 采购分销管理
        /// </summary>
        RK_DISTRIBUTER_CLIEK_COUNT = 1413,
        /// <summary>
        /// 商品订购
        /// </summary>
        RK_PRODUCT_ORDER_ENTRY_CLIEK_COUNT = 1414,
        /// <summary>
        /// 快捷称重
        /// </summary>
        RK_FAST_TRANS_SCALE_CLIEK_COUNT = 1415,
        // Key the scale transfer screen of the external device module reports (wt-backoffice4).
        [EnumDescription("生鲜传秤")]
        MallProductsFresh = 39020,
        // Key the system module's setting pages report a changed setting under (wt-backoffice4).
        [EnumDescription("修改系统设置")]
        ModifySysSetting = 39021,
        [EnumDescription("修改条码秤格式")]
        EditBarcodeScaleFormat = 39022,
        // Key the system module's ticket printer page reports its clicks under (wt-backoffice4).
        [EnumDescription("系统")]
        系统 = 39023,
        // Keys the system module's upgrade card reports (wt-backoffice4).
        [EnumDescription("点击菜单次数")]
        ClickMenuCounter_7_1 = 39024,
        [EnumDescription("点击菜单名称")]
        ClickMenuName = 39025,
        [EnumDescription("立即更新次数")]
        ImmediateUpdateCounter_7_1_1 = 39026,
        [EnumDescription("暂不更新次数")]
        DontUpdateCounter_7_1_1 = 39027,
        [EnumDescription("下次启动更新次数")]
        NextStartUpdateCounter_7_1_1 = 39028,
        [EnumDescription("系统设置")]
        ReportSetting = 39029,
        /// <summary>
        /// 标签价签
        /// </summary>
        RK_LABEL_PRICE_TAG_CLIEK_COUNT = 1416,
        /// <summary>
        /// 促销引导单
        /// </summary>
        RK_PROMOTION_LEAD_CLIEK_COUNT = 1417,
        /// <summary>
        /// 出库开单
        /// </summary>
        RK_OUTBOUND_ORDER_CLIEK_COUNT = 1418,
        /// <summary>
        /// 热键设置
        /// </summary>
        RK_HOT_KYES_CLIEK_COUNT = 1420,
        /// <summary>
        /// 新增商品
        /// </summary>
        RK_ADD_PRODUCT_CLIEK_COUNT = 1421,
        /// <summary>
        /// 信用批发开单还款
        /// </summary>
        RK_CREDIT_ORDER_REPAYMENT_CLIEK_COUNT = 1422,
        /// <summary>
        /// 关闭终端
        /// </summary>
        RK_CLOSE_APP_CLIEK_COUNT = 1423,
        /// <summary>
        /// 非陈列品拆分
        /// </summary>
        RK_PRODUCT_SEPARABLE_CLIEK_COUNT = 1424,
        /// <summary>
        /// 批发模式
        /// </summary>
        RK_WHOLESALE_MODE_CLIEK_COUNT = 1425,
        /// <summary>
        /// 拆台
        /// </summary>
        RK_CHAI_TAI_CLIEK_COUNT = 1426,
        /// <summary>
        /// 连台
        /// </summary>
        RK_LORRODOR_CLIEK_COUNT = 1427,
        /// <summary>
        /// 换台
        /// </summary>
        RK_HUAN_TAI_CLIEK_COUNT = 1428,
        /// <summary>
        /// 新增订单
        /// </summary>
        RK_ADDITIONAL_ORDER_CLIEK_COUNT = 1429,
        /// <summary>
        /// 收支现金
        /// </summary>
        RK_CASH_FLOW_CLIEK_COUNT = 1430,
        /// <summary>
        /// 重传小票
        /// </summary>
        RK_UPLOAD_TICKET_CLIEK_COUNT = 1431,
        /// <summary>
        /// 快捷下单
        /// </summary>
        RK_QUICK_ORDER_CLIEK_COUNT = 1432,
        /// <summary>
        /// 桌位订单操作日志
        /// </summary>
        RK_TABLEOPTLOG_CLICK_COUNT = 10100026,
        /// <summary>
        /// 优惠券抵扣
        /// </summary>
        RK_FAST_SCAN_COUPON_ADD_PLACE_ORDER_CLIEK_COUNT = 1433,
        /// <summary>
        /// 酒水寄存点击菜单统计
        /// </summary>
        RK_COMMON_PRODUCT_CLIEK_COUNT = 1434,
        /// <summary>
        /// 统计收银终端【跑任务-->快递开单服务管理】按钮点击次数
        /// </summary>
        RK_EXPRESS_SERVICE_MANAGE_CLIEK_COUNT = 1435,
        /// <summary>
        /// 统计收银终端【跑任务-->临时票据】按钮点击次数
        /// </summary>
        RK_TEMPORARY_TICKET_CLIEK_COUNT = 1436,
        /// <summary>
        /// 统计收银终端【跑任务-->开票】按钮点击次数
        /// </summary>
        RK_INVOICING_CLIEK_COUNT = 1437,
        /// <summary>
        /// 统计收银终端【跑任务-->批量充值】按钮点击次数
        /// </summary>
        RK_BATCH_RECHARGE_CLIEK_COUNT = 1438,
        /// <summary>
        /// 统计收银终端【跑任务-->提前预留】按钮点击次数
        /// </summary>
        RK_STOCK_OCCUPATION_CLIEK_COUNT = 1439,
        /// <summary>
        /// 统计收银终端【数据同步】按钮点击次数
        /// </summary>
        RK_DATA_SYNC_CLIEK_COUNT = 1440,
        /// <summary>
        /// 统计收银终端【寄存】按钮点击次数
        /// </summary>
        RK_DEPOSIT_CLIEK_COUNT = 1441,
        /// <summary>
        /// 统计收银终端【设置】按钮点击次数
        /// </summary>
        RK_SYSTEMSETTING_CLIEK_COUNT = 1479,
        /// <summary>
        /// 快捷菜单数据报表入口数统计
        /// </summary>
        RK_REPORT_CLIEK_COUNT = 1497,

        #region 七、通用统计 NO.I

        //7.系统设置界面（系统信息）
        #region 7.系统设置界面（系统信息）
        /// <summary>
        /// 点击下一步按钮cost
        /// </summary>
        RK_SYSTEMSETTING_NEXTPAGE_COST = 1447,

        /// <summary>
        /// 点击保存按钮cost
        /// </summary>
        RK_SYSTEMSETTING_SAVE_COST = 1448,

        /// <summary>
        /// 账号启动cost
        /// </summary>
        [EnumDescription("", (int)RK_SYSTEMSETTING_NEXTPAGE_COST)]
        RK_SYSTEMSETTING_ACCOUNTANDSYSTEMINFOPAGE_COST = 1469,

        /// <summary>
        /// 账号保存cost
        /// </summary>
        [EnumDescription("", (int)RK_SYSTEMSETTING_SAVE_COST)]
        RK_SYSTEMSETTING_ACCOUNTANDSYSTEMINFOPAGE_SAVE_COST = 1470,
        #endregion

        //8.系统设置界面（快捷菜单编辑）
        #region 8.系统设置界面（快捷菜单编辑）界面统计
        /// <summary>
        /// 快捷菜单启动cost
        /// </summary>
        [EnumDescription("", (int)RK_SYSTEMSETTING_NEXTPAGE_COST)]
        RK_SYSTEMSETTING_SHORTCUTMENUEDITORPAGE_COST = 1467,

        /// <summary>
        /// 快捷菜单保存cost
        /// </summary>
        [EnumDescription("", (int)RK_SYSTEMSETTING_SAVE_COST)]
        RK_SYSTEMSETTING_SHORTCUTMENUEDITORPAGE_SAVE_COST = 1468,
        #endregion

        //9.系统设置界面（电视）
        #region 9.系统设置界面（电视）统计
        /// <summary>
        /// 电视启动cost
        /// </summary>
        [EnumDescription("", (int)RK_SYSTEMSETTING_NEXTPAGE_COST)]
        RK_SYSTEMSETTING_TVSETTINGPAGE_COST = 1465,

        /// <summary>
        /// 电视保存cost
        /// </summary>
        [EnumDescription("", (int)RK_SYSTEMSETTING_SAVE_COST)]
        RK_SYSTEMSETTING_TVSETTINGPAGE_SAVE_COST = 1466,
        #endregion

        //10.系统设置界面（鲜购设备）
        #region 10.系统设置界面（鲜购设备）统计
        /// <summary>
        /// 鲜购设备启动cost
        /// </summary>
        [EnumDescription("", (int)RK_SYSTEMSETTING_NEXTPAGE_COST)]
        RK_SYSTEMSETTING_FRESH_DEVICESETTINGPAGE_COST = 1463,

        /// <summary>
        /// 鲜购设备保存cost
        /// </summary>
        [EnumDescription("", (int)RK_SYSTEMSETTING_SAVE_COST)]
        RK_SYSTEMSETTING_FRESH_DEVICESETTINGPAGE_SAVE_COST = 1464,
        #endregion

        //11.系统设置界面（AI设置）
        #region 11.系统设置界面（AI设置）
        /// <summary>
        /// AI设置启动cost
        /// </summary>
        [EnumDescription("", (int)RK_SYSTEMSETTING_NEXTPAGE_COST)]
        RK_SYSTEMSETTING_AISETTINGPAGE_COST = 1461,

        /// <summary>
        /// AI设置保存cost
        /// </summary>
        [EnumDescription("", (int)RK_SYSTEMSETTING_SAVE_COST)]
        RK_SYSTEMSETTING_AISETTINGPAGE_SAVE_COST = 1462,
        #endregion

        //12.系统设置界面（外设）
        #region 12.系统设置界面（外设）统计
        /// <summary>
        /// 外设启动cost
        /// </summary>
        [EnumDescription("", (int)RK_SYSTEMSETTING_NEXTPAGE_COST)]
        RK_SYSTEMSETTING_EXTERNALDEVICESETTINGPAGE_COST = 1459,


        /// <summary>
        /// 外设保存cost
        /// </summary>
        [EnumDescription("", (int)RK_SYSTEMSETTING_SAVE_COST)]
        RK_SYSTEMSETTING_EXTERNALDEVICESETTINGPAGE_SAVE_COST = 1460,
        #endregion

        //13.系统设置界面（厨打）
        #region 13.系统设置界面（厨打）统计
        /// <summary>
        /// 厨打启动cost
        /// </summary>
        [EnumDescription("", (int)RK_SYSTEMSETTING_NEXTPAGE_COST)]
        RK_SYSTEMSETTING_KITCHENTICKETSETTINGPAGE_COST = 1457,

        /// <summary>
        /// 厨打保存cost
        /// </summary>
        [EnumDescription("", (int)RK_SYSTEMSETTING_SAVE_COST)]
        RK_SYSTEMSETTING_KITCHENTICKETSETTINGPAGE_SAVE_COST = 1458,
        #endregion

        //14.系统设置界面（标签打印）
        #region 14.系统设置界面（标签打印）统计
        /// <summary>
        /// 标签打印启动cost
        /// </summary>
        [EnumDescription("", (int)RK_SYSTEMSETTING_NEXTPAGE_COST)]
        RK_SYSTEMSETTING_LABELPRINTSETTINGPAGE_COST = 1456,

        /// <summary>
        /// 标签打印保存cost
        /// </summary>
        [EnumDescription("", (int)RK_SYSTEMSETTING_SAVE_COST)]
        RK_SYSTEMSETTING_LABELPRINTSETTINGPAGE_SAVE_COST = 1455,
        #endregion

        //15.系统设置界面（小票打印）
        #region 15.系统设置界面（小票打印）
        /// <summary>
        /// 小票启动cost
        /// </summary>
        [EnumDescription("", (int)RK_SYSTEMSETTING_NEXTPAGE_COST)]
        RK_SYSTEMSETTING_TICKETPRINTSETTINGPAGE_COST = 1454,

        /// <summary>
        /// 小票保存cost
        /// </summary>
        [EnumDescription("", (int)RK_SYSTEMSETTING_SAVE_COST)]
        RK_SYSTEMSETTING_TICKETPRINTSETTINGPAGE_SAVE_COST = 1453,
        #endregion

        //16.系统设置界面（分屏多店）
        #region 16.系统设置界面（分屏多店）
        /// <summary>
        /// 分屏多店启动cost
        /// </summary>
        [EnumDescription("", (int)RK_SYSTEMSETTING_NEXTPAGE_COST)]
        RK_SYSTEMSETTING_SCREENANDMULTIPLEHOSTSETTINGPAGE_COST = 1451,

        /// <summary>
        /// 分屏多店保存cost
        /// </summary>
        [EnumDescription("", (int)RK_SYSTEMSETTING_SAVE_COST)]
        RK_SYSTEMSETTING_SCREENANDMULTIPLEHOSTSETTINGPAGE_SAVE_COST = 1452,
        #endregion

        //17.系统设置界面（基本设置）
        #region 17.系统设置界面（基本设置）统计
        /// <summary>
        /// 银行启动cost
        /// </summary>
        [EnumDescription("", (int)RK_SYSTEMSETTING_NEXTPAGE_COST)]
        RK_SYSTEMSETTING_GENERALSETTINGPAGE_COST = 1450,

        /// <summary>
        /// 银行保存cost
        /// </summary>
        [EnumDescription("", (int)RK_SYSTEMSETTING_SAVE_COST)]
        RK_SYSTEMSETTING_GENERALSETTINGPAGE_SAVE_COST = 1449,
        #endregion
        #endregion

        #region 第一點统计中出现的统计

        /// <summary>
        /// 第一点异常统计
        /// </summary>
        RK_SYSTEM_UNCAUGHT_EXCEPTION = 1473,

        /// <summary>
        /// 餐厅异常统计
        /// </summary>
        RK_CHINESEFOOD_HOST_UNCAUGHT_EXCEPTION = 10100020,

        /// <summary>
        /// 打印账单
        /// </summary>
        RK_CHINESEFOOD_ORDERDETAIL_MANUAL_PRINTBILL = 10100021,

        /// <summary>
        /// 打印预结单
        /// </summary>
        RK_CHINESEFOOD_ORDERDETAIL_MANUAL_PRINTPREORDER = 10100022,

        /// <summary>
        /// 会员面板-会员充值弹窗-生鲜充值统计-充值次数
        /// </summary>
        RK_CUSTOMER_RECHARGE_COUNT = 1474,

        /// <summary>
        /// 会员面板-会员充值弹窗-生鲜充值统计-超值卡次数
        /// </summary>
        RK_CUSTOMER_PRIVILEGE_CARD_COUNT = 1475,

        /// <summary>
        /// 会员面板-会员充值弹窗-生鲜充值统计-充值消耗时间
        /// </summary>
        RK_CUSTOMER_RECHARGE__COST = 1476,

        /// <summary>
        /// 生鲜AI菜单按钮被按下次数统计
        /// </summary>
        RK_FRESH_AI_MENU_CLICK_COUNT = 1477,

        /// <summary>
        ///  智能开单次数统计
        /// </summary>
        RK_CUSTOMER_INTELLIGENCE_RECHARGE_COUNT = 1478,

        /// <summary>
        /// 记录同步失败原因
        /// </summary>
        RK_DATASYNCERRORMESSAGE = 1480,
        #endregion

        /// <summary>
        /// 收银终端打印电子发票情况统计
        /// </summary>
        RK_PRINT_INVOICETICKET_COUNT = 1485,
        /// <summary>
        /// 团购商品组合优惠促销组合优惠单统计
        /// </summary>
        RK_PROMOTION_COMBO_GROUP_COUNT = 1483,

        /// <summary>
        /// 用户开了哪几种类型的活动-修改
        /// </summary>
        RK_PROMOTION_COMBO_GROUP_EDIT_TYPE_INFO = 1492,

        #region 生鲜统计项
        /// <summary>
        /// 准备单据-点击准备到准备页面完成时间
        /// </summary>
        RK_CHINESEFOOD_CASHIER_PREPARE_PCOST = 10100023,

        /// <summary>
        /// 添加第三方菜品统计
        /// </summary>
        RK_CHINESEFOOD_ORDER_ADDORDERITEMSBYTHIRDCOUPON_COUNT = 10100024,

        /// <summary>
        /// 菜品取消统计
        /// </summary>
        RK_CHINESEFOOD_ORDER_CANCELTHIRDCOUPON_COUNT = 10100025,

        /// <summary>
        /// 生鲜尾货促销单打开统计
        /// </summary>
        RK_PRODUCT_NEWSELLOFF_COUNT = 1493,

        /// <summary>
        /// 生鲜组合商品下单统计(参考普通POS)
        /// </summary>
        RK_PREPACKAGE_COUNT = 1494,
        #endregion

        /// <summary>
        /// 价签标签打印统计
        /// </summary>
        RK_LABELPRICETAG_PRINT_COUNT = 1496,

        /// <summary>
        /// 电子秤监听
        /// </summary>
        RK_SCALETOOLAPP_USE_COUNT = 1498,

        /// <summary>
        /// RFID核销统计
        /// </summary>
        RK_RFIDWriteOff_USE_COUNT = 1505,

        /// <summary>
        /// RFID手动绑定统计
        /// </summary>
        RK_RFIDManualBind_USE_COUNT = 1506,

        /// <summary>
        /// 同步时 数据库升级 表升级失败
        /// </summary>
        RK_DBUPGRADE_TABLE_UPGRADE_ERROR = 1507,

        /// <summary>
        /// 生鲜-桌位状态锁定增加
        /// </summary>
        RK_TABLESTATUSLOCK_CLICK_COUNT = 10100027,
        /// <summary>
        /// 生鲜-退款查看关闭的订单信息
        /// </summary>
        RK_REFUND_ORDER_DETAIL_CLICK_COUNT = 10100028,
        /// <summary>
        /// 设置延迟打印
        /// </summary>
        RK_SET_KITCHENPRINT_DELAYED_COUNT = 10100029,

        RK_OPEN_UNION_CHANNEL_PROMPT = 1508,
        /// <summary>
        /// 社区团购订单进入点击统计
        /// </summary>
        RK_COMMUNITYGROUPPURCHASEORDER_CLICK_COUNT = 1510,

        /// <summary>
        /// 用餐完成点击统计
        /// </summary>
        RK_MEALCOMPLETEBYCODE_CLICK_COUNT = 1511,

        #endregion
        邮寄管理菜单 = 10100030,
        OSLog_SystemErrorMsg = 10100031,
        ADPromotionImageClicked = 10100032,
        Kpi_TechnologyIndex20 = 10100033,
        Kpi_TechnologyIndex21 = 10100034,
        Kpi_TechnologyIndex22 = 10100035,
        LabelPriceTag_Menu = 10100036,
        TRADE_REQUEST = 10100037,
        CheckOutConnAPIReqErrorQueryCustomer = 10100038,
        CheckOutConnAPIReqTimeQueryCustomer = 10100039,
        InitCEFCostTime,//启动CEF内核耗时

        // Members the ticket module (063) names.
        小票菜单_退货 = 27001,
        反结账 = 27002,
        HistoricalTicket = 27003,
        ChangeInventory = 27004,
        部分退 = 27005,

        // Members the beverage deposit module (050) names: the beverage deposit reports above.
        BeverageDepositMenu = RK_BEVERAGEDEPOSIT_OPEN_COUNT,
        BeverageOpenItemLoadTime = RK_BEVERAGEDEPOSIT_TIME,
        BeverageDepositTackOuting = RK_BEVERAGEDEPOSIT_TAKEOUT_CLICK_COUNT,
        RestBeverageDepositUpdateExpiredDatetime = RK_BEVERAGEDEPOSIT_DEFERMENT_CLICK_COUNT,
        BeverageOrderReturnCount = RK_BEVERAGEDEPOSIT_BACK_TO_INVENTORY_CLICK_COUNT,
        BatchCallWarehouseBeverageConfirm = RK_BEVERAGEDEPOSIT_BATCH_BACK_TO_INVENTORY_CLICK_COUNT,

        // Reports the payment module's screens send.
        ADPromotionManual=29001,
        AdInPaymentView=29002,
        BusinessCombinePaymentUsage=29003,
        BusinessPrepaidCardUsage=29004,
        BusinessShoppingCardUsage=29005,
        ChosenPrepaidCardRelevance=29006,
        ChosenShoppingCardRelevance=29007,
        ClickOrderDiscountBtn=29008,
        CountOfPrescanCode=29009,
        DATA_REPORT_CONSUMER_PAYMENT_COUNT_B2C=29010,
        DATA_REPORT_CONSUMER_PAYMENT_COUNT_C2B=29011,
        EVENT_PREPAIDCARDPAYMENT_REPEAT_CLICK=29012,
        EVENT_SHOPPINGCARDPAYMENT_REPEAT_CLICK=29013,
        EVENT_SWITCHTOMULTIMEPAYMENT_CLICK=29014,
        InputScanCount=29015,
        IntUnionPayTransactionDoPayTime=29016,
        IntUnionPayTransactionDuration=29017,
        PaySpendDuration=29018,
        PaySuccess2=29019,
        PaymentModeSwitch=29020,
        PaymentSortGroupPayment=29021,
        PaymentUseGiftCard=29022,
        PaymentUsePrepaidCard=29023,
        ScanQRCodeCount=29024,
        StringUnionPayClickLogs=29025,
        ThirdPayCustomerScanCodeBackButtonClick=29026,
        ThirdPayMultipleCardPaymentViewModel_DoPay=29027,
        ThirdPayPosScanCodeCloseButtonClick=29028,
        ThirdPayScanCodeTotalAmount=29029,
        UseCombinePayment=29030,
        WholeTicketDiscountCount=29031,
        AMR_KitchenTicket_PrintItem_OpenTable,
        AMR_KitchenTicket_PrintItem_UnOpenTable,
        KitchenPrintTaskCount,
        PrintDetailFailed,
        PrintDetailSuccess,
        TagPrintCountPerDevice,

        // Members the ticket module (063) names.

        // More reports of the payment page (shortcut and local scan-pay clicks).
        优惠券捷径_点击次数=29101,
        会员捷径_点击次数=29102,
        备注捷径_点击次数=29103,
        导购捷径_点击次数=29104,
        支付页面_本地支付_扫码=29105,
        标签捷径_点击次数=29106,
        积分按钮_点击次数=29107,
        // Menus of the web-order module (048).
        CommunityGroupPurchaseOrder = 36001,
        MealCompleteByCode = 36002,
        /// <summary>
        /// 备菜面板点击 (the PosTouch pre-packaging page counts each time it opens)
        /// </summary>
        [EnumDescription("备菜面板点击")]
        PrepareFoodsPanelClick = 38001,

        // Members the customer module (054) names.
        /// <summary>
        /// 会员积分页查询会员次数
        /// </summary>
        TipsCustomerQueryCount = 33501,
        [EnumDescription("电子秤自动匹配-开始次数")]
        Manage_ScaleAutoMatchStartCount = 36500,

        [EnumDescription("电子秤自动匹配-成功次数")]
        Manage_ScaleAutoMatchSuccessCount = 36501,

        [EnumDescription("电子秤自动匹配-失败次数")]
        Manage_ScaleAutoMatchFailCount = 36502,
        [EnumDescription("打开报表模块")]
        OperationOpenMoudelReport = 36503,
        [EnumDescription("交班报表推送预览")]
        OperationReportHandoverPush = 36504,
        /// <summary>
        /// 消息中心 (the message centre menu)
        /// </summary>
        [EnumDescription("消息中心")]
        MessageCenter = 38501,
        // Member the member recharge page (054) reports (wt-members2).
        /// 会员充值页打开耗时（毫秒）
        Customer_Member_Recharge = 33020,
        // Reports of the stock-taking module (062).
        [EnumDescription("盘点-重新盘点")]
        StocktakingExportAll = 38502,
        [EnumDescription("盘点-导入Excel")]
        Click_StockBackupImportExcel = 38503,
        /// <summary>
        /// 主机桌台数据操作（同步/清空桌台数据的点击，the host action window of the restaurant floor）
        /// </summary>
        [EnumDescription("主机桌台数据操作")]
        CheckoutDataInDevice = 36520,
        /// <summary>
        /// 商品出品间隔（零售商品编辑窗口的打开耗时, 074 TicketItemEditorWindow reports it）
        /// </summary>
        [EnumDescription("商品出品间隔")]
        ProductOutputIntervals = 37000,
        /// <summary>
        /// 标签价签设置-收银或挂单时打标签 (the label print settings report the two flags when the choice changes, s7system)
        /// </summary>
        SettingLabelPrintForParam = 42600,
        /// <summary>
        /// 挂单收银-准备收银数据耗时 (the table order screen's checkout: milliseconds to prepare the bill; windows custom key, i38a: next free)
        /// </summary>
        PosTouch_WindowFrmShoppingObj_SetGroupInfosToAddTicket_PrepareDatas = 1512,
    }

    public enum ExpressMode
    {
        /// <summary>
        /// 配送
        /// </summary>
        Delivery = 2,
        /// <summary>
        /// 自提
        /// </summary>
        SelfPickup = 1,
        Fast = 3,
    }

    public enum DeviceType
    {
        /// <summary>
        /// 主机
        /// </summary>
        Host = 100,

        /// <summary>
        /// 客户端PC版
        /// </summary>
        Client_PC = 201,

        /// <summary>
        /// 打印机
        /// </summary>
        Printer = 300,

        /// <summary>
        /// 网口打印机
        /// </summary>
        NetworkPrinter = 301,

        /// <summary>
        /// 驱动打印机
        /// </summary>
        DrivePrinter = 302,

        /// <summary>
        /// USB直连打印机
        /// </summary>
        USBPrinter = 303,

        /// <summary>
        /// 云打印机
        /// </summary>
        CloudPrinter = 304,

        KDS = 401,

        ADS = 402,

        /// <summary>
        /// 服务员平板
        /// </summary>
        StaffPanel = 403,

        /// <summary>
        /// 叫号屏
        /// </summary>
        OverHeadShow = 404,

        /// <summary>
        /// 其他设备
        /// </summary>
        Others = 900
    }

    public enum EditPageTypeEx
    {
        /// <summary>
        /// 默认
        /// </summary>
        Defaule,

        /// <summary>
        /// 盘点
        /// </summary>
        StockTaking,

        /// <summary>
        /// 损溢
        /// </summary>
        DiscardInventory,

        /// <summary>
        /// 商品配置
        /// </summary>
        SearchProductForMain = 2,
    }

    public enum DispatchingStatusType
    {
        //配送状态
        /// <summary>
        /// 取消配送
        /// </summary>
        CANCEL = -1,
        /// <summary>
        /// 待配送/新订单/待接单(电商新订单)
        /// </summary>
        NEWORDER = 1,
        /// <summary>
        /// 待人工接单（达达）
        /// </summary>
        PENDINGRECEIPT = 5,
        /// <summary>
        /// 商家已接单/待分配
        /// </summary>
        DISTRIBUTION = 10,
        /// <summary>
        /// 骑手正在配送/正在配送
        /// </summary>
        PROCESSING = 50,

        DELIVEREDBACK = 70,
        /// <summary>
        /// 配送完成
        /// </summary>
        COMPLETE = 100,

        /// <summary>
        /// 完成-继发回调
        /// </summary>
        DELIVEREDBACKCOMPLETE = 101
    }
    public enum EditPageType
    {
        /// <summary>
        /// 录入
        /// </summary>
        Inventory = 0,
        /// <summary>
        /// 调仓
        /// </summary>
        Transfer = 1,
        /// <summary>
        /// 需求开单
        /// </summary>
        Request = 2,
        /// <summary>
        /// 损溢开单
        /// </summary>
        DiscardInventory = 3,
        /// <summary>
        /// 盘点
        /// </summary>
        StockTaking = 4,
        Stock = 5,
        StockAdd = 6,
        Order = 7,
        Stockin = 8,
        Inventoryloss = 9,
        EditQuantity = 10,
        /// <summary>
        /// 退货 (the restaurant version's goods editor, ProductOfficeEditManager)
        /// </summary>
        Refund = 11,
    }

    public struct Face
    {
        /// <summary>
        /// 检测区域位置
        /// </summary>
        public FaceLocation location;
        /// <summary>
        /// 人脸在底库中的标识
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = FaceConstants.FACE_MAX_FACE_ID_LENGTH)]
        public string face_id;
        /// <summary>
        /// 图像中人脸结果和底库中的人脸的相似度得分，数值包含为1~100
        /// </summary>
        public float score;
    }

    public struct FeatureWithFaceID
    {
        /// <summary>
        /// 注册入库返回的人脸标识
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = FaceConstants.FACE_MAX_FACE_ID_LENGTH)]
        public string face_id;
        /// <summary>
        /// 返回的人脸特征信息
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = FaceConstants.FACE_MAX_FEATURE_LENGTH)]
        public Byte[] feature;
        /// <summary>
        /// 返回的人脸特征信息的长度
        /// </summary>
        public int feature_length;
    }

    public struct FaceLocation
    {
        //以下数值为相对于屏幕比例，数值范围[0,1]
        public float center_x;
        public float center_y;
        public float width;
        public float height;
        /// <summary>
        /// 人脸区域概率，越大越可能是人脸
        /// </summary>
        public float face_probability;
        /// <summary>
        /// 人脸质量分级，详见FaceConstants
        /// </summary>
        public int quality_code;
    }

    public static class FaceConstants
    {
        public const int FACE_MAX_FACE_ID_LENGTH = 128;
        public const int FACE_MAX_FEATURE_LENGTH = 2048;
    }

    public enum EventId
    {
        /// <summary>
        /// 进入收银页面自动检测是否有当班的收银员，如果没有则自动签到
        /// </summary>
        [EnumDescription("自动检测收银员签到")]
        CASHIER_AUTOSIGN = 1001,

        /// <summary>
        /// 管理后台批量恢复收银员的系统设置
        /// </summary>
        [EnumDescription("收银员恢复系统设置")]
        CASHIER_RESET = 1002,

        /// <summary>
        /// 删除寄养产生记录的寄养信息
        /// </summary>
        [EnumDescription("收银员删除寄养信息")]
        CASHIER_DELETEPETFOSTER = 1003,

        /// <summary>
        /// 收银员修改会员等级
        /// </summary>
        [EnumDescription("收银员修改会员等级")]
        CASHIER_EDITCUSTOMERLEVEL = 1004,

        /// <summary>
        /// 收银员赠送商品原因
        /// </summary>
        [EnumDescription("收银员赠送商品原因")]
        CASHIER_GIVEPRODUCTREASON = 1005,

        /// <summary>
        /// 异常充值
        /// </summary>
        [EnumDescription("异常充值")]
        CASHIER_ABNORMALRECHARGE = 1006,

        /// <summary>
        /// 修改会员电话
        /// </summary>
        [EnumDescription("收银员修改会员电话")]
        CASHIER_EDITCUSTOMERTEL = 1007,

        /// <summary>
        /// 上报厨打情况
        /// </summary>
        [EnumDescription("厨打")]
        KITCHENTICKETPRINT = 2001,

        /// <summary>
        /// 挂单系列
        /// </summary>
        #region
        /// <summary>
        /// 挂单删除商品
        /// </summary>
        [EnumDescription("挂单删除商品")]
        HANGORDER_DELITEM = 3001,
        /// <summary>
        /// 挂单修改商品
        /// </summary>
        [EnumDescription("挂单修改商品")]
        HANGORDER_Update = 3002,
        /// <summary>
        /// 挂单删除所有商品
        /// </summary>
        [EnumDescription("挂单清空商品")]
        HANGORDER_Clear = 3003,
        #endregion

        /// <summary>
        /// 商盟打印优惠券
        /// </summary>
        [EnumDescription("商盟打印优惠券")]
        STOREALIANCE_PRINTCOUPONOFTASK = 4001,

        /// <summary>
        /// 补传订单
        /// </summary>
        [EnumDescription("补传单据")]
        CashierSendTicket = 7002,

        /// <summary>
        /// 拆单
        /// </summary>
        [EnumDescription("拆单")]
        SPLITORDER = 8001,

        /// <summary>
        /// 收银列表删除商品
        /// </summary>
        [EnumDescription("从收银列表中删除商品")]
        DELETEPRODUCT = 9001,
        /// <summary>
        /// 收银列表点减号
        /// </summary>
        [EnumDescription("减数量")]
        MINUSPRODUCTNUM = 9002,
        /// <summary>
        /// 清空商品
        /// </summary>
        [EnumDescription("清空收银列表商品")]
        CLEARPRODUCT = 9003,

        /// <summary>
        /// 修改系统售价
        /// </summary>
        [EnumDescription("修改商品售价")]
        EditProductSystemPrice = 9004,

        /// <summary>
        /// 修改进价
        /// </summary>
        [EnumDescription("修改商品进价")]
        EditProductBuyPrice = 9005,

        /// <summary>
        /// 修改库存
        /// </summary>
        [EnumDescription("修改商品库存")]
        EditProductStock = 9006,

        /// <summary>
        /// 收银员取消支付
        /// </summary>
        [EnumDescription("收银员取消支付")]
        CancelPay = 9007,

        /// <summary>
        /// 收银员强制完成支付
        /// </summary>
        [EnumDescription("收银员强制完成支付")]
        ForceCompletePay = 9008,

        /// <summary>
        /// 增加库存
        /// </summary>
        [EnumDescription("新增商品库存")]
        AddProductStock = 9009,

        /// <summary>
        /// 退款异常支付
        /// </summary>
        [EnumDescription("退款异常支付")]
        RefundAbnormalTicketPayment = 9010,

        /// <summary>
        /// 忽略异常支付
        /// </summary>
        [EnumDescription("忽略异常支付")]
        IgnoreAbnormalTicketPayment = 9011,

        /// <summary>
        /// 推荐新会员，不选择会员信息继续完成支付
        /// </summary>
        [EnumDescription("不选择会员，继续支付")]
        NotSelectCustomerAndContinuePay = 9012,

        /// <summary>
        /// 会员写卡-会员卡权益写卡
        /// </summary>
        [EnumDescription("会员写卡")]
        AddCustomerWriteCard = 1010,

        /// <summary>
        /// 收银员修改网店状态-同城配送开关
        /// </summary>
        [EnumDescription("收银员修改网店状态-同城配送开关")]
        CASHIER_STOREWEBPEISONG = 1008,
    }
}
