/*
 * Holds the trace-log upload settings and keeps one shared instance in a static field. The
 * settings are batch size, the upload and config-fetch intervals, a retry limit, a
 * delete-after-upload flag and retention days. Constructor defaults apply until a loader supplies
 * values, and private helpers check or clamp each numeric setting against a fixed range. Current
 * builds a loader with no remote API and loads from it on first read, while Initialize replaces
 * the loader with one built from the given API, reloads, and starts an asynchronous remote
 * refresh. Both refresh paths swap in a new instance under the shared lock only when the loader
 * returns one, so a null result keeps the previous config.
 */
using PeltaLin.Infrastructure.TraceLog.Abstractions;
using PeltaLin.Infrastructure.TraceLog.Configuration.Loaders;

namespace PeltaLin.Infrastructure.TraceLog.Configuration
{
    /// <summary>
    /// 操作日志上传配置（支持远程加载）
    /// </summary>
    public sealed class TraceLogUploadConfig
    {
        #region 配置属性
        
        /// <summary>
        /// 批量大小（每次上传记录数）
        /// </summary>
        public int BatchSize { get; set; }
        
        /// <summary>
        /// 上传间隔（秒）
        /// </summary>
        public int IntervalSeconds { get; set; }
        
        /// <summary>
        /// 配置拉取间隔（秒，默认2小时）
        /// </summary>
        public int ConfigFetchIntervalSeconds { get; set; }
        
        /// <summary>
        /// 最大失败次数（超过后禁止上传）
        /// </summary>
        public int MaxRetryCount { get; set; }
        
        /// <summary>
        /// 上传成功后是否立即删除
        /// 默认:false
        /// </summary>
        public bool DeleteUploadedImmediately { get; set; }
        
        /// <summary>
        /// 表中数据保留窗口（天）
        /// </summary>
        public int TableRetentionDays { get; set; }
        
        #endregion
        
        #region 构造函数
        
        /// <summary>
        /// Every default lies inside the range its Validate helper accepts, so a fresh instance
        /// passes ValidateConfigValues; 7200 seconds is two hours.
        /// </summary>
        public TraceLogUploadConfig()
        {
            // 默认值（会被远程配置覆盖）
            BatchSize = 10;
            IntervalSeconds = 5;
            ConfigFetchIntervalSeconds = 7200;
            MaxRetryCount = 10;
            DeleteUploadedImmediately = false;
            TableRetentionDays = 14;
        }
        
        #endregion
        
        #region 值验证与纠正
        
        /// <summary>
        /// 验证配置值是否有效
        /// </summary>
        public bool ValidateConfigValues()
        {
            // The && chain stops at the first out-of-range field, so the result says whether all
            // five numeric settings are valid but not which one failed; DeleteUploadedImmediately
            // has no range and is not checked.
            return ValidateBatchSize(BatchSize)
                && ValidateIntervalSeconds(IntervalSeconds)
                && ValidateConfigFetchIntervalSeconds(ConfigFetchIntervalSeconds)
                && ValidateMaxRetryCount(MaxRetryCount)
                && ValidateTableRetentionDays(TableRetentionDays);
        }
        
        /// <summary>
        /// 验证并纠正配置值
        /// </summary>
        public void ValidateAndCorrectValues()
        {
            // Each field is clamped rather than rejected, pulled to the nearest bound of the range
            // its Validate helper uses: BatchSize 0 becomes 1, 5000 becomes 1000, and in-range
            // values stay unchanged.
            BatchSize = CorrectBatchSize(BatchSize);
            IntervalSeconds = CorrectIntervalSeconds(IntervalSeconds);
            ConfigFetchIntervalSeconds = CorrectConfigFetchIntervalSeconds(ConfigFetchIntervalSeconds);
            MaxRetryCount = CorrectMaxRetryCount(MaxRetryCount);
            TableRetentionDays = CorrectTableRetentionDays(TableRetentionDays);
        }
        
        private static bool ValidateBatchSize(int value)
        {
            return value >= 1 && value <= 1000;
        }
        
        private static bool ValidateIntervalSeconds(int value)
        {
            return value >= 1 && value <= 3600;
        }
        
        private static bool ValidateConfigFetchIntervalSeconds(int value)
        {
            // The range runs from one minute to one day, in seconds.
            return value >= 60 && value <= 86400;
        }
        
        private static bool ValidateMaxRetryCount(int value)
        {
            // Zero is allowed here, unlike the other numeric settings.
            return value >= 0 && value <= 100;
        }
        
        private static bool ValidateTableRetentionDays(int value)
        {
            return value >= 1 && value <= 365;
        }
        
        private static int CorrectBatchSize(int value)
        {
            if (value < 1) return 1;
            if (value > 1000) return 1000;
            return value;
        }
        
        private static int CorrectIntervalSeconds(int value)
        {
            if (value < 1) return 1;
            if (value > 3600) return 3600;
            return value;
        }
        
        private static int CorrectConfigFetchIntervalSeconds(int value)
        {
            if (value < 60) return 60;
            if (value > 86400) return 86400;
            return value;
        }
        
        private static int CorrectMaxRetryCount(int value)
        {
            if (value < 0) return 0;
            if (value > 100) return 100;
            return value;
        }
        
        private static int CorrectTableRetentionDays(int value)
        {
            if (value < 1) return 1;
            if (value > 365) return 365;
            return value;
        }
        
        #endregion
        
        #region 单例模式与初始化
        
        /// <summary>
        /// Current reads this instance, and Initialize and both refresh methods replace it whole;
        /// _lock guards writes to it and to _configLoader.
        /// </summary>
        private static TraceLogUploadConfig _current;
        private static readonly object _lock = new object();
        private static TraceLogUploadConfigLoader _configLoader;
        
        /// <summary>
        /// 获取当前配置实例
        /// </summary>
        public static TraceLogUploadConfig Current
        {
            get
            {
                // Double-checked: the unlocked test skips the lock once a config exists, and the
                // second test keeps two first readers from both loading. If Initialize was never
                // called, the loader created here has no remote API.
                if (_current == null)
                {
                    lock (_lock)
                    {
                        if (_current == null)
                        {
                            EnsureConfigLoaderInitialized();
                            _current = _configLoader.LoadConfig();
                        }
                    }
                }
                return _current;
            }
        }
        
        /// <summary>
        /// 初始化配置系统
        /// </summary>
        /// <param name="configApi">配置API接口（可选）</param>
        public static void Initialize(ITraceConfigApi configApi = null)
        {
            lock (_lock)
            {
                // Replaces any loader and config already in place, so calling Initialize after
                // Current has been read discards the lazily loaded instance.
                _configLoader = new TraceLogUploadConfigLoader(configApi);
                _current = _configLoader.LoadConfig();
                
                // 启动后台线程定期从远程拉取配置
                UpdateConfigFromRemoteAsync();
                
                System.Console.WriteLine("[TraceLogUploadConfig] 配置系统初始化完成");
            }
        }
        
        /// <summary>
        /// 从远程更新配置（异步）
        /// </summary>
        public static void UpdateConfigFromRemoteAsync()
        {
            EnsureConfigLoaderInitialized();
            // The callback may run later on another thread; a null config leaves _current as it
            // was.
            _configLoader.UpdateFromRemoteAsync(config =>
            {
                if (config != null)
                {
                    lock (_lock)
                    {
                        _current = config;
                    }
                    System.Console.WriteLine("[TraceLogUploadConfig] 远程配置更新成功");
                    System.Console.WriteLine($"[TraceLogUploadConfig] BatchSize: {config.BatchSize}, IntervalSeconds: {config.IntervalSeconds}");
                }
            });
        }
        
        /// <summary>
        /// 从远程更新配置（同步）
        /// </summary>
        public static TraceLogUploadConfig UpdateConfigFromRemote()
        {
            EnsureConfigLoaderInitialized();
            // Unlike the async path, the caller gets the loader's result directly, including null
            // when no config came back.
            var config = _configLoader.UpdateFromRemote();
            if (config != null)
            {
                lock (_lock)
                {
                    _current = config;
                }
            }
            return config;
        }
        
        /// <summary>
        /// 确保配置加载器已初始化
        /// </summary>
        private static void EnsureConfigLoaderInitialized()
        {
            // Same double-checked pattern as Current; C# locks are re-entrant, so calling this
            // from inside Current's lock does not deadlock.
            if (_configLoader == null)
            {
                lock (_lock)
                {
                    if (_configLoader == null)
                    {
                        _configLoader = new TraceLogUploadConfigLoader(null);
                    }
                }
            }
        }
        
        #endregion
    }
}
