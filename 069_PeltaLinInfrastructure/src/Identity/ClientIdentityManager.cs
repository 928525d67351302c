using System;
using PeltaLin.Infrastructure.Identity;

namespace PeltaLin.Infrastructure.Identity
{
    public class ClientIdentityManager : IIdentityManager
    {
        /// <summary>
        /// One lock guards provider creation and replacement; it is static, so every instance
        /// shares the same provider.
        /// </summary>
        private static readonly object _lock = new object();
        private static IIdentityProvider _provider;
        private static IdentityContext _identityContext;

        public static IdentityContext Current
        {
            get
            {
                // The check and the create are not locked, so two threads can each build a context
                // and one is lost.
                if (_identityContext == null)
                {
                    _identityContext = new IdentityContext();
                }
                return _identityContext;
            }
            set { _identityContext = value; }
        }

        public IIdentityProvider Provider
        {
            get
            {
                if (_provider == null)
                {
                    lock (_lock)
                    {
                        if (_provider == null)
                        {
                            // The default provider keeps the context that exists now. After
                            // a setter call, Current is a new object, but this
                            // provider still reads the old one.
                            _provider = new DefaultIdentityProvider(Current);
                        }
                    }
                }
                return _provider;
            }
        }

        public void SetProvider(IIdentityProvider provider)
        {
            if (provider == null)
            {
                throw new ArgumentNullException(nameof(provider));
            }

            lock (_lock)
            {
                _provider = provider;
            }
        }

        /// <summary>
        /// 设置当前客户端的身份信息
        /// </summary>
        public static void SetIdentity(string account, string userId, string tenantId = null, string tenantAccount = null)
        {
            // This writes to the shared context object, so a provider holding that same object
            // sees the new values at once.
            Current.Account = account;
            Current.UserId = userId;
            Current.TenantId = tenantId;
            Current.TenantAccount = tenantAccount;
        }

        public void ClearIdentity()
        {
            // The shared context is emptied in place, so a provider built earlier
            // sees the cleared values.
            SetIdentity(null, null);
        }
    }
}
