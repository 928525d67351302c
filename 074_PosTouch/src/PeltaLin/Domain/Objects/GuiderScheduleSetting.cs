/*
 * Holds one guide's schedule entry for a single date as plain serializable data. Each private
 * field backs one public virtual property with a direct get and set, so subclasses can override
 * access. The class has no methods, validation or defaults beyond the language's own.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 导购可用时间段配置，它将影响服务中可选的导购列表
    /// </summary>
    [Serializable]
    public class GuiderScheduleSetting
    {
        private int _userId;
        private long _uid;
        private long _guiderUid;
        /// <summary>
        /// Stays DateTime.MinValue until assigned, since nothing here requires a date.
        /// </summary>
        private DateTime _datetime;
        /// <summary>
        /// Any int is accepted; nothing here limits it to the three listed kinds.
        /// </summary>
        private int _scheduleType;//休息类型：时间速写、自定义、周期规则
        /// <summary>
        /// Left null unless assigned; nothing here ties its presence to the schedule type.
        /// </summary>
        private long? _scheduleRuleUid;//自定义的时间配置规则，仅在自定义类型填充
        /// <summary>
        /// Non-nullable, so an unset value reads as DateTime.MinValue, while the update time below
        /// reads as null.
        /// </summary>
        private DateTime _createdDatetime;
        private DateTime? _updatedDatetime;

        /// <summary>
        /// 导购所在机构的id
        /// </summary>
        public virtual int userId { get => _userId; set => _userId = value; }
        /// <summary>
        /// 多端同步的时候使用
        /// </summary>
        public virtual long uid { get => _uid; set => _uid = value; }
        /// <summary>
        /// 导购id
        /// </summary>
        public virtual long guiderUid { get => _guiderUid; set => _guiderUid = value; }
        /// <summary>
        /// 日期有效性，日期匹配时该配置可影响对应的导购
        /// </summary>
        public virtual DateTime datetime { get => _datetime; set => _datetime = value; }
        /// <summary>
        /// 导购不同的休息类型，休息：时间速写、自定义、周期规则
        /// </summary>
        public virtual int scheduleType { get => _scheduleType; set => _scheduleType = value; }
        /// <summary>
        /// 自定义多个时间段的自由组合规则
        /// </summary>
        public virtual long? scheduleRuleUid { get => _scheduleRuleUid; set => _scheduleRuleUid = value; }
        /// <summary>
        /// 创建的日期时间，在数据迁移到新实例时的参数
        /// </summary>
        public virtual DateTime createdDatetime { get => _createdDatetime; set => _createdDatetime = value; }
        /// <summary>
        /// 更新的日期时间，在数据迁移到新实例时的参数
        /// </summary>
        public virtual DateTime? updatedDatetime { get => _updatedDatetime; set => _updatedDatetime = value; }
    }
}
