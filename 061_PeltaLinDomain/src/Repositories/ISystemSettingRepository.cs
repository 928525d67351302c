/*
 * Declares storage for system settings addressed either by the SystemSettingKey enum or by a raw
 * string id, covering bulk and keyed reads, value reads with a fallback default, writes with an
 * optional remark, deletion and clearing.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface ISystemSettingRepository
    { 

        Dictionary<string, SystemSetting> GetAll(bool fromEmptyDb = false);
          
        SystemSetting Get(SystemSettingKey key);
        IEnumerable<SystemSetting> GetSettings(params SystemSettingKey[] keys);

        string GetValue(SystemSettingKey key, string defVal = "");
        string GetValue(string key, string defVal = "");

        bool EqualsValue(SystemSettingKey key, string value,string defVal="");

        SystemSetting Set(SystemSettingKey key, string value, string remark = "");
        SystemSetting Set(string id, string value, string remark = "");

        /// <summary>
        /// The false flag makes a call a compiler warning, not an error; new code should call
        /// Delete(SystemSettingKey) instead.
        /// </summary>
        [System.Obsolete("此方法不建议使用,仅保留为旧功能使用，后续重构完成后会去掉，新功能出于代码规范以及强命名带来的好处考虑不再使用请使用bool Delete(SystemSettingKey key)",false)]
        bool DeleteById(string id);
        bool Delete(SystemSettingKey key);

        bool Clear(bool clearDb=false);

        bool NewSupplyChain();
    }
}
