using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    /// Key-value configuration with an in-memory cache. GetValue and EqualsValue read memory first
    /// unless inDb is set. The FromDb methods go to the database.
    /// </summary>
    public interface IUserConfigRepository : ICacheable
    {
        /// <summary>
        /// 获取配置值 先查询内存
        /// </summary>
        /// <param name="key">键</param>
        /// <param name="inDb">默认不查询数据库 进制直接访问数据库查询，正常情况应该直接init到缓存</param>
        /// <returns></returns>
        string GetValue(UserConfigKeys key, bool inDb = false);

        /// <summary>
        /// 获取配置值
        /// 1.有记录读缓存
        /// 2.无记录读取数据库（getvalue 默认值default 更新缓存）
        /// 3.getvaluedb 去掉查询缓存步骤
        /// </summary>
        /// <param name="key"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        string GetValue(UserConfigKeys key, string defaultValue);

        /// <summary>
        /// 是否相等 先查询内存
        /// </summary>
        /// <param name="key"></param>
        /// <param name="equalValue"></param>
        /// <returns></returns>
        bool EqualsValue(UserConfigKeys key, string equalValue = "1");

        /// <summary>
        /// 是否相等 先查询内存
        /// </summary>
        /// <param name="key"></param>
        /// <param name="equalValue"></param>
        /// <returns></returns>
        bool EqualsValue(UserConfigKeys key, string equalValue, bool allowEmpty = false, bool inDb = false);

        /// <summary>
        /// 是否相等 先查询内存
        /// </summary>
        /// <param name="key"></param>
        /// <param name="equalValue"></param>
        /// <returns></returns>
        bool EqualsValue(UserConfigKeys key, string equalValue, string defaultValue = "", bool inDb = false);

        /// <summary>
        /// 查询数据库
        /// </summary>
        /// <param name="key"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        string GetValueFromDb(UserConfigKeys key, string defaultValue = "");

        /// <summary>
        /// 是否相等 查询数据库
        /// </summary>
        /// <param name="key"></param>
        /// <param name="equalValue"></param>
        /// <returns></returns>
        bool EqualsValueFromDb(UserConfigKeys key, string equalValue, string defaultValue = "");

        /// <summary>
        /// 刷新缓存
        /// </summary>
        void RefreshCache();

        /// <summary>
        /// 配置字典是否包含此key
        /// </summary>
        /// <param name="key"></param>
        /// <param name="inDb"></param>
        /// <returns></returns>
        bool IsExistContainsKey(UserConfigKeys key, bool inDb = false);

        /// <summary>
        /// 获取用户所有配置
        /// </summary>
        /// <returns></returns>
        List<UserConfig> GetAllUserConfigs();

        /// <summary>
        /// 保存UserConfig
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        bool Save(UserConfigKeys key, string value);

        /// <summary>
        /// Saves a whole UserConfig entity, whereas Save takes a key and a value.
        /// </summary>
        bool SaveUserConfig(UserConfig userConfig);
    }
}
