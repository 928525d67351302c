using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// vip用户状态
    /// </summary>
    [Serializable]
    public class VipUser
    {
        /// <summary>
        /// vip状态表id
        /// </summary>
        public long id { get; set; }

        /// <summary>
        /// 用户id
        /// </summary>
        public long userId { get; set; }

        /// <summary>
        /// vip类型编号 1=1800等级，2=线上饿了么，3=线上美团，4=PosPal实际店铺，99=线下演示体验店
        /// </summary>
        public int vipTypeNumber { get; set; }

        /// <summary>
        /// 1800vip开始时间
        /// </summary>
        public DateTime startDatetime { get; set; }

        /// <summary>
        /// 1800vip结束时间
        /// </summary>
        public DateTime endDatetime { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime sysUpdateTime { get; set; }
    }
}
