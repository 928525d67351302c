using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    /// Self-service settings.
    /// </summary>
    public interface ISelfServiceSettingRepository
    {
        /// <summary>
        /// 获取自助服务设置
        /// </summary>
        /// <returns></returns>
        SelfServiceSetting GetSelfServiceSetting();

        /// <summary>
        /// 获取开台必填信息
        /// </summary>
        /// <returns></returns>
        string GetRequireOpenTableDetail();
    }
}
