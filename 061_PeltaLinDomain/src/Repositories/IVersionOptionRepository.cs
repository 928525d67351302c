using PeltaLin.Domain.Objects;
namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    /// Version options and VIP user accounts.
    /// </summary>
    public interface IVersionOptionRepository
    {
        /// <summary>
        /// Looks up the option by its version number string.
        /// </summary>
        VersionOption GetByVersionNumber(string versionNumber);

        /// <summary>
        /// 添加凭证选项
        /// </summary>
        /// <param name="versionOption"></param>
        /// <returns></returns>
        bool AddOrUpdateVersionOption(VersionOption versionOption);
        /// <summary>
        /// 获取当前请求者
        /// </summary>
        /// <returns></returns>
        VipUser GetAgent();

        /// <summary>
        /// 检查是否允许该型号相关逻辑
        /// </summary>
        /// <param name="vipTypeNumber"></param>
        /// <returns></returns>
        bool CheckVipTypeValid(int vipTypeNumber);

        /// <summary>
        /// 替换Vip账户
        /// </summary>
        /// <param name="vipUser"></param>
        /// <returns></returns>
        bool ReplaceVipUser(VipUser vipUser);
        /// <summary>
        /// 获得付费版SmartPOs客户端代理账户
        /// </summary>
        /// <param name="vipTypeNumber"></param>
        /// <returns></returns>
        VipUser GetVipUser(VipTypeNumber vipTypeNumber);
    }
}
