using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// User configuration queries and saves.
    /// </summary>
    public interface IUserConfigServices : IBaseServices
    {
        /// <summary>
        /// 通过顶级配置类型查询用户配置集合
        /// </summary>
        /// <param name="configTypeNumbers"></param>
        /// <returns></returns>
        IEnumerable<UserConfig> QueryTopLevelUserConfigs(int[] configTypeNumbers);
        /// <summary>
        /// 保存配置
        /// </summary>
        /// <param name="configTypeNumber"></param>
        /// <param name="configValue"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool Save(UserConfigKeys configTypeNumber, string configValue, out string msg);

        /// <summary>
        /// Saves an option and reports success only, with no message.
        /// </summary>
        bool SaveUserOption(UserOption userOption);

    }
}
