using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Settings are what the user configured; rule items are the slots left bookable.
    /// </summary>
    public class AppointmentGuiderSchedule
    {
        /// <summary>
        /// 用户设定日历时间表
        /// </summary>
        public List<GuiderScheduleSetting> GuiderScheduleSettingList { get; set; }
        /// <summary>
        /// 用户可预约-日历时间表
        /// </summary>
        public List<GuiderScheduleRuleItem> GuiderScheduleRuleItems { get; set; }
    }
}
