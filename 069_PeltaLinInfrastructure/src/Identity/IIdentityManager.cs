namespace PeltaLin.Infrastructure.Identity
{
    /// <summary>
    /// 身份管理器接口
    /// 提供身份相关管理功能
    /// </summary>
    public interface IIdentityManager
    {
        /// <summary>
        /// 身份提供者
        /// </summary>
        IIdentityProvider Provider { get; }

        /// <summary>
        /// 设置身份提供程序
        /// </summary>
        /// <param name="provider">身份提供程序</param>
        void SetProvider(IIdentityProvider provider);

        /// <summary>
        /// 清除身份ID
        /// </summary>
        void ClearIdentity();
    }
}
