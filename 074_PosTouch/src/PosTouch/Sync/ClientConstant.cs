namespace PosTouch.Sync
{
    /// <summary>
    /// 同步客户端常量配置
    /// </summary>
    public class ClientConstant
    {
        /// <summary>
        /// 默认签名公钥（不允许修改）
        /// </summary>
        public const string DEFAULT_PUBLIC_KEY = "<RSAKeyValue><Modulus>" +
                                                      "w4bpWTnP0gHDVDjaq1cXPFsl4Ayxtl+fmvhJMqMgsSM55CKM9GHeNs80tSn9vkaIdkCI9NYxVi36O2EL7+/" +
                                                      "5N1KeYdGUkmoZFLAqfgSJLYwQM3N1H12pgQKTDYpmWmK2Su1Hz4I90bYXcc9uBawLTFN5v4lLLVwWuc87bWnp4/8=</Modulus>" +
                                                      "<Exponent>AQAB</Exponent></RSAKeyValue>";

        /// <summary>
        /// 无效索引
        /// </summary>
        public const int INVALID_INDEX = -1;

        /// <summary>
        /// 最大尝试轮询次数
        /// </summary>
        public const int MAX_TRY_ROUND = 200;

        /// <summary>
        /// 异步连接缓冲区最大长度
        /// </summary>
        public const int ASYNC_BUFFER_SIZE = 4096;

        /// <summary>
        /// TCP服务请求端口
        /// </summary>
        public const int DEFAULT_SERVER_PORT = 9606;

        /// <summary>
        /// 心跳任务延迟执行的毫秒数
        /// </summary>
        public const int HEART_BEAT_DUE_TIME = 30000;//30 seconds

        /// <summary>
        /// 心跳任务启动周期（毫秒数）
        /// </summary>
        public const int HEART_BEAT_PERIOD = 30000;//30 seconds

        /// <summary>
        /// 跟进消息处理情况自动停止的时长（秒数）
        /// </summary>
        public const int MAX_NOTIFY_SECONDS = 180; //3 min

        /// <summary>
        /// 心跳任务执行的最大间隔周期数
        /// </summary>
        public const int MAX_HEART_BEAT_PERIOD = 120;

        /// <summary>
        /// 请求重试的最大等待时长（毫秒数）
        /// </summary>
        public const int MAX_TRY_WAIT_TIME = 30000;

        /// <summary>
        /// 请求重试的最小等待时长（毫秒数）
        /// </summary>
        public const int MIN_TRY_WAIT_TIME = 1000;

        /// <summary>
        /// 单次请求最大子表数据
        /// </summary>
        public const int MAX_FETCH_SUB_TABLE = 3;

        /// <summary>
        /// 消息列队处理的休眠周期
        /// </summary>
        public const int PER_SLEEP_TIME = 500;

        /// <summary>
        /// Upper limit on failed attempts for handling a notification. The value is only declared
        /// here, so whatever happens once it is reached is decided by the code that reads it. It
        /// sits beside the other retry limits, which bound how long and how often the client keeps
        /// trying.
        /// </summary>
        public const int MAX_FAIL_TIME_FOR_NOTIFY = 20;
    }
}
