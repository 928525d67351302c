using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{ 
    /// <summary>
    /// 系统参数接口
    /// </summary>
    public interface ISystemSettingRepository
    {
        /// <summary>
        /// 获取系统参数的key-value形式数据集
        /// 当fromEmptyDb为true时，忽略数据库内容，仅使用默认值构建数据集
        /// </summary>
        Dictionary<string, SystemSetting> GetAll(bool fromEmptyDb = false);
        /// <summary>
        /// 获取
        /// </summary>
        SystemSetting Get(SystemSettingKey key);
        /// <summary>
        /// 读取多个系统参数
        /// </summary>
        IEnumerable<SystemSetting> GetSettings(params SystemSettingKey[] keys);
        /// <summary>
        /// 获取
        /// </summary>
        string GetValue(SystemSettingKey key, string defVal = "");
        /// <summary>
        /// String-key overload for names outside the enum; defVal is returned when no value is
        /// found.
        /// </summary>
        string GetValue(string key, string defVal = "");
        /// <summary>
        /// 获取
        /// </summary>
        bool EqualsValue(SystemSettingKey key, string value, string defVal = "");
        /// <summary>
        /// String-key overload; defVal stands in for a missing value before the comparison.
        /// </summary>
        bool EqualsValue(string key, string value, string defVal = "");
        /// <summary>
        /// 设置
        /// </summary>
        SystemSetting Set(SystemSettingKey key, string value, string remark = "");
        /// <summary>
        /// String-id overload, so keys outside SystemSettingKey can be written.
        /// </summary>
        SystemSetting Set(string id, string value, string remark = "");
        /// <summary>
        /// 删除
        /// </summary>
        bool Delete(SystemSettingKey key);
        /// <summary>
        /// 清空所有参数，仅保留
        /// </summary>
        bool Clear(bool clearDb = false);
    }
}
