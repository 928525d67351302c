/*
 * Lists the application's lifecycle states. -1 comes before initialization, and the later states
 * count up from zero.
 */
namespace PeltaLin.Domain.Objects {
    public enum ApplicationState {
        ApplicationInitialize = -1,//应用未初始化
        ApplicationInitialized = 0,//应用初始化完成
        /// <summary>
        /// Alias of ApplicationInitialized: both are 0 and compare equal.
        /// </summary>
        Initialized = ApplicationInitialized,
        ApplicationLoadWithCashierLogin = 1,//如果未登陆账户：设置应用启动状态为【启动时直接登陆收银员】，且没有登录收银员员账户
        /// <summary>
        /// The values that follow are implicit, so CashierLogin is 2 and Handover is 19; inserting
        /// a member here shifts every later value.
        /// </summary>
        CashierLogin, // 收银员正在登陆
        AfterCashierLogin,//成功登陆收银员账户
        Paying,//正在结帐模块
        InShoppingcart,//在购物车界面
        AccountLogin,//账户登陆状态
        AfterAccountLogin,//成功登陆账户
        MainWindowLoaded,
        CashierLogout,
        CashierLoggedout,
        UpdatedApplicationInitialized,
        BusinessProcessing,
        TableChoosing,
        Accounting,
        Idle,
        Started,//应用启动完毕
        Application,//已登录账户并开始同步（主机工具）
        Exit,//应用正在退出
        Handover,//正在交接班
    }
}
