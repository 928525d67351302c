namespace PeltaLin.Domain.Objects.DataReport
{
    /// <summary>
    /// Report keys uploaded in checkout statistics; values are the wire identity, so renumbering
    /// breaks comparison with data already reported.
    /// </summary>
    public enum DataReportKey
    {
        //Pos机部分
        RK_BASE_PC_MIN = 1000,            //最小值，上传的数据这个范围内的是PC端的数据
       
        /// <summary>
        /// Keys are grouped by hundreds and tens (1000s process, 1100s login, 1200s orders and
        /// payment), so add new keys inside their group's gap.
        /// </summary>
        RK_START_PROC = 1001,//程序启动
        RK_EXIT_PROC = 1002,//程序退出

        //登录部分
        RK_LOAD_ACCOUNT_COST = 1010,//account登录的时候发起登录请求用的时间
        RK_LOAD_CASHIER_COST = 1011,//cashier登录的时候验证username和密码用的时间

        //登录登出的操作
        RK_LOGIN_ACCOUNT_COST = 1100,//用户成功登录按键  
        RK_LOGOUT_ACCOUNT = 1101,//用户退出登录的按键
        RK_LOGIN_CASHIER = 1110,//Cashier成功登录点击按键
        RK_LOGOUT_CASHIER = 1111,//Cashier登出按键
        RK_LOGIN_CASHIER_ERROR = 1112,//用户登录Cashier时，组织为空
        RK_LOAD_RESTAURANT_COST = 1120,//加载订单耗时

        //订单情况
        RK_SEARCH_PRODUCT_COST = 1201,//商品查询结果耗时
        RK_CONFIRM_PRODUCT_COST = 1202,//确认商品的时间，就是从确认商品到选择支付页面的时间
        RK_CALC_DISCOUNT_COST = 1203,//计算折扣的时间
        RK_CHANGE_CATEGORY_COST = 1204,//切换category的时间
        RK_PRODUCT_DETAIL_LOAD_COST = 1205,//双击商品项之后到能进行操作的时间
        RK_PRODUCT_DETAIL_OLD_COST = 1206,//双击商品项选择选项的耗时
        
        
        //支付流程附加
        RK_OPEN_CASHIER_COST = 1220,//打开钱箱的时间，主要是失败的情况
        RK_FIRST_ENTER_PAY_DISCOUNT_COST = 1221,//首次进入支付页面耗时
        RK_SINGLE_PAY_COST = 1222,//首次确认支付的时间

        //扫码支付
        RK_PAY_START_POS_SCAN_COST = 1223,//开始POS机刷卡支付
        RK_PAY_COMPLETE_POS_SCAN_COST = 1224,//刷卡支付完成
        RK_PAY_SCAN_CODE_COST = 1225,//扫码支付耗时
        RK_PAY_SCAN_GET_QRCODE = 1226,//获取支付结果的QR code
        RK_PAY_UNION_PAY_START_COST = 1227,//银联刷卡发起支付的时间
        RK_PAY_UNIONPAY_COST = 1228,//银联刷卡耗时总和

        //同步流程
        RK_MANUAL_SYNC_CLICK = 1230,//手动同步次数
        RK_MANUAL_SYNC_NONETWORK = 1231,//无网络无法同步
        RK_MANUAL_SYNC_FULL = 1232,//同步全量数据的次数
        RK_MANUAL_SYNC_NOPRODUCT = 1233,//同步未载入商品数据

        //会员余额相关
        RK_SEARCH_MEMBER_ID_COST = 1240,//输入会员ID之后到返回结果的耗时
        /// <summary>
        /// Unlike most neighbours this key has no COST suffix, so it records an occurrence rather
        /// than a duration.
        /// </summary>
        RK_SEARCH_MEMBER_ERROR = 1241,

        /// <summary>
        /// Together with RK_BASE_PC_MIN this bounds the checkout's key range; any new key must fall
        /// between 1000 and 10000000.
        /// </summary>
        RK_BASE_PC_MAX = 10000000,            //最大值，上传的数据这个范围内的是PC端的数据
    }
}
