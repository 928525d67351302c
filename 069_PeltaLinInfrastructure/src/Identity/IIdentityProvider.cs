namespace PeltaLin.Infrastructure.Identity
{
    /// <summary>
    /// 用户身份信息提供者接口
    /// </summary>
    public interface IIdentityProvider
    {
        /// <summary>
        /// 获取当前账号
        /// </summary>
        /// <returns>账号字符串</returns>
        string GetCurrentAccount();

        /// <summary>
        /// 获取当前用户编号
        /// </summary>
        /// <returns>用户编号</returns>
        string GetCurrentUserId();

        /// <summary>
        /// 获取当前租户编号
        /// </summary>
        /// <returns>租户编号</returns>
        string GetCurrentTenantId();

        /// <summary>
        /// 获取当前租户账号
        /// </summary>
        string GetCurrentTenantAccount();
    }
}
