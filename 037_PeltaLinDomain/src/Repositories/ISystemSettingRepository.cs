using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;

namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    /// Contract for reading and writing store and terminal settings keyed by SystemSettingKey. It
    /// extends ICacheable, so implementations take part in whatever caching that interface sets up.
    /// </summary>
    public interface ISystemSettingRepository : ICacheable
    {
        /// <summary>
        /// 获取所有
        /// </summary>
        /// <param name="fromEmptyDb">true则从空数据库获取初始数据</param>
        /// <returns></returns>
        Dictionary<string, SystemSetting> GetAll(bool fromEmptyDb = false);
        /// <summary>
        /// 获取指定的常规系统配置
        /// </summary>
        SystemSetting Get(SystemSettingKey key);

        /// <summary>
        /// 获取指定的常规系统配置集合
        /// </summary>
        IEnumerable<SystemSetting> GetSettings(params SystemSettingKey[] keys);

        /// <summary>
        /// 获取常规系统配置的值
        /// </summary>
        /// <param name="key"></param>
        /// <param name="defVal"></param>
        /// <returns></returns>
        string GetValue(SystemSettingKey key, string defVal = "");

        /// <summary>
        /// 获取指定用户的常规系统配置值
        /// </summary>
        /// <param name="userConfigKey">用户配置UID</param>
        /// <param name="key">系统配置</param>
        /// <param name="defVal">默认值</param>
        /// <returns></returns>
        string GetValue(int userConfigKey, SystemSettingKey key, string defVal = "");

        /// <summary>
        /// 获取常规系统配置的值 （废弃）
        /// </summary>
        /// <param name="key"></param>
        /// <param name="defVal"></param>
        /// <returns></returns>
        string GetValue(string key, string defVal = "");

        /// <summary>
        /// Compares the stored value of a typed key with the given value. The defVal argument
        /// supplies the value used when the key has no stored value.
        /// </summary>
        bool EqualsValue(SystemSettingKey key, string value, string defVal = "");

        /// <summary>
        /// String-keyed form of the comparison. It sits beside the string-keyed GetValue and Set
        /// overloads that are marked as deprecated, so new callers should use the SystemSettingKey
        /// form.
        /// </summary>
        bool EqualsValue(string key, string value, string defVal = "");

        /// <summary>
        /// 设置常规系统配置的值
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <param name="remark">备注，默认空覆盖原有的备注的</param>
        /// <returns></returns>
        SystemSetting Set(SystemSettingKey key, string value, string remark = "");

        /// <summary>
        /// 设置常规系统配置的值（废弃）
        /// </summary>
        SystemSetting Set(string id, string value, string remark = "");
        /// <summary>
        /// The attribute's second argument is false, so callers get a compiler warning rather than
        /// an error. The deprecated call still builds.
        /// </summary>
        [Obsolete("此方法不建议使用,仅保留为旧功能使用，后续重构完成后会去掉，新功能出于代码规范以及强命名带来的好处考虑不再使用请使用bool Delete(SystemSettingKey key)", false)]
        bool DeleteById(string id);
        /// <summary>
        /// Typed replacement for DeleteById. The key is passed as the enum, so the set of deletable
        /// ids is fixed by SystemSettingKey.
        /// </summary>
        bool Delete(SystemSettingKey key);

        /// <summary>
        /// By default the flag is false and only in-memory state is meant to be cleared. Passing
        /// true also reaches the database, so choose the flag deliberately.
        /// </summary>
        bool Clear(bool clearDb = false);

        /// <summary>
        /// 判断是否是使用新供应链
        /// </summary>
        /// <returns></returns>
        bool NewSupplyChain();

        /// <summary>
        /// 判断店铺使用新供应链功能是否过期
        /// </summary>
        /// <returns></returns>
        bool NewSupplyChainExpired();

        /// <summary>
        /// 根据收银机配置方案更新店铺配置
        /// </summary>
        /// <param name="planUid"></param>
        void UpdateSettingByPlan(long planUid);
    }
}
