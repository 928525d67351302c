using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 预约课程 bean
    /// </summary>
    [Serializable]
    public class Course
    {
        //课程配置id
        public long courseConfigId { get; set; }
        //门店号
        public int userId { get; set; }
        //课程名称
        public string courseName { get; set; }
        //加价
        public decimal sellPrice { get; set; }
        //0单次 1循环
        public short classType { get; set; }
        //允许请假次数
        public int allowances { get; set; }
        //循环次数
        public int ocurrences { get; set; }
        //备注
        public string remarks { get; set; }
        //课程配置创建时间
        public DateTime courseConfigCreateName { get; set; }
        //课程项是否可编辑预约单，0不允许，1允许（此处的可编辑预约单是指已有预约单的编辑，并不涉及新建预约单）
        public int allowEditAppointment { get; set; }
        //不可以编辑预约单时限制时间（0首节课开课前2小时暂停编辑，1首节课开课前24小时暂停编辑，2首节课开课后暂停编辑）
        public int allowEditLimitHours { get; set; }
        //是否允许手动补上课0不允许，1允许
        public int allowFilledBackup { get; set; }
        //课程产品Id
        public long courseProductId { get; set; }
        //课程产品唯一编号
        public long courseProductUid { get; set; }
        //课程生成标识(不设置)
        public long courseId { get; set; }
        //课程老师
        public long courseGuiderUid { get; set; }
        //课程开始时间
        public DateTime courseStartTime { get; set; }
        //课程结束时间
        public DateTime courseEndTime { get; set; }
        //上课时长(分钟)
        public short slotMinutes { get; set; }
        //实际允许请假次数
        public short courseAllowWance { get; set; }
        //实际签到数(签到：true 课程+1)
        public short attendances { get; set; }
        //课程状态：(0:可预约 1:可取消 3:已完结)
        public short courseStatus { get; set; }
        //课程创建时间
        public DateTime courseCreateTime { get; set; }
        //课程修改时间
        public DateTime courseUpDateTimeTime { get; set; }
    }
}
