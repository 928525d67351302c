/*
 * Groups fixed settings for the communication server: user ID zero as the invalid login, the
 * connection cap, the receive-buffer size, the listening port, and sync-count and cache limits.
 */
namespace PeltaLin.HostExtension.Communication
{
    public partial class ServerConstant
    {
        /// <summary>
        /// 无效的登录用户ID
        /// </summary>
        public const int INVALID_USER_ID = 0;

        /// <summary>
        /// 可以连接的最大连接数
        /// </summary>
        public const int MAX_CONNECT_CLIENT = 2000;

        /// <summary>
        /// 客户端连接用Buffer数据的最大尺寸
        /// </summary>
        public const int MAX_RECV_BUFFER = 1024;

        /// <summary>
        /// 监听的端口
        /// </summary>
        public const int DEFAULT_LISTEN_PORT = 9316;

        public const int MAX_SYNC_COUNT = 20;
        /// <summary>
        /// 1800 seconds is 30 minutes.
        /// </summary>
        public const int MAX_CACHE_INCREMENT_DATA_SECONDS = 1800;
    }
}
