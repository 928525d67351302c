/*
 * Extends an attendance with the appointment, teacher, time span and customer details needed to
 * show it.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Adds a long appointMentUid alongside the inherited int appointmentId, so one record carries
    /// both keys.
    /// </summary>
    [Serializable]
    public class ServiceAttendanceVo : ServiceAttendance
    {
        //预约单主键
        public long appointMentUid { get; set; }
        //课程老师
        public long guiderUid { get; set; }
        //授课开始时间
        public DateTime beginDateTime { get; set; }
        //授课结束时间
        public DateTime endDateTime { get; set; }
        //客户姓名
        public string customerName { get; set; }
        //客户手机
        public string customerTel { get; set; }
        //备注
        public string remarks { get; set; }
        //创建时间
        public DateTime createdDatetime { get; set; }

        //更新时间
        public DateTime updateDateTime { get; set; }
    }
}
