using System;
using System.Threading;

namespace PeltaLin.Infrastructure.Identity
{
    /// <summary>
    /// API场景身份管理器实现
    /// </summary>
    public class ApiIdentityManager : IIdentityManager
    {
        /// <summary>
        /// 线程本地存储的当前身份上下文
        /// </summary>
        private static readonly ThreadLocal<IdentityContext> _currentContext = 
            new ThreadLocal<IdentityContext>(() => null);

        /// <summary>
        /// 当前线程的身份上下文
        /// </summary>
        public static IdentityContext Current
        {
            // Never returns null. The first read on each thread, including after ClearIdentity,
            // creates an empty context for that thread.
            get
            {
                if (_currentContext.Value == null)
                {
                    _currentContext.Value = new IdentityContext();
                }
                return _currentContext.Value;
            }
            set
            {
                _currentContext.Value = value;
            }
        }

        /// <summary>
        /// 当前的身份信息提供者
        /// </summary>
        private static IIdentityProvider _provider;

        /// <summary>
        /// 身份信息提供者
        /// </summary>
        public IIdentityProvider Provider
        {
            // The provider is static, so every ApiIdentityManager instance shares it. Until one is
            // set, each read builds a default over the calling thread's current context.
            get
            {
                var provider = _provider;
                if (provider == null)
                {
                    // 默认实现：从当前线程的IdentityContext获取
                    return new DefaultIdentityProvider(Current);
                }
                return provider;
            }
        }

        /// <summary>
        /// 设置身份信息提供者
        /// </summary>
        public void SetProvider(IIdentityProvider provider)
        {
            // Null is rejected because Provider would otherwise silently fall back to a new
            // default.
            if (provider == null)
            {
                throw new ArgumentNullException(nameof(provider));
            }

            // Replacing the provider affects all instances and threads immediately.
            lock (_lock)
            {
                _provider = provider;
            }
        }

        /// <summary>
        /// 设置当前线程的身份信息（便捷方法）
        /// </summary>
        public static void SetIdentity(string account, string userId, string tenantId = null, string tenantAccount = null)
        {
            // Each access to Current goes through the lazy getter, so this creates a context on
            // threads that have none. Omitted tenant values are overwritten with null.
            Current.Account = account;
            Current.UserId = userId;
            Current.TenantId = tenantId;
            Current.TenantAccount = tenantAccount;
        }

        /// <summary>
        /// 清除当前线程的身份信息
        /// </summary>
        public void ClearIdentity()
        {
            // Drops this thread's context. Pooled threads would otherwise carry the previous
            // request's identity into the next one.
            _currentContext.Value = null;
        }

        private static readonly object _lock = new object();
    }
}
