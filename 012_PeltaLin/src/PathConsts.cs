/*
 * Central list of server base addresses and relative API paths. The Actived properties choose
 * between test and production hosts on every read, using ClientEnvironment.Current.UseTestMode, so
 * Current must be set before they are used. The relative paths have no leading slash and are
 * passed alongside a host to the request methods.
 */
namespace PeltaLin
{
    /// <summary>
    /// API路径常量
    /// </summary>
    internal class PathConsts
    {
        /// <summary>
        /// 测试调度BASE地址
        /// </summary>
        internal const string DispatchTestHost = "https://dispatch-dev.cashier.example";

        /// <summary>
        /// 调度BASE地址
        /// </summary>
        internal const string DispatchHost = "https://dispatch.cashier.example";

        /// <summary>
        /// 获取账号调度
        /// </summary>
        internal const string DispatchAreaDomainConfig = "peltalin-dispatch/dispatch/queryAreaDomainConfig.do?account=";

        /// <summary>
        /// 刷新AccessToken
        /// </summary>
        internal const string RefreshAccessToken = "peltalin-api/api/auth/user/refreshAccessToken";

        /// <summary>
        /// 测试BASE地址
        /// </summary>
        internal const string TestJavaApiHost = "http://company.cashier.example:18080";

        /// <summary>
        /// BASE地址
        /// </summary>
        internal const string JavaApiHost = "https://service.cashier.example";

        /// <summary>
        /// 测试StoreApiBASE地址
        /// </summary>
        public const string StoreApiTestHost = "http://storeapi.dev.cashier.example:12080";

        /// <summary>
        /// StoreApiBASE地址
        /// </summary>
        public const string StoreApiHost = "https://storeapi.cashier.example";

        #region 【用户登录】---用户登录模块
        /// <summary>
        /// 商户登录
        /// </summary>
        public const string UserSignIn = "peltalin-api/api/auth/user/signin/";

        /// <summary>
        /// 收银员登录
        /// </summary>
        public const string CashierUserSignIn = "peltalin-api/api/cashier/quick/signin";
        #endregion

        internal const string BindDeviceId = "peltalin-api/api/auth/user/bindDeviceUid";

        #region 区域

        /// <summary>
        /// 获取/设置 激活算账号调度服务器主机地址
        /// </summary>
        internal static string ActivedDispatchHost
        {
            get
            {
                // Read on every access, so switching UseTestMode at run time redirects later
                // dispatch requests without a restart; a null Current throws
                // NullReferenceException.
                return ClientEnvironment.Current.UseTestMode ? PathConsts.DispatchTestHost : PathConsts.DispatchHost;
            }
        }

        /// <summary>
        /// 获取当前调度服务器客户端对于Java API的操作前缀
        /// </summary>
        internal static string ActivedJavaApiHost
        {
            get
            {
                // Test mode uses a plain-HTTP host on a non-default port, and production uses an
                // HTTPS host.
                return ClientEnvironment.Current.UseTestMode ? PathConsts.TestJavaApiHost : PathConsts.JavaApiHost;
            }
        }

        /// <summary>
        /// 获取/设置  当前API商店服务器地址
        /// </summary>
        internal static string ActivedStoreApiHost
        {
            get
            {
                // The same test/production switch for the store API host; here too the test host
                // is plain HTTP.
                return ClientEnvironment.Current.UseTestMode ? PathConsts.StoreApiTestHost : PathConsts.StoreApiHost;
            }
        } 
        #endregion
    }
}
