using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 收银权限效验对象
    /// </summary>
    public class CashierAuthVerify
    {
        /// <summary> 
        /// 构造函数
        /// </summary> 
        /// <param name="key"></param> 
        /// <param name="description"></param> 
        /// <param name="nullIsEnable"></param> 
        /// <param name="enableValue"></param> 
        public CashierAuthVerify(CashierAuthKey key, string description, bool nullIsEnable = false, long enableValue = 1)
            : this(key, nullIsEnable, enableValue)
        {
            // Runs after the chained constructor, so an empty description falls back to the key's
            // own text.
            _description = description;
        }
        private string _description = null;
        /// <summary> 
        /// 构造函数
        /// </summary> 
        /// <param name="key"></param>
        /// <param name="nullIsEnable"></param> 
        /// <param name="enableValue"></param> 
        public CashierAuthVerify(CashierAuthKey key, bool nullIsEnable = false, long enableValue = 1)
        {
            this.CashierAuthKey = key;
            // When true, a permission with no stored value counts as enabled.
            this.NullIsEnable = nullIsEnable;
            // The stored value must equal this to count as enabled; the default is 1.
            this.EnableValue = enableValue;
        }
        /// <summary> 
        /// 权限Key
        /// </summary> 
        public CashierAuthKey CashierAuthKey { get; set; }
        /// <summary> 
        /// 为空则是启用
        /// </summary> 
        public bool NullIsEnable { get; set; }
        /// <summary> 
        /// 启用的值，为(1)才启用
        /// </summary> 
        public long EnableValue { get; set; }
        /// <summary>
        /// 是否接受当前收银员自身的权限；false 时须由其他收银员授权
        /// </summary>
        public bool VerifySelf { get; set; } = true;
        /// <summary> 
        /// 获取权限描述
        /// </summary> 
        /// <returns></returns> 
        public string GetDescription()
        {
            if (string.IsNullOrEmpty(_description))
            {
                // With no explicit description, the text comes from the key.
                return CashierAuthKey.GetDescription();
            }
            else
            {
                return _description;
            }
        }
        /// <summary> 
        /// 获取开启方式描述
        /// </summary> 
        /// <returns></returns> 
        public string GetOpenWayDescription()
        {
            return CashierAuthKey.GetOpenWayDescription();
        }
        public override string ToString()
        {
            return GetDescription();
        }

    }
}
