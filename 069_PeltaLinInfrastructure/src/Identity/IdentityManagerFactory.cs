/*
 * Holds one process-wide IIdentityManager, creating a ClientIdentityManager on the first read of
 * Default unless SetDefault has already replaced it.
 */
using System;
using PeltaLin.Infrastructure.Identity;

namespace PeltaLin.Infrastructure.Identity
{
    /// <summary>
    /// 身份管理器工厂
    /// 支持配置式切换当前存储模式
    /// </summary>
    public static class IdentityManagerFactory
    {
        private static readonly object _lock = new object();
        private static IIdentityManager _defaultManager;

        /// <summary>
        /// 获取默认身份管理器
        /// </summary>
        public static IIdentityManager Default
        {
            get
            {
                // Double-checked: the unlocked test skips locking once the manager is set, and the
                // second test under the lock stops two racing first reads from creating two
                // managers.
                if (_defaultManager == null)
                {
                    lock (_lock)
                    {
                        if (_defaultManager == null)
                        {
                            _defaultManager = new ClientIdentityManager();
                        }
                    }
                }
                return _defaultManager;
            }
        }

        /// <summary>
        /// 设置默认身份管理器
        /// </summary>
        /// <param name="manager">身份管理器</param>
        public static void SetDefault(IIdentityManager manager)
        {
            // Null is rejected, so Default never returns null after this call.
            if (manager == null)
            {
                throw new ArgumentNullException(nameof(manager));
            }

            lock (_lock)
            {
                _defaultManager = manager;
            }
        }

        /// <summary>
        /// 创建 Client 身份管理器
        /// </summary>
        public static ClientIdentityManager CreateClientManager()
        {
            // Both Create methods return a fresh instance and leave Default unchanged; pass the
            // instance to SetDefault to make it the default.
            return new ClientIdentityManager();
        }

        /// <summary>
        /// 创建 Api 身份管理器
        /// </summary>
        public static ApiIdentityManager CreateApiManager()
        {
            return new ApiIdentityManager();
        }
    }
}
