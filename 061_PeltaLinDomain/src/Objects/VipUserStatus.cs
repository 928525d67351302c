using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// vip用户状态
    /// </summary>
    [Serializable]
    public class VipUserStatus
    {
        /// <summary>
        /// 是否有配置 0=无，1=有
        /// </summary>
        public int haveConfig { get; set; }

        /// <summary>
        /// 是否过期 0=未过期，1=过期
        /// </summary>
        public int expired { get; set; }

        /// <summary>
        /// vip类型编号 1=1800等级，2=线上饿了么，3=线上美团，4=PosPal实际店铺
        /// </summary>
        public int vipTypeNumber { get; set; }

        /// <summary>
        /// 1800vip开始时间
        /// </summary>
        public DateTime startDatetime { get; set; }

        /// <summary>
        /// 1800vip过期时间
        /// </summary>
        public DateTime endDatetime { get; set; }

        /// <summary>
        /// 用户id
        /// </summary>
        public int userId { get; set; }

        /// <summary>
        /// 升级提示信息
        /// </summary>
        public string upgradeMsg { get; set; }
    }
}
