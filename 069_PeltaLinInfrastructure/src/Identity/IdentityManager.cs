namespace PeltaLin.Infrastructure.Identity
{
    public static class IdentityManager
    {
        public static IIdentityProvider Provider => IdentityManagerFactory.Default.Provider;

        /// <summary>
        /// 设置客户端身份提供者
        /// </summary>
        public static void SetProvider(IIdentityProvider provider)
        {
            IdentityManagerFactory.Default.SetProvider(provider);
        }

        /// <summary>
        /// 设置当前客户端身份信息
        /// </summary>
        public static void SetCurrentIdentity(string account, string userId, string tenantId = null, string tenantAccount = null)
        {
            // Only the two known manager types receive the identity. Any other IIdentityManager
            // set as the default makes this call do nothing.
            if (IdentityManagerFactory.Default is ClientIdentityManager clientManager)
            {
                ClientIdentityManager.SetIdentity(account, userId, tenantId, tenantAccount);
            }
            else if (IdentityManagerFactory.Default is ApiIdentityManager apiManager)
            {
                ApiIdentityManager.SetIdentity(account, userId, tenantId, tenantAccount);
            }
        }

        /// <summary>
        /// 清除当前客户端身份信息
        /// </summary>
        public static void ClearCurrentIdentity()
        {
            // On the client manager this empties the shared context in place, so Provider sees
            // the cleared values.
            IdentityManagerFactory.Default.ClearIdentity();
        }
    }
}
